/*
 * Plain sprite with no behaviour of its own: Prepare adds a delegate that only returns true, and
 * Perform just waits for the base coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.CommonLinks
{
    public class Header : global::ZennoVik.Component.Sprite, IBase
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

    }
}
