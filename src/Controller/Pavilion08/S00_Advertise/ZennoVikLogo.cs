/*
 * Logo sprite for the advert header, with no behaviour beyond the base prepare and perform steps.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public class ZennoVikLogo : ZennoVik.Component.Sprite, IBase {
    public override void Prepare() {
      prepareDelegate += delegate {
        return true;
      };
      base.Prepare();
    }

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
    }
  }
}
