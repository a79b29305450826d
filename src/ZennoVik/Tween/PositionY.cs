/*
 * Tweens only the y coordinate, on the ZennoVik component's position when one exists and otherwise
 * on the transform's local position. Base drives the float interpolation and the completion
 * handling.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	[AddComponentMenu("ZennoVik/Tween/PositionY")]
	public class PositionY : Base {

		private ZennoVik.Component.Base component	{ get { return this.gameObject.GetComponent<ZennoVik.Component.Base>(); } }
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Float;
			// Both ends start at the current y, so without a new to the run finishes with no
			// movement but still completes.
			from			= (null != this.component) ? this.component.position.y : this.gameObject.transform.localPosition.y;
			to				= (null != this.component) ? this.component.position.y : this.gameObject.transform.localPosition.y;
		}
		public void OnUpdateTweenPositionY(float value) {
			if(null != this.component) {
				// Keeps the current x and z on each step, so another tween on those axes can run
				// at the same time.
				this.component.position		= new Vector3(this.component.position.x, value, this.component.position.z);
			} else {
				this.gameObject.transform.localPosition	= new Vector3(this.gameObject.transform.localPosition.x, value, this.gameObject.transform.localPosition.z);
			}
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenPositionY() {
			this.OnCompleteTween();
		}
	}
}
