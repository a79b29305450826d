/*
 * Texture backdrop for the review dialog with no setup of its own; preparation always reports
 * ready.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Review
{
	public class Background : ZennoVik.Component.Texture, IBase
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
		}
	}
}
