/*
 * Loading character whose looping "loading_" sprite animation is added after the base Perform. A
 * tap plays a sound effect, pauses the loop and shows a three-frame reaction before restarting the
 * loop.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using ZennoVik.Behaviour;
using ZennoVik.Utility;
using SpriteAnimation = ZennoVik.Behaviour.SpriteAnimation;

namespace Controller.Pavilion08.S00_Download {
  public class Character : ZennoVik.Component.Sprite, IBase {
    /// <summary>
    /// Set for the length of a tap reaction so that further taps are ignored until the loop
    /// restarts.
    /// </summary>
    private bool nowAction = false;
    private SpriteAnimation spriteAnimation;

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
      spriteAnimation = SpriteAnimation.AddComponentTo(this, "loading_");
    }

    public void DidTap(TapGesture tap) {
      if (!nowAction) {
        nowAction = true;

        ZennoVik.ResourceLoader.instance.PlaySE(Pav08Util._path + "SE_92_again");
        spriteAnimation.StopAnimation();

        // Time.time makes each sequence name distinct per tap; the frames alternate at 0.3 s.
        sequence.InitOrLoad("Action" + Time.time)
          .Add(() => {imageName = "action_1";})
          .Wait(0.3f)
          .Add(() => {imageName = "action_2";})
          .Wait(0.3f)
          .Add(() => {imageName = "action_1";})
          .Wait(0.3f)
          .Add(() => {
          spriteAnimation.StartAnimation();
          // Cleared last, after the loop restarts, so a tap during the reaction cannot start a
          // second one.
          nowAction = false;
        })
          .Run();
      }
    }
  }
}
