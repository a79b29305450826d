/*
 * Texture showing a menu item's movie thumbnail; preparation reports not ready until an item is
 * bound, then has the container load URLImageMovie into this texture under the item's
 * applicationMenuId.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Behaviour;

namespace ZennoVik.UI.Menu
{
	public class ItemMovieThumbnail : ZennoVik.Component.Texture, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				if (null == this.item()) {
					return false;
				}
				this.Container().LoadImageToTexture(this.item().data.applicationMenuId, this.item().data.URLImageMovie, this);
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
		}
	}
}
