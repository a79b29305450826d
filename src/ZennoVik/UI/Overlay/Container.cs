/*
 * Overlay screen that can show a loading animation. Prepare reports not ready until mode holds a
 * declared value. Perform always creates the background and, in WithLoading mode, adds either a
 * sprite-sheet character after a 0.5 second wait or a sprite-animated character with loading text
 * anchored bottom right. Show and Hide fade the overlay over 0.25 seconds before updating
 * isVisible. Child pieces read their sorting, atlas and image names from the public fields here
 * while they prepare.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Tween;
using ZennoVik.UI.Review;

namespace ZennoVik.UI.Overlay
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// 画面の表示形式
		public enum Mode
		{
			/// <summary>
			/// Numbering starts at 1 so an unassigned mode, which is 0, is caught by Prepare.
			/// </summary>
			WithLoading = 1, // ロードあり
			WithoutLoading = 2, // ロードなし
		}
		
		/// ローディングの種類
		public enum Type
		{
			TruckSS, // スプライトシート（トラック）
			PigeonSS, // スプライトシート（ハト）
			PigeonSpriteAnime, // スプライトアニメ（ハト）
		}
		
		/// モード
		public Mode mode;

		/// 背景色
		public Color backgroundColor;
		
		/// 背景
		public Background background;
		
		/// キャラクター（スプライトシート）
		private LoadingCharacterSS characterSS;
		
		/// 種類
		public Type type;

		/// 表示されているか
		public bool isVisible { get; set; }

		/// アトラス
		public string atlasName = "Overlay";
		
		/// イメージ名（テキスト）
		public string imageNameText = "text_now_loading";
		
		/// イメージ名（アニメーションのプレフィックス）
		public string imageNameAnimationPrefix = "loading_girl_";

		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				// default(Mode) is 0, which no member uses, so a container whose mode was never
				// assigned reports not ready.
				if (this.mode == default(Mode)) {
					return false;
				}
				return true;
			};
			
			base.Prepare();
		}
		
		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
			
			// 背景（必ず使う）
			this.Instantiate<Background>();
			
			if (this.mode == Mode.WithLoading) {
				switch (this.type) {
				case Type.TruckSS:
					// The sprite-sheet character is created only after a 0.5 second wait inside
					// the "FadeIn" sequence; characterSS is kept so Hide can destroy it.
					this.sequence.InitOrLoad("FadeIn")
						.Wait(0.5f)
						.Add(delegate() {
							this.characterSS = this.Instantiate<LoadingCharacterSS>();
							this.characterSS.SetType(LoadingCharacterSS.Type.Truck);
						})
						.Run();
					break;
				case Type.PigeonSS:
					this.sequence.InitOrLoad("FadeIn")
						.Wait(0.5f)
						.Add(delegate() {
							this.characterSS = this.Instantiate<LoadingCharacterSS>();
							this.characterSS.SetType(LoadingCharacterSS.Type.Pigeon);
						})
						.Run();
					break;
				// Any type value outside the two sprite-sheet cases also falls through to the
				// sprite-animated character and the loading text.
				case Type.PigeonSpriteAnime:
				default:
					this.Instantiate<LoadingCharacter>(ZennoVik.Component.Anchor.Side.BottomRight);
					this.Instantiate<LoadingText>(ZennoVik.Component.Anchor.Side.BottomRight);
					break;
				}
			}
		}

		/// 登場
		public void Show()
		{
			this.sequence.InitOrLoad("Show")
				.AddWithWait(delegate() {
					// Returns 0.25, the same as the fade length, ahead of the step that sets
					// isVisible.
					this.FadeIn(0.25f);
					return 0.25f;
				})
				.Add(delegate() {
					this.isVisible = true;
				})
				.Run();
		}

		/// 退場
		public void Hide()
		{
			this.sequence.InitOrLoad("Hide")
				.AddWithWait(delegate() {
					// characterSS is null when a sprite-animated type or WithoutLoading mode was
					// used, hence the check before destroying it.
					if (null != this.characterSS) {
						Object.Destroy(this.characterSS.gameObject);
					}
					this.FadeOut(0.25f);
					return 0.25f;
				})
				.Add(delegate() {
					this.isVisible = false;
				})
				.Run();
		}

		/// ネイティブから閉じるときに呼ばれる
		public void CloseByNative(string param)
		{
			// param is not read; the root is asked to hide the overlay Container.
			this.Root().HideContainer<Container>();
		}
	}
}
