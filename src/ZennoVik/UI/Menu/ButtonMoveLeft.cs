/*
 * Arrow button that, on a tap, plays the move sound and asks the menu container to move left.
 * ButtonMoveRight is its mirror, and the container's Move handles the step itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
    public class ButtonMoveLeft : global::ZennoVik.Component.Sprite, IBase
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
            ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_button_move");
            IBaseExtensions.Container(this).Move(Container.MoveDirection.Left);
        }

    }
}
