/*
 * Tweens a whole position as a Vector3. Awake starts from and to at the current position, Base's
 * run passes each interpolated value to OnUpdateTweenPosition, and completion is forwarded to
 * Base.OnCompleteTween.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	/// <summary>
	/// Drives the ZennoVik component position when one is present, otherwise the transform's local
	/// position.
	/// </summary>
	[AddComponentMenu("ZennoVik/Tween/Position")]
	public class Position : Base {

		/// <summary>
		/// Looked up again on every access, so adding or removing the ZennoVik component mid-tween
		/// changes which position gets written.
		/// </summary>
		private ZennoVik.Component.Base component	{ get { return this.gameObject.GetComponent<ZennoVik.Component.Base>(); } }
		public Vector3 from				{ get { return this.vector3From; }	set { this.vector3From	= value; } }
		public Vector3 to				{ get { return this.vector3To; }	set { this.vector3To	= value; } }

		public void Awake() {
			ID				= this.GetInstanceID().ToString();
			valueType		= ValueType.Vector3;
			from			= (null != this.component) ? this.component.position : this.gameObject.transform.localPosition;
			to				= (null != this.component) ? this.component.position : this.gameObject.transform.localPosition;
		}
		public void OnUpdateTweenPosition(Vector3 value) {
			if(null != this.component) {
				this.component.position = value;
			} else {
				this.gameObject.transform.localPosition = value;
			}
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenPosition() {
			this.OnCompleteTween();
		}
	}
}
