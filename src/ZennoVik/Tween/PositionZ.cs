/*
 * Tweens only the z coordinate, on the ZennoVik component's position when one exists and otherwise
 * on the transform's local position. Base supplies the float interpolation and the completion
 * handling.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/PositionZ")]
	public class PositionZ : Base {

		private ZennoVik.Component.Base component	{ get { return this.gameObject.GetComponent<ZennoVik.Component.Base>(); } }
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// from and to begin equal to the current z; a caller sets to, and optionally from,
			// before calling Run.
			from			= (null != this.component) ? this.component.position.z : this.gameObject.transform.localPosition.z;
			to				= (null != this.component) ? this.component.position.z : this.gameObject.transform.localPosition.z;
		}
		public void OnUpdateTweenPositionZ(float value) {
			if(null != this.component) {
				// Keeps the current x and y on every step, so per-axis tweens on other axes stay
				// compatible.
				this.component.position		= new Vector3(this.component.position.x, this.component.position.y, value);
			} else {
				this.gameObject.transform.localPosition	= new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, value);
			}
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenPositionZ() {
			this.OnCompleteTween();
		}
	}
}
