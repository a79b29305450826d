/*
 * Builds the child-lock panel. It logs a view event and adds the close button, title, tap prompt
 * and a colour prompt set to the container's chosen star colour. It then adds one star button per
 * entry of the shared colour list.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildLock
{
	public class Content : ZennoVik.Component.Sprite, IBase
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

			FlurryManager.logEvent("ChildLock:View");

			this.Instantiate<ButtonClose>();
			this.Instantiate<ContentTitle>();
			this.Instantiate<TextTap>();
			var textColor				= this.Instantiate<TextColor>();
			textColor.starColor			= this.Container().starColor;

			// Index counts from 0 in list order, so three colours give the buttons 0, 1 and 2.
			var index	= 0;
			foreach (var starColor in Container.starColorList)
			{
				var buttonStar			= this.Instantiate<ButtonStar>();
				buttonStar.index		= index;
				buttonStar.starColor	= starColor;

				index++;
			}
		}
	}
}
