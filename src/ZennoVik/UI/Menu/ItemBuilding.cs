/*
 * Menu item area that creates two building images and swaps their visibility without end: every
 * 0.5 seconds the looping "ToggleChildren" sequence flips each child's alpha between 0 and 1.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
	public class ItemBuilding : ZennoVik.Component.Rect, IBase
	{
		private ItemBuilding1 itemBuilding1;
		private ItemBuilding2 itemBuilding2;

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
			
			this.itemBuilding1 = this.Instantiate<ItemBuilding1>();
			this.itemBuilding2 = this.Instantiate<ItemBuilding2>();
			
			// 無限ループさせる
			this.sequence.Init("ToggleChildren", true)
				.Add(delegate() {
					// Casting alpha to int, subtracting 1 and taking Abs maps 1 to 0 and 0 to 1; a
					// partial alpha such as 0.5 truncates to 0 and becomes 1.
					this.itemBuilding1.alpha = Mathf.Abs(((int)this.itemBuilding1.alpha - 1));
					this.itemBuilding2.alpha = Mathf.Abs(((int)this.itemBuilding2.alpha - 1));
				})
				.Wait(0.5f)
				.Run();
		}
	}
}
