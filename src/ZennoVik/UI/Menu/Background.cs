/*
 * Full-screen menu backdrop whose collider can be moved in depth. BringToFront shifts the box
 * collider's centre to z -500 and BringToBack returns it to the origin, so callers switch between
 * the two positions by calling one or the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class Background : global::ZennoVik.Component.Sprite, IBase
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

        }

        public void BringToFront()
        {
            boxColliderCenter = new Vector3(0f, 0f, -500f);
        }

        public void BringToBack()
        {
            boxColliderCenter = new Vector3(0f, 0f, 0f);
        }
    }
}
