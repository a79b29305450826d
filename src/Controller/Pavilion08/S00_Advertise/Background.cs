/*
 * A background texture that sets its size to Root's screen dimension inside the prepare delegate,
 * before the base preparation runs.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public class Background : ZennoVik.Component.Texture, IBase {
    public override void Prepare() {
      prepareDelegate += delegate {
        textureSize = this.Root().GetScreenDimension();
        return true;
      };
      base.Prepare();
    }

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
    }
  }
}
