using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZennoVik.Component;

namespace  Controller.Pavilion08{
	/// <summary>
	/// A sprite drawn from the Pavilion08 path. It runs CABase actions as per-frame coroutines and
	/// can add a 2D box collider once it has been performed.
	/// </summary>
	public class Pav08Texture : ZennoVik.Component.Texture, IBase {
		/// <summary>
		/// Each unit of order moves the sprite 10 units closer on z, e.g. an order of 3 gives z
		/// -30.
		/// </summary>
		readonly float ORDER_RATE = -10.0f;

		private List<CABase> _execActionList = new List<CABase>();

		// --------------------
		// public interfaces
		// --------------------

		public delegate void DidTapDelegate (TapGesture gesture, Pav08Texture self);
		public delegate void DidFingerDownDelegate (FingerDownEvent ev, Pav08Texture self);
		public delegate void DidFingerHoverDelegate (FingerHoverEvent ev, Pav08Texture self);
		public delegate void DidFingerMoveDelegate (FingerMotionEvent ev, Pav08Texture self);
		public delegate void DidFingerUpDelegate (FingerUpEvent ev, Pav08Texture self);

		public DidTapDelegate DidTapCallback { get; set; }
		public DidFingerDownDelegate DidFingerDownCallback { get; set; }
		public DidFingerHoverDelegate DidFingerHoverCallback { get; set; }
		public DidFingerMoveDelegate DidFingerMoveCallback { get; set; }
		public DidFingerUpDelegate DidFingerUpCallback { get; set; }

		// override methods
		override public IEnumerator Perform ()
		{
			// Sets performed only after the base Perform has finished, and SetCollisionCoroutine
			// checks this flag to decide how long to wait.
			yield return StartCoroutine(BasePerform ());
			performed = true;	
		}

		/// <summary>
		/// Delete this texture.
		/// </summary>
		public void Delete () {
			// Alpha goes to 0 first because Destroy only takes effect at the end of the frame, and
			// this hides the sprite in the meantime.
			this.SetAlpha(0f);
			GameObject.Destroy (gameObject);
		}

		/// <summary>
		/// Setup the specified textureName, x, y and order.
		/// </summary>
		/// <param name="textureName">Texture name.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="order">Order.</param>
		public void Setup(string textureName, float x, float y, int order)
		{
			name = textureName;
			depth = order;
			// The texture size is fixed for every image regardless of the file loaded.
			textureSize.x = 2276;
			textureSize.y = 1536;
			SetPos (x, y, (float)order*ORDER_RATE);
			imageName = _path+textureName;
		}

		/// <summary>
		/// Loads the image.
		/// </summary>
		/// <param name="textureName">Texture name.</param>
		public void LoadImage(string textureName)
		{
			imageName = _path+textureName;
			LoadImage ();
		}

		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void SetPos(float x, float y)
		{
			// Keeps the current z, so the depth set up by Setup from order is preserved.
			SetPos (x, y, this.transform.localPosition.z);
		}

		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="z">The z coordinate.</param>
		public void SetPos(float x, float y, float z)
		{
			position = new Vector3 (x, y, z);	
			this.transform.localPosition = position;
		}

		public void SetOrder(int order)
		{
			depth = order;
		}

		/// <summary>
		/// Sets the alpha.
		/// </summary>
		/// <param name="alpha">Alpha.</param>
		public void SetAlpha(float alpha)
		{
			UITexture tex = this.gameObject.GetComponent<UITexture> ();
			if (tex != null) {
				tex.alpha = alpha;
			}
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="action">Action.</param>
		public void ExecAction(CABase action)
		{
			// The action is recorded before it starts so that AbortAllActions can reach it until
			// _ExecAction removes it.
			_execActionList.Add (action);
			// The coroutine is started by name, so the method name "_ExecAction" must not be
			// renamed.
			StartCoroutine ("_ExecAction", action);
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="action1">Action1.</param>
		/// <param name="action2">Action2.</param>
		public void ExecAction(CABase action1, CABase action2)
		{
			var action = new CASequence ();
			action.Add (action1);
			action.Add (action2);
			_execActionList.Add (action);
			StartCoroutine ("_ExecAction", action);
		}

		/// <summary>
		/// Steps the action once per frame until ProcDo returns false, calling ProcInit before the
		/// first step.
		/// </summary>
		IEnumerator _ExecAction(object arg)
		{
			CABase action = arg as CABase;
			if (action != null) {
				while (true) {
					if (!action.IsStarted) {
						action.ProcInit (gameObject);
					}
					if (!action.ProcDo (gameObject)) {
						// ProcEnd is skipped for CADestroy, which presumably has already disposed
						// of the object.
						if (!(action is CADestroy)) {
							action.ProcEnd (gameObject);
						}
						break;
					}
					yield return 0;	
				}
				_execActionList.Remove (action);
			}
		}

		/// <summary>
		/// Aborts all actions.
		/// </summary>
		public void AbortAllActions()
		{
			foreach (var act in _execActionList) {
				act.Abort (gameObject);
			}
			// Also stops iTween animations that were not started through ExecAction.
			iTween.Stop (gameObject);
		}


		/// <summary>
		/// Sets the collision coroutine.
		/// </summary>
		/// <returns>The collision coroutine.</returns>
		/// <param name="size">Size.</param>
		IEnumerator SetCollisionCoroutine(Vector2 size)
		{
			//one frame wait
			yield return 0;
			// two frame wait
			if(!performed){
				yield return 0;
			}

			BoxCollider2D boxCollider = AddBoxCollider2D ();
			// A zero size keeps the size that AddBoxCollider2D chose.
			if(boxCollider != null && size != Vector2.zero){
				boxCollider.size = size;
			}
			boxCollider.isTrigger = colliderIsTrigger;
			yield return 0;
		}



		/// <summary>
		/// Sets the collsion
		/// </summary>
		public void SetCollision()
		{
			// Passing Vector2.zero keeps the collider's default size. The coroutine is started by
			// name, so renaming the method breaks this call.
			StartCoroutine("SetCollisionCoroutine", Vector2.zero);
		}

		/// <summary>
		/// Removes the collision.
		/// </summary>
		public void RemoveCollision()
		{

			RemoveAllCollider ();
		}

		/// <summary>
		/// Determines whether this instance is ready.
		/// </summary>
		/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
		public bool IsReady(){
			return ZennoVik.ResourceLoader.instance.IsReadyTexture (_path + name);
		}

		// --------------------
		// internal interfaces
		// --------------------
		public void DidTap(TapGesture gesture){
			if (DidTapCallback != null) {
				DidTapCallback (gesture, this);
			}
		}

		public void DidFingerUp(FingerUpEvent ev){
			if (DidFingerUpCallback != null) {
				DidFingerUpCallback (ev, this);
			}
		}

		public void DidFingerMove(FingerMotionEvent ev){
			if (DidFingerMoveCallback != null) {
				DidFingerMoveCallback (ev, this);
			}
		}


		// --------------------
		// private imprements
		// --------------------
		private static string _path = "Pavilion08/";



		IEnumerator  BasePerform(){
			// Exposes base.Perform as a separate method so that the override can run the base
			// coroutine inside StartCoroutine.
			return base.Perform();
		}


	}


}
