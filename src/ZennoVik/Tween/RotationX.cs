/*
 * Tweens the x Euler angle of the local rotation, rebuilding the rotation on each step from the
 * tweened x and the current y and z.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/RotationX")]
	public class RotationX : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Read as 0–360, so a tilt of -30 starts at 330, and tweening to 0 sweeps 330 degrees
			// back.
			from			= this.gameObject.transform.localRotation.eulerAngles.x;
			to				= this.gameObject.transform.localRotation.eulerAngles.x;
		}
		public void OnUpdateTweenRotationX(float value) {
			// y and z are read back from the quaternion each step, so they arrive in 0–360 form
			// and can come back as an equivalent angle triple.
			this.gameObject.transform.localRotation	= Quaternion.Euler(new Vector3(value, this.gameObject.transform.localRotation.eulerAngles.y, this.gameObject.transform.localRotation.eulerAngles.z));
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenRotationX() {
			this.OnCompleteTween();
		}
	}
}
