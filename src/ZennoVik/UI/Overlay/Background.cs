/*
 * Backdrop of the overlay: preparation copies the overlay container's sorting layer, sorting order
 * and background color onto this texture, so the loading characters, which use the container's
 * order plus 1, draw in front of it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Overlay
{
	public class Background : ZennoVik.Component.Texture, IBase
	{
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				this.sortingLayerType = this.Container().sortingLayerType;
				this.sortingOrder = this.Container().sortingOrder;
				this.color = this.Container().backgroundColor;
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
