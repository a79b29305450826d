/*
 * Sprite framing the advertisement; after the base coroutine it creates the AdvertiseImage child,
 * which requests the ad and later shows or removes the whole Advertise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class AdvertiseFrame : global::ZennoVik.Component.Sprite, IBase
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

            this.Instantiate<AdvertiseImage>();
        }

    }
}
