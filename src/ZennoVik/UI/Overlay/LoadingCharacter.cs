/*
 * Sprite-animated loading character for the overlay: preparation takes sorting, atlas and the
 * first frame name from the container, and Perform attaches a SpriteAnimation over the frames
 * named by the animation prefix when the container is in WithLoading mode.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Behaviour;

namespace ZennoVik.UI.Overlay
{
	public class LoadingCharacter : ZennoVik.Component.Sprite, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				this.sortingLayerType = this.Container().sortingLayerType;
				this.sortingOrder = this.Container().sortingOrder + 1; // 背景から見て手前なので、プラス1
				this.atlasName = this.Container().atlasName;
				// Adding the int appends its digits, so the default prefix gives "loading_girl_1".
				this.imageName = this.Container().imageNameAnimationPrefix + 1; // アニメーション開始用のため、添字は1（0スタートなら、0）
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
			
			// アニメーション開始
			if (this.Container().mode == Container.Mode.WithLoading) {
				SpriteAnimation.AddComponentTo(this, this.Container().imageNameAnimationPrefix);
			}
		}
	}
}
