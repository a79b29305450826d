/*
 * Tweens only the x of the local scale. Awake starts from and to at the current x, and each update
 * keeps the current y and z.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/ScaleX")]
	public class ScaleX : Base {
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Without a new to, the tween finishes with no visible change but still runs
			// OnCompleteTween.
			from			= this.gameObject.transform.localScale.x;
			to				= this.gameObject.transform.localScale.x;
		}
		public void OnUpdateTweenScaleX(float value) {
			// Reads y and z fresh on each step, so a concurrent ScaleY or ScaleZ tween keeps its
			// values.
			this.gameObject.transform.localScale	= new Vector3(value, this.gameObject.transform.localScale.y, this.gameObject.transform.localScale.z);
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenScaleX() {
			this.OnCompleteTween();
		}
	}
}
