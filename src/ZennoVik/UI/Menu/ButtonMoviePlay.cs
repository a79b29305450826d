/*
 * Play button on a menu item that opens the item's introduction movie in the web view. A tap is
 * ignored unless the item sits in the centre position. Otherwise it plays a sound and logs a
 * Before event, then inside Utility.UI.ChildLock it logs an After event and sets up the player.
 * The saved volume and backdrop it stores on the container are what ButtonMovieClose reads to undo
 * the setup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class ButtonMoviePlay : global::ZennoVik.Component.Sprite, IBase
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

        public void DidFingerDown(FingerDownEvent ev)
        {
            if (IBaseExtensions.item(this).relativePosition != Item.RelativePosition.Center)
            {
                return;
            }

            ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_item");

            // The item's applicationId is padded to four digits, so 42 logs as
            // Action:Tap:Menu:Movie:0042:Before.
            FlurryManager.logEvent(StringExtension.Sprintf("Action:Tap:Menu:Movie:{0:D4}:Before", IBaseExtensions.item(this).data.applicationId));

            Utility.UI.ChildLock(delegate()
            {
                FlurryManager.logEvent(StringExtension.Sprintf("Action:Tap:Menu:Movie:{0:D4}:After", IBaseExtensions.item(this).data.applicationId));

                // The movie plays in the web view, below a top margin that leaves its close button
                // free, over a backdrop and with the music turned down until that button is tapped.
                var container = IBaseExtensions.Container(this);
                container.originalBGMVolume = ResourceLoader.instance.audioSourceBGM.volume;
                ResourceLoader.instance.audioSourceBGM.volume = 0f;
                container.itemMovieBackground = container.Instantiate<ItemMovieBackground>();
                container.Instantiate<ButtonMovieClose>(global::ZennoVik.Component.Anchor.Side.TopLeft);
                WebMediator.Install();
                WebMediator.SetMargin(0, 320, 0, 0);
                // Show is tied to load completion, so the web view appears only after the movie
                // page has loaded.
                WebMediator.onLoadComplete = WebMediator.Show;

                // Protocol, domain and path come from I18N with built-in fallbacks; debug builds
                // fall back to a different protocol and domain, and the path template gets
                // applicationId in place of {0}.
                WebMediator.LoadUrl(StringExtension.Sprintf("{0}://{1}{2}", I18N.GetString("webview_protocol", Debug.isDebugBuild ? "http" : "https"), I18N.GetString("webview_base_domain", Debug.isDebugBuild ? "webview.stage.service.example" : "webview.service.example"), StringExtension.Sprintf(I18N.GetString("webview_uri_introduction_movie", "/ja_JP/common/app/introduction?application_id={0}"), IBaseExtensions.item(this).data.applicationId)));
            });
        }

    }
}
