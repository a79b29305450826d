/*
 * Tweens only the x coordinate, with Base supplying the float interpolation and completion
 * handling. It writes to the ZennoVik component's position when that component exists, otherwise
 * to the transform's local position.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/PositionX")]
	public class PositionX : Base {
		private ZennoVik.Component.Base component	{ get { return this.gameObject.GetComponent<ZennoVik.Component.Base>(); } }
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// from and to both start at the current x, so the tween changes nothing until a caller
			// sets to.
			from			= (null != this.component) ? this.component.position.x : this.gameObject.transform.localPosition.x;
			to				= (null != this.component) ? this.component.position.x : this.gameObject.transform.localPosition.x;
		}
		public void OnUpdateTweenPositionX(float value) {
			if(null != this.component) {
				// Rebuilds the vector from the current y and z, so tweens on those axes can run at
				// the same time without being overwritten.
				this.component.position		= new Vector3(value, this.component.position.y, this.component.position.z);
			} else {
				this.gameObject.transform.localPosition	= new Vector3(value, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
			}
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenPositionX() {
			this.OnCompleteTween();
		}
	}
}
