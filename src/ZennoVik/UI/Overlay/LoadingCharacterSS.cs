/*
 * Sprite-sheet loading character for the overlay, drawn one sorting order above the container's
 * background. SetType chooses the prefab and animation pair for the truck or the pigeon; Container
 * calls it right after creating the character.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Overlay
{
	public class LoadingCharacterSS : ZennoVik.Component.Anime, IBase
	{
		public enum Type {
			Truck, // スプライトシート（トラック）
			Pigeon, // スプライトシート（ハト）
		}

		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				this.sortingLayerType = this.Container().sortingLayerType;
				this.sortingOrder = this.Container().sortingOrder + 1; // 背景から見て手前なので、プラス1
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
		}
		
		/// タイプをセットする
		public void SetType(Type type)
		{
			switch (type) {
			case Type.Truck:
				this.prefabName = "track_run";
				this.animeName = "track_run";
				// Multiplies rather than assigns, so a scale of 1 becomes 0.6, and a second Truck
				// call would make it 0.36.
				this.scale *= 0.6f;
				break;
			case Type.Pigeon:
				this.prefabName = "pigeon_time";
				this.animeName = "pigeon_time";
				break;
			}
		}
	}
}
