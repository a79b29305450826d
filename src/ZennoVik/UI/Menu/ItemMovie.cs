/*
 * Movie tile for a menu item. Perform creates the frame, which in turn creates the thumbnail, and
 * the play button, and if this is the centered item it shows itself after 0.5 seconds. Show and
 * Hide run named sequences of 0.125 second fade and scale tweens.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Tween;
using ZennoVik.Component;
using ZennoVik.Behaviour;
using ZennoVik.UI.Menu;

namespace ZennoVik.UI.Menu
{
	public class ItemMovie : ZennoVik.Component.Sprite, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());

			this.Instantiate<ItemMovieFrame>();
			this.Instantiate<ButtonMoviePlay>();

			if (this.item().relativePosition == Item.RelativePosition.Center) {
				this.sequence.Init("InitialShow")
					.Wait(0.5f)
					.Add(delegate() {
						this.Show();
					})
					.Run();
			}
		}
		
		/// 登場
		public void Show()
		{
			this.sequence.Init("Show")
				.Add(delegate() {
					this.FadeIn(0.125f);
					// easeOutBack overshoots slightly past full size before settling at scale 1.
					this.ScaleTo(1.0f,  1.0f, 0.125f, EaseType.easeOutBack);
				})
				.Run();
		}

		/// 退場
		public void Hide()
		{
			// 登場シーケンスがあれば、先に止める
			if (this.sequence.Exists("Show")) {
				// Stopping a running Show first keeps its fade-in and grow from running alongside
				// the fade-out and shrink.
				this.sequence.Load("Show").StopImmediately();
			}
			
			this.sequence.Init("Hide")
				.Add(delegate() {
					this.FadeOut(0.125f);
					this.ScaleTo(0.0f,  0.0f, 0.125f, EaseType.easeInBack);
				})
				.Run();
		}
	}
}
