/*
 * Button that steps the announcement strip one page back. Show fades it in, adds a doubled box
 * collider once the fade ends, then starts a "Move" sequence with Run(true). That sequence tweens
 * x to -550 and back to -500. Hide removes the PositionX and iTween components to stop that
 * motion, removes the collider so taps stop at once, then fades out. Items hides and shows this
 * button around every slide.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class ButtonMoveLeft : ZennoVik.Component.Sprite, IBase {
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
				.Add(delegate() {
					sequence.InitOrLoad("Move", true)
						.Add(delegate() {
							MoveToX(-550, 0.5f, EaseType.easeInOutSine);
							return;
						})
						.WaitForFinishTween()
						.Add(delegate() {
							MoveToX(-500, 0.5f, EaseType.easeInOutSine);
							return;
						})
						.WaitForFinishTween()
						.Run(true)
					;
					return;
				})
				.Run()
			;
		}
		
		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide() {
			base.gameObject.RemoveComponent<PositionX>();
			base.gameObject.RemoveComponent<iTween>();
			base.gameObject.RemoveComponent<BoxCollider2D>();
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
			// Items ignores the call when already on the first page.
			this.Container().items.MoveLeft();
		}
	}
}
