/*
 * Texture for a menu item's second building image; once an item is bound, preparation has the
 * container load URLImageBuilding2 into this texture under the item's applicationMenuId.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
	public class ItemBuilding2 : ZennoVik.Component.Texture, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				if (null == this.item()) {
					return false;
				}
				this.Container().LoadImageToTexture(this.item().data.applicationMenuId, this.item().data.URLImageBuilding2, this);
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
