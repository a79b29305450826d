/*
 * Back button of the menu: a tap plays the back sound, then hands closing to the container's
 * onCloseMenu callback when one is set. Without a callback, it hides the menu container through
 * the root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class ButtonBack : global::ZennoVik.Component.Sprite, IBase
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

        public void DidFingerDown(FingerDownEvent e)
        {
            ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_button_back");

            // When a callback is set it replaces the default hide completely; the container is
            // looked up again for each access.
            if (IBaseExtensions.Container(this).onCloseMenu != null)
            {
                IBaseExtensions.Container(this).onCloseMenu();
            }
            else
            {
                IBaseExtensions.Root(this).HideContainer<Container>();
            }
        }

    }
}
