/*
 * Tweens the z Euler angle of the local rotation, rebuilding the rotation on each step from the
 * current x and y and the tweened z.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/RotationZ")]
	public class RotationZ : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Taken from eulerAngles in 0–360, so a roll of -45 starts at 315, and a to of 0
			// travels 315 degrees.
			from			= this.gameObject.transform.localRotation.eulerAngles.z;
			to				= this.gameObject.transform.localRotation.eulerAngles.z;
		}
		public void OnUpdateTweenRotationZ(float value) {
			// x and y are re-read from the quaternion on each step and arrive in 0–360 form.
			this.gameObject.transform.localRotation	= Quaternion.Euler(new Vector3(this.gameObject.transform.localRotation.eulerAngles.x, this.gameObject.transform.localRotation.eulerAngles.y, value));
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenRotationZ() {
			this.OnCompleteTween();
		}
	}
}
