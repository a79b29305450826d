/*
 * Texture child placed on the pedestal that shows the app icon. Preparation fails without an
 * appLink. Otherwise it copies sorting order, size and data URI from the link and offsets its
 * position by the link's anchor side. A finger down opens the link, and when the app resumes the
 * 2D or 3D collider is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Setting;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class AppLinkIcon : ZennoVik.Component.Texture, IBase
	{
		/// <summary>
		/// Offset per anchor side: x is -10 for left, 0 for centre and 10 for right; y is -25 for
		/// top, 0 for middle and 25 for bottom. For example, BottomRight gives (10, 25). It is
		/// static and shared by all icons.
		/// </summary>
		static		Dictionary<Anchor.Side,Vector2>					positionMap	= new Dictionary<Anchor.Side, Vector2>()
																				  {
																						{ Anchor.Side.TopLeft,		new Vector2(-10, -25)	},
																						{ Anchor.Side.TopCenter,	new Vector2(  0, -25)	},
																						{ Anchor.Side.TopRight,		new Vector2( 10, -25)	},
																						{ Anchor.Side.MiddleLeft,	new Vector2(-10,   0)	},
																						{ Anchor.Side.MiddleCenter,	new Vector2(  0,   0)	},
																						{ Anchor.Side.MiddleRight,	new Vector2( 10,   0)	},
																						{ Anchor.Side.BottomLeft,	new Vector2(-10,  25)	},
																						{ Anchor.Side.BottomCenter,	new Vector2(  0,  25)	},
																						{ Anchor.Side.BottomRight,	new Vector2( 10,  25)	},
																				  };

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

									// Two depths above AppLink, so it draws over the pedestal,
									// which sits one above.
									depth			= appLink.depth + 2;
									sortingOrder	= appLink.sortingOrder;
									// A side missing from the map makes the indexer throw instead
									// of returning false.
									position		= positionMap[appLink.targetAnchor.side];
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
			// Only on resume; as in AppLinkBanner, the collider type follows the default dimension
			// mode.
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
