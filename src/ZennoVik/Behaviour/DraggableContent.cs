using UnityEngine;
using System.Collections;

namespace ZennoVik.Behaviour {

	/// <summary>
	/// Makes a component follow the finger, either when the finger moves on the component itself or
	/// on a separate target.
	/// </summary>
	public class DraggableContent : Base {
		
		/// <summary>
		/// A target instance whose finger move events drag the content.
		/// </summary>
		public ZennoVik.Component.Base target;

		/// <summary>
		/// A ratio to be scaled the box collider size.
		/// </summary>
		public float? colliderScaleRatio;
		
		/// <summary>
		/// To set its depth as specified value.
		/// </summary>
		public int? depth;
		
		/// <summary>
		/// Holds a finger move CURRENT action with anonymous functions for dragging motion.
		/// </summary>
		private ZennoVik.Component.Base.DidFingerMoveDelegate callback;
		

		/// <summary>
		/// Initializes the instance variables required to perform the actions of the script.
		/// </summary>
		public IEnumerator Start () {

			// View dragging action
			this.callback = delegate(FingerMotionEvent ev) {

				// The camera is looked up by the path "Root/Camera" on every move, so the drag
				// needs an object at that path.
				Vector3 worldMousePosition = GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position);
				// The world point is turned into the local space of the nearest container above,
				// the space position is set in.
				Vector3 localMousePosition = this.component.gameObject.GetContainerInParents().WorldPointToLocalPoint(worldMousePosition);

				// Get local mouse position and set x and y.
				component.position = new Vector3(
					(localMousePosition.x - this.component.targetAnchor.transform.localPosition.x) * this.component.scale.x,
					(localMousePosition.y - this.component.targetAnchor.transform.localPosition.y) * this.component.scale.y,
					component.position.z
				);

			};
			
			// Add a component's collider.
			if(null == target) {

				// The collider may not attach at once, so adding it is retried every frame until
				// it exists.
				if(this.component.dimensionMode == ZennoVik.Component.DimensionMode.Unity2D) {
					while(null == this.gameObject.GetComponent<Collider2D>()) {
						this.component.AddBoxCollider2D(true);
						yield return 0;
					}
				}
				else {
					while(null == this.gameObject.GetComponent<Collider>()) {
						this.component.AddBoxCollider(true);
						yield return 0;
					}
				}

				// Adjust its box collider size to be suitable for dragging content.
				this.component.boxColliderSize *= null == colliderScaleRatio ? 2.0F : (float)colliderScaleRatio;

				// Set the callback
				component.didFingerMoveDelegate += callback;

			}
			else {

				// Set the callback
				target.didFingerMoveDelegate += callback;

			}

		}

		/// <summary>
		/// Removes its callback to not leak memory.
		/// </summary>
		public void OnDestroy() {

			// Removes the callback from whichever object Start added it to.
			if(null != target) {

				// View dragging action
				target.didFingerMoveDelegate -= callback;

			}
			else {

				// View dragging action
				component.didFingerMoveDelegate -= callback;

			}

		}


		/// <summary>
		/// Activates the collider.
		/// </summary>
		public void ActivateCollider() {
			ChangeColliderStatus(true);
		}

		/// <summary>
		/// Deactivates the collider.
		/// </summary>
		public void DeactivateCollider() {
			ChangeColliderStatus(false);
		}

		/// <summary>
		/// Changes the collider's status.
		/// </summary>
		/// <param name="status">Status.</param>
		private void ChangeColliderStatus(bool status) {

			if(this.component.dimensionMode == ZennoVik.Component.DimensionMode.Unity2D) {
				if(null != this.gameObject.GetComponent<Collider2D>()) {
					this.gameObject.GetComponent<Collider2D>().enabled = status;
				}
			}
			else {
				if(null != this.gameObject.GetComponent<Collider>()) {
					this.gameObject.GetComponent<Collider>().enabled = status;
				}
			}

		}


		/// <summary>
		/// Adds it to any component as a draggable component.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component) {
			return AddComponentTo(component, null, null, null);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified target component instance.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="target">Specified target component instance.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, ZennoVik.Component.Base target) {
			return AddComponentTo(component, target, null, null);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified depth.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="depth">A value to set a draggable component's depth.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, int? depth) {
			return AddComponentTo(component, null, depth, null);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified collider scale ratio.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="colliderScaleRatio">Specified scale ratio collider scale ratio.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, float? colliderScaleRatio) {
			return AddComponentTo(component, null, null, colliderScaleRatio);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified target component instance and scale ratio.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="target">Specified target component instance.</param>
		/// <param name="depth">A value to set a draggable component's depth.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, ZennoVik.Component.Base target, int? depth) {
			return AddComponentTo(component, target, depth, null);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified target component instance and scale ratio.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="target">Specified target component instance.</param>
		/// <param name="colliderScaleRatio">Specified scale ratio collider scale ratio.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, ZennoVik.Component.Base target, float? colliderScaleRatio) {
			return AddComponentTo(component, target, null, colliderScaleRatio);
		}
		
		/// <summary>
		/// Adds it to any component as a draggable component with specified target component instance and scale ratio.
		/// </summary>
		/// <param name="component">A component to add draggable component.</param>
		/// <param name="target">Specified target component instance.</param>
		/// <param name="depth">A value to set a draggable component's depth.</param>
		/// <param name="colliderScaleRatio">Specified scale ratio collider scale ratio.</param>
		/// <returns>The draggable component itself.</returns>
		public static DraggableContent AddComponentTo(ZennoVik.Component.Base component, ZennoVik.Component.Base target, int? depth, float? colliderScaleRatio) {
			
			// AddComponentOnce is used here, unlike the other behaviours, and the fields below are
			// overwritten on each call.
			DraggableContent draggableContent = component.gameObject.AddComponentOnce<DraggableContent>();
			draggableContent.component = component;
			draggableContent.target = target;
			draggableContent.depth = depth;
			draggableContent.colliderScaleRatio = colliderScaleRatio;
			
			return draggableContent;
			
		}

	}

}
