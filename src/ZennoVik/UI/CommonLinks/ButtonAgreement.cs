/*
 * Button that opens the agreement webpage behind the child lock. It logs a language-prefixed event
 * before the lock and another once the lock is passed.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.UI.ChildLock;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class ButtonAgreement : ZennoVik.Component.Sprite, IBase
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
		}

		// MARK - Touch Handler

		public void DidFingerDown(FingerDownEvent ev)
		{
			// Event names are prefixed with the current language code.
			FlurryManager.logEvent("{0}_Action:Tap:Top:Agreement:Before".Sprintf(I18N.currentLanguageCode));

			ZennoVik.Utility.UI.ChildLock(() =>
			{
				FlurryManager.logEvent("{0}_Action:Tap:Top:Agreement:After".Sprintf(I18N.currentLanguageCode));

				// The address is built from the protocol constant, "://", the domain constant and
				// a fixed path.
				ZennoVik.Utility.Application.OpenURL("{0}://{1}{2}".Sprintf(ConstantBase.WEBPAGE_PROTOCOL, ConstantBase.WEBPAGE_BASE_DOMAIN, "/ja/app/code0017/agreement/Android"));
			}, null, null);
		}
	}
}
