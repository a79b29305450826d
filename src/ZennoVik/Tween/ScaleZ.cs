/*
 * Tweens only the z of the local scale. Awake starts from and to at the current z, and each update
 * keeps the current x and y.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/ScaleZ")]
	public class ScaleZ : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Both ends start at the current z, so a caller must set to before Run for any visible
			// change.
			from			= this.gameObject.transform.localScale.z;
			to				= this.gameObject.transform.localScale.z;
		}
		public void OnUpdateTweenScaleZ(float value) {
			// x and y are re-read on each step, so tweens on those axes can run alongside this
			// one.
			this.gameObject.transform.localScale	= new Vector3(this.gameObject.transform.localScale.x, this.gameObject.transform.localScale.y, value);
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenScaleZ() {
			this.OnCompleteTween();
		}
	}
}
