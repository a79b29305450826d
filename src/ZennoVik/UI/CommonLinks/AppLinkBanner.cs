/*
 * Texture child of AppLink that shows the banner image. Preparation fails without an appLink;
 * otherwise it copies sorting order, size and image data URI from the link and sits one depth
 * above it. A finger down opens the link, and on resume the collider is re-enabled.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Setting;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class AppLinkBanner : ZennoVik.Component.Texture, IBase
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

									// One depth above the parent, so the banner draws over it.
									depth			= appLink.depth + 1;
									sortingOrder	= appLink.sortingOrder;
									textureSize		= appLink.imageSize;
									boxColliderSize	= appLink.imageSize;
									dataURI			= appLink.dataURI;

									return true;
							   };

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());
		}

		// MARK - Touch Handler

		public void DidFingerDown(FingerDownEvent ev)
		{
			appLink.Open();
		}

		// MARK - MonoBehaviour

		public void OnApplicationPause(bool pauseStatus)
		{
			// Runs only on resume (pauseStatus false). The collider type follows the default
			// dimension mode, so GetComponent looks for the 2D or 3D collider in use.
			if (false == pauseStatus)
			{
				if (MiscSetting.instance.defaultDimensionMode == DimensionMode.Unity2D)
				{
					GetComponent<Collider2D>().enabled	= true;
				}
				else
				{
					GetComponent<Collider>().enabled	= true;
				}
			}
		}
	}
}
