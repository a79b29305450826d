using System.Collections;
using jp.galnebex.tagon;
using I18N = I18N.I18NBase;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.System;
using ZennoVik.UI.ChildLock;
using ZennoVik.Utility;
using UnityEngine;
using ChooseType = ZennoVik.Utility.Math.Roulette.ChooseType;

namespace ZennoVik.UI.CommonLinks
{
	/// <summary>
	/// Opens the more-apps container, only after the parental lock is passed.
	/// </summary>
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
			// Logged before the lock, so it counts taps, not confirmed opens.
			FlurryManager.logEvent("{0}_Action:Tap:Top:MoreApps".Sprintf(I18N.currentLanguageCode));

			ZennoVik.Utility.UI.ChildLock(() =>
			{
				this.Root().ShowContainer<Container>();
			}, null, null);
		}
	}
}
