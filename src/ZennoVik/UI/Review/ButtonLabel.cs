/*
 * Text label for a review button: preparation waits until its button reference is set, then shows
 * the localized string for that button's type inside [666666] … [-] color markup at font size 60.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Review
{
	public class ButtonLabel : ZennoVik.Component.Label, IBase
	{
		/// ボタン
		public Button button;
		
		/// ボタンの名称
		private static Dictionary<Button.ButtonType, string> buttonLabelMap;

		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				if (null == this.button) {
					return false;
				}
				// The static map is rebuilt on every Prepare from the current I18N strings; a
				// buttonType outside the three keys makes the indexer throw KeyNotFoundException.
				buttonLabelMap = new Dictionary<Button.ButtonType, string>() {
					{ Button.ButtonType.Write, I18N.GetString("Review.ButtonWrite") },
					{ Button.ButtonType.Lator, I18N.GetString("Review.ButtonLator") },
					{ Button.ButtonType.Never, I18N.GetString("Review.ButtonNever") },
				};
				this.text = "[666666]" + buttonLabelMap[this.button.buttonType] + "[-]";
				this.fontSize = 60;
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
