/*
 * Tweens the local rotation as a Vector3 of Euler angles, converting each interpolated value with
 * Quaternion.Euler.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/Rotation")]
	public class Rotation : Base {

		public Vector3 from				{ get { return this.vector3From; }	set { this.vector3From	= value; } }
		public Vector3 to				{ get { return this.vector3To; }	set { this.vector3To	= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Vector3;
			// eulerAngles reports 0–360. A rotation of -30 on one axis therefore starts as 330,
			// and a target of 0 turns back through all 330 degrees.
			from			= this.gameObject.transform.localRotation.eulerAngles;
			to				= this.gameObject.transform.localRotation.eulerAngles;
		}
		public void OnUpdateTweenRotation(Vector3 value) {
			this.gameObject.transform.localRotation	= Quaternion.Euler(value);
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenRotation() {
			this.OnCompleteTween();
		}
	}
}
