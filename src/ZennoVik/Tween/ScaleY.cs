/*
 * Tweens only the y of the local scale. Awake starts from and to at the current y, and each update
 * keeps the current x and z.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/ScaleY")]
	public class ScaleY : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Both ends equal the current y until a caller sets to, so an unchanged run only
			// triggers completion.
			from			= this.gameObject.transform.localScale.y;
			to				= this.gameObject.transform.localScale.y;
		}
		public void OnUpdateTweenScaleY(float value) {
			// x and z are read fresh on each step, so concurrent tweens on those axes are
			// preserved.
			this.gameObject.transform.localScale	= new Vector3(this.gameObject.transform.localScale.x, value, this.gameObject.transform.localScale.z);
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenScaleY() {
			this.OnCompleteTween();
		}
	}
}
