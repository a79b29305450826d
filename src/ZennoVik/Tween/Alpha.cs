/*
 * Fades a ZennoVik Rect: Base runs a float tween, and iTween calls OnUpdateTweenAlpha, the default
 * name Base builds for this type, which writes each value into the Rect's alpha.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/Alpha")]
	public class Alpha : Base {
		ZennoVik.Component.Rect component;

		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;

			// A Rect is required on this GameObject. from and to both start at its current alpha.
			this.component	= this.gameObject.GetComponent<ZennoVik.Component.Rect>();
			from			= this.component.alpha;
			to				= this.component.alpha;
		}
		public void OnUpdateTweenAlpha(float value) {
			this.component.alpha	= value;
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenAlpha() {
			this.OnCompleteTween();
		}
	}
}
