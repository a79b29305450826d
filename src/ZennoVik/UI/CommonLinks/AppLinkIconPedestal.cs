/*
 * Sprite drawn behind the app icon. It requires an appLink, sits one depth above it and takes an
 * image from the CommonLinks atlas named after the link's anchor side in lower snake case. After
 * its base Perform it creates the icon.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class AppLinkIconPedestal : ZennoVik.Component.Sprite, IBase
	{
		public AppLink appLink;

		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () =>
							   {
									if (null == appLink)
									{
										return false;
									}

									depth			= appLink.depth + 1;
									sortingOrder	= appLink.sortingOrder;
									atlasName		= "CommonLinks";
									imageName		= "app_link_icon_pedestal_{0}".Sprintf(appLink.targetAnchor.side.ToString().ToLowerSnakeCase());

									return true;
							   };

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());

			var appLinkIcon				= this.Instantiate<AppLinkIcon>();
			// The same AppLink is handed on so the icon can copy its image, size and anchor.
			appLinkIcon.appLink			= appLink;
		}
	}
}
