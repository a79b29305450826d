/*
 * Builds a loading screen. Once its base Perform coroutine completes, Container instantiates a
 * background, an animated icon and a label with a Pump behaviour, then marks itself performed.
 * Show fades the container in over 0.5 s. Hide fades it out over the same time and destroys its
 * object when the fade ends. The icon answers a tap with a short frame sequence.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using ZennoVik.Behaviour;
using SpriteAnimation = ZennoVik.Behaviour.SpriteAnimation;

namespace Controller.Pavilion08.Loading{
  // バックグラウンド
  public class Background : ZennoVik.Component.Sprite, IBase {
    public override void Prepare() {
      prepareDelegate += () => true;
      base.Prepare();
    }

    public override System.Collections.IEnumerator Perform() {
        yield return StartCoroutine(base.Perform());
    }
  }

  // コンテナ
  public class Container : ZennoVik.Component.Container, IBase {
    public override void Prepare() {
      prepareDelegate += () => true;
      base.Prepare();
    }

    public override System.Collections.IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
      Instantiate<Background>();
      Instantiate<LoadingIcon>();
      Instantiate<LoadingLabel>();
      performed = true;
    }

    public void Show(){
      FadeIn(0.5f);
    }

    public void Hide(){
      FadeOut(0.5f);
      Destroy(gameObject, 0.5f);
    }
  }

  /// <summary>
  /// Inside Controller.Pavilion08.Loading, C# looks for extension methods in the innermost
  /// namespace first. Calls to this.Root() in these classes therefore bind to this copy rather than
  /// the one in Controller.Pavilion08.
  /// </summary>
  public static class IBaseExtensions {
    public static Root Root(this IBase self) {
      return GameObject.Find("Root").GetComponent<Root>();
    }

    public static Container Container(this IBase self) {
      // The container must sit under Root/Camera with the name ContainerLoading. GameObject.Find
      // returns null when no active object matches, and the GetComponent call then throws.
      return GameObject.Find("Root/Camera/ContainerLoading").GetComponent<Container>();
    }
  }

  // 調理台ローディングアイコン
  public class LoadingIcon : ZennoVik.Component.Sprite, IBase {
    /// <summary>
    /// nowAction stays true from a tap until the last sequence step, so taps during the frame
    /// sequence are ignored.
    /// </summary>
    bool nowAction;
    SpriteAnimation spriteAnimation;

    public override void Prepare() {
      prepareDelegate += () => true;
      base.Prepare();
    }

    public override System.Collections.IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
      spriteAnimation = SpriteAnimation.AddComponentTo(this, "loading_");
    }

    public void DidTap(TapGesture tap) {
      if(!nowAction){
        nowAction = true;
        
        // タップので音を再生しておく
        ResourceLoader.instance.PlaySE ("Pavilion08/SE_92_again");
        
        spriteAnimation.StopAnimation();
        // Frames action_1, action_2 and action_1 each hold for 0.3 s, so the looping animation
        // restarts about 0.9 s after the tap. The sequence name includes Time.time, which differs
        // between taps.
        sequence.InitOrLoad("Action" + Time.time)
          .Add(() => { imageName = "action_1"; })
          .Wait(0.3f)
          .Add(() => { imageName = "action_2"; })
          .Wait(0.3f)
          .Add(() => { imageName = "action_1"; })
          .Wait(0.3f)
          .Add(() => { spriteAnimation.StartAnimation(); nowAction = false; })
          .Run();
      }
    }
  }


  // ローディングラベル
  public class LoadingLabel : ZennoVik.Component.Sprite, IBase {
    public override void Prepare() {
      prepareDelegate += () => true;
      base.Prepare();
    }

    public override System.Collections.IEnumerator Perform() {
        yield return StartCoroutine(base.Perform());
        ZennoVik.Behaviour.Pump.AddComponentTo(this);
    }
  }
}
