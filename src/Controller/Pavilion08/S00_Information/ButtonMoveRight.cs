/*
 * Button that steps the announcement strip one page forward. It mirrors the left button: it fades
 * in, gets a doubled collider after the fade, then runs a "Move" sequence between x 550 and 500.
 * The extra 0.25 s wait before that sequence puts its motion out of step with the left button.
 * Hide strips the motion and collider components before fading out. A tap asks Items to move
 * right, which is ignored on the last page.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class ButtonMoveRight : ZennoVik.Component.Sprite, IBase {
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
				.Wait(0.25f)
				.Add(delegate() {
					sequence.InitOrLoad("Move", true)
						.Add(delegate() {
							MoveToX(550, 0.5f, EaseType.easeInOutSine);
							return;
						})
						.WaitForFinishTween()
						.Add(delegate() {
							MoveToX(500, 0.5f, EaseType.easeInOutSine);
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
			this.Container().items.MoveRight();
		}
	}
}
