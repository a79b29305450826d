/*
 * Tweens the y Euler angle of the local rotation, rebuilding the rotation on each step from the
 * current x and z and the tweened y.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/RotationY")]
	public class RotationY : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// The start comes from eulerAngles in 0–360; a heading of -90 starts at 270, so to
			// must be in the same range.
			from			= this.gameObject.transform.localRotation.eulerAngles.y;
			to				= this.gameObject.transform.localRotation.eulerAngles.y;
		}
		public void OnUpdateTweenRotationY(float value) {
			// x and z are re-read from the quaternion on each step, so they come back in
			// eulerAngles' 0–360 form.
			this.gameObject.transform.localRotation	= Quaternion.Euler(new Vector3(this.gameObject.transform.localRotation.eulerAngles.x, value, this.gameObject.transform.localRotation.eulerAngles.z));
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenRotationY() {
			this.OnCompleteTween();
		}
	}
}
