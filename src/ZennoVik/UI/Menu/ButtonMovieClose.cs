/*
 * Close button for the item movie opened by ButtonMoviePlay: a tap undoes that setup. It restores
 * the music volume saved on the container, blanks and hides the web view, and destroys the
 * backdrop and then this button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class ButtonMovieClose : global::ZennoVik.Component.Sprite, IBase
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
            ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_button_back");

            ResourceLoader.instance.audioSourceBGM.volume = IBaseExtensions.Container(this).originalBGMVolume;

            // Cleared before the blank page loads, because ButtonMoviePlay set it to
            // WebMediator.Show, which would otherwise show the web view again when about:blank
            // finishes loading.
            WebMediator.onLoadComplete = null;
            WebMediator.LoadUrl("about:blank");
            WebMediator.Hide();

            // The backdrop reference is checked first because it may already be gone.
            if (null != IBaseExtensions.Container(this).itemMovieBackground)
            {
                UnityEngine.Object.Destroy(IBaseExtensions.Container(this).itemMovieBackground.gameObject);
            }

            UnityEngine.Object.Destroy(this.gameObject);
        }

    }
}
