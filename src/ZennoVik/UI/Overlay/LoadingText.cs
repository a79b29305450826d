/*
 * Takes the sorting layer, atlas and text image from its container during preparation, drawing one
 * order above it, then after the base start runs a fade-out and fade-in blink sequence.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Tween;

namespace ZennoVik.UI.Overlay
{
	public class LoadingText : ZennoVik.Component.Sprite, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				this.sortingLayerType = this.Container().sortingLayerType;
				this.sortingOrder = this.Container().sortingOrder + 1; // 背景から見て手前なので、プラス1
				this.atlasName = this.Container().atlasName;
				this.imageName = this.Container().imageNameText;
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
			
			// 点滅開始
			this.sequence.InitOrLoad("blink", true)
				.Add(delegate() {
					// Each fade waits for its tween to end before the next starts, so one pass of
					// the blink takes two seconds.
					this.FadeOut(1.0f, EaseType.easeInOutSine);
				})
				.WaitForFinishTween()
				.Add(delegate() {
					this.FadeIn(1.0f, EaseType.easeInOutSine);
				})
				.WaitForFinishTween()
				.Run();
		}
	}
}
