/*
 * Sprite frame of the movie tile; preparation always reports ready, and after the base Perform it
 * creates the ItemMovieThumbnail.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using ZennoVik.Tween;

namespace ZennoVik.UI.Menu
{
	public class ItemMovieFrame : ZennoVik.Component.Sprite, IBase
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
			
			this.Instantiate<ItemMovieThumbnail>();
		}
	}
}
