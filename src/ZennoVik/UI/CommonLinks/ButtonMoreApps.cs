/*
 * Button that logs a language-prefixed tap event and shows the links container only after the
 * child lock is passed. On Perform it also adds its label.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.UI.ChildLock;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class ButtonMoreApps : ZennoVik.Component.Sprite, IBase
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

			this.Instantiate<ButtonMoreAppsLabel>();
		}

		// MARK - Touch Handler

		public void DidFingerDown(FingerDownEvent ev)
		{
			FlurryManager.logEvent("{0}_Action:Tap:Top:MoreApps".Sprintf(I18N.currentLanguageCode));

			ZennoVik.Utility.UI.ChildLock(() =>
			{
				// Inside this namespace, Container resolves to the links container, not the
				// child-lock one from the using directive.
				this.Root().ShowContainer<Container>();
			}, null, null);
		}
	}
}
