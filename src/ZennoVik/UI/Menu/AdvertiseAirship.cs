/*
 * Sprite beside the advertisement that, once the base coroutine finishes, gets a SpriteAnimation
 * cycling the two named airship frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class AdvertiseAirship : global::ZennoVik.Component.Sprite, IBase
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

            global::ZennoVik.Behaviour.SpriteAnimation.AddComponentTo(this, new string[]{"airship_01", "airship_02"});
        }

    }
}
