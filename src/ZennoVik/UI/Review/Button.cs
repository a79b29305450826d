/*
 * One of the review dialog's three buttons. Preparation needs buttonType to be set, then takes the
 * position for that type from the container along with the shared button size; Perform adds the
 * label and an image-changing button behaviour. A tap logs an analytics event and calls the
 * container's matching callback, whose boolean result decides whether the container is hidden
 * through Root or made transparent.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Behaviour;

namespace ZennoVik.UI.Review
{
	public class Button : ZennoVik.Component.Sprite, IBase
	{
		/// 作成するボタンの種類
		public enum ButtonType {
			/// <summary>
			/// Values start at 1 so an unset buttonType, which is 0, is rejected in Prepare.
			/// </summary>
			Write = 1, // 書く
			Lator = 2, // あとにする
			Never = 3, // しないよ
		}

		/// ボタンの種類
		public ButtonType buttonType;

		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				if (this.buttonType == default(ButtonType)) {
					return false;
				}
				this.position = this.Container().CalculatePositionButton(this.buttonType);
				this.spriteSize = Container.SIZE_BUTTON;
				return true;
			};
			
			base.Prepare();
		}
		
		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
			
			var buttonLabel = this.Instantiate<ButtonLabel>();
			// The label reads this reference in its own prepare step to choose its text.
			buttonLabel.button = this;
			
			ZennoVik.Behaviour.Button.AddComponentTo(this, ZennoVik.Behaviour.Button.EffectType.ChangeImage);
		}

		/// タップされたとき
		public void DidSingleTap(TapGesture gesture)
		{
			// Stays false unless a callback returns true; if the tapped type has no callback, the
			// dialog is only made transparent.
			bool hide = false;

			switch (this.buttonType) {
			case ButtonType.Write:
				FlurryManager.logEvent("Action:Tap:Review:Write");
				if (this.Container().onButtonClickWrite != null) {
					// For Write, the callback runs inside ChildLock, whose first delegate sets
					// hide and hides the container itself; the third delegate sets the container
					// alpha back to 1.
					ZennoVik.Utility.UI.ChildLock(
						delegate() {
							hide = this.Container().onButtonClickWrite();
							if (hide) {
								this.Root().HideContainer<Container>();
							}
						},
						delegate() {
							// 表示のアニメーションは必要ない
						},
						delegate() {
							// 完全に非表示のとき
							this.Container().alpha = 1.0f; // 表示を戻す
						}
					);
				}
				break;
			case ButtonType.Lator:
				FlurryManager.logEvent("Action:Tap:Review:Lator");
				if (this.Container().onButtonClickLator != null) {
					hide = this.Container().onButtonClickLator();
				}
				break;
			case ButtonType.Never:
				FlurryManager.logEvent("Action:Tap:Review:Never");
				if (this.Container().onButtonClickNever != null) {
					hide = this.Container().onButtonClickNever();
				}
				break;
			}
			
			// true hides the container through Root; otherwise alpha 0 leaves it in place but
			// invisible.
			if (hide) {
				this.Root().HideContainer<Container>();
			} else {
				// 何もしなかったら、一時的に見えなくする
				this.Container().alpha = 0.0f;
			}
		}
	}
}
