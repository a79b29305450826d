/*
 * Label sprite for the more-apps button that picks one of three cases at random after its base
 * Perform.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class ButtonMoreAppsLabel : ZennoVik.Component.Sprite, IBase
	{
		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () => true;

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());

			// With int arguments the upper bound is excluded, so the result is 0, 1 or 2. Case 2
			// keeps the existing image.
			switch (Random.Range(0, 3))
			{
				case 0:
				{
					imageName	= "btn_recommend_icon_burger";
					break;
				}

				case 1:
				{
					imageName	= "icon_LB_224";
					break;
				}

				case 2:
				{
					break;
				}
			}
		}
	}
}
