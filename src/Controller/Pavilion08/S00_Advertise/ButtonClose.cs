/*
 * Close button for the advert screen; after the base Perform its hit box is enlarged by half, and
 * a single tap hides the container.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public class ButtonClose : ZennoVik.Component.Sprite, IBase {
    public override void Prepare() {
      prepareDelegate += delegate {
        return true;
      };
      base.Prepare();
    }

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
      // Applied after base.Perform so the enlarged hit box is not overwritten by the base setup.
      boxColliderSize *= 1.5f;
    }

    public void DidSingleTap() {
      this.Container().Hide();
    }
  }
}
