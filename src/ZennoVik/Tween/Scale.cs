/*
 * Tweens the local scale as a Vector3, with from and to starting at the current scale. Each
 * interpolated value replaces localScale, and completion goes to Base.OnCompleteTween.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/Scale")]
	public class Scale : Base {

		public Vector3 from				{ get { return this.vector3From; }	set { this.vector3From	= value; } }
		public Vector3 to				{ get { return this.vector3To; }	set { this.vector3To	= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Vector3;
			from			= this.gameObject.transform.localScale;
			to				= this.gameObject.transform.localScale;
		}
		public void OnUpdateTweenScale(Vector3 value) {
			// Writes all three axes on every step, including axes whose from and to are equal.
			this.gameObject.transform.localScale	= value;
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenScale() {
			this.OnCompleteTween();
		}
	}
}
