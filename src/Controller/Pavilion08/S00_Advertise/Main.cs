/*
 * Drives a native web view for the advert page. Show installs it with a 156-unit top margin, loads
 * the page built from the protocol, domain and path constants, and logs a language-prefixed
 * analytics event. Hide hides it and loads a blank page.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public class Main : Base, IBase {
    public override void Prepare() {
      prepareDelegate += delegate {
        return true;
      };
      base.Prepare();
    }

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
    }

    public void Show() {
      WebMediator.Install();
      WebMediator.SetMargin(0, 156, 0, 0);
      WebMediator.LoadUrl(ZennoVik.StringExtension.Sprintf("{0}://{1}{2}", ZennoVik.ConstantBase.WEBVIEW_PROTOCOL, ZennoVik.ConstantBase.WEBVIEW_BASE_DOMAIN, "/ja/common/moreApps/pretendLunchBox"));
      WebMediator.Show();
      FlurryManager.logEvent(ZennoVik.I18N.currentLanguageCode + "_View:Show:Pavilion08:Recommend");
    }
    public void Hide() {
      WebMediator.Hide();
      // Loading about:blank after hiding replaces the advert page in the web view.
      WebMediator.LoadUrl("about:blank");
    }
  }
}
