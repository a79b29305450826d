/*
 * Holder for the menu advertisement: Perform adds the airship and the frame, and the frame adds
 * the image that fetches the ad. When that image loads it calls Show, which slides the holder to x
 * -150 over 1 s with an overshooting ease.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class Advertise : global::ZennoVik.Component.Rect, IBase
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

            this.Instantiate<AdvertiseAirship>();
            this.Instantiate<AdvertiseFrame>();
        }

        public void Show()
        {
            MoveToX(-150, 1, global::ZennoVik.Tween.EaseType.easeOutBack);
        }

    }
}
