/*
 * Close button for the announcement screen. Show fades it in over 0.25 s and adds a box collider,
 * doubled in size, only after the fade ends, so it cannot be tapped while appearing. Hide removes
 * the collider first, then the Alpha and iTween components so no running tween fights the
 * fade-out. A tap hides the announcement container through Root.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class ButtonClose : ZennoVik.Component.Sprite, IBase {
		//==================================================
		// Behaviour
		//==================================================
		/// <summary>
		/// 表示
		/// </summary>
		public void Show() {
			sequence.InitOrLoad("Show")
				.Add(delegate() {
					FadeIn(0.25f);
					return;
				})
				.WaitForFinishTween()
				.Add(delegate() {
					AddBoxCollider2D();
					boxColliderSize *= 2;
					return;
				})
				.Run()
			;
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide() {
			base.gameObject.RemoveComponent<BoxCollider2D>();
			base.gameObject.RemoveComponent<Alpha>();
			base.gameObject.RemoveComponent<iTween>();
			FadeOut(0.25f);
		}
		
		//==================================================
		// Input event
		//==================================================
		/// <summary>
		/// タップを感知。
		/// </summary>
		/// <param name="gesture">GestureBase</param>
		public void DidSingleTap(TapGesture gesture) {
			this.Root().HideContainer<Container>();
		}
	}
}
