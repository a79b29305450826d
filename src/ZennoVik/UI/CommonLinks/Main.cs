/*
 * Wraps the native web view for this screen: Show installs it, loads a page whose address starts
 * with the protocol and base-domain constants, and displays it, while Hide reverses that.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.CommonLinks
{
    public class Main : global::ZennoVik.Component.Base, IBase
    {

        override public void Prepare()
        {
            prepareDelegate += delegate()
            {
                return true;
            };

            base.Prepare();
        }

        override public IEnumerator Perform()
        {
            yield return StartCoroutine(base.Perform());
        }

        public void Show()
        {
            WebMediator.Install();
            // A top margin of 140 keeps the web view off the top strip, where Container anchors
            // the header and close button.
            WebMediator.SetMargin(0, 140, 0, 0);
            WebMediator.LoadUrl(StringExtension.Sprintf("{0}://{1}{2}", ConstantBase.WEBPAGE_PROTOCOL, ConstantBase.WEBPAGE_BASE_DOMAIN, string.Empty.Replace("{locale}", I18N.currentLocale.ToString())));
            WebMediator.Show();
        }

        public void Hide()
        {
            WebMediator.Hide();
            // Loading about:blank after hiding clears the page left in the web view.
            WebMediator.LoadUrl("about:blank");
        }

    }
}
