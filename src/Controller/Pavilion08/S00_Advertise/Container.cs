/*
 * Container for the advert screen. Perform creates the anchored children, waits half a second,
 * slides the container to y 0 and then shows both it and the web view in Main. Hide, reached from
 * the close button or the Escape key, first closes the web view, then slides down and asks Root to
 * remove the container.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public class Container : ZennoVik.Component.Container, IBase {
    public Main main;

    public override void Prepare() {
      // Escape routes to the same Hide as the close button; the handler returns true.
      this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, delegate {
        Hide();
        return true;
      });
      prepareDelegate += delegate {
        return true;
      };
      base.Prepare();
    }

    public override IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());
      // main must be assigned here, because Show and Hide both call through it.
      sequence.Init()
        .Add(delegate {
        main = this.Instantiate<Main>();
        this.Instantiate<Background>();
        this.Instantiate<HeaderBackground>(Anchor.Side.TopCenter);
        this.Instantiate<ZennoVikLogo>(Anchor.Side.TopLeft);
        this.Instantiate<Title>(Anchor.Side.TopCenter);
        this.Instantiate<ButtonClose>(Anchor.Side.TopRight);
      })
        .Wait(0.5f)
        .Add(delegate {
        MoveToY(0, 0.5f);
      })
        .WaitForFinishTween()
        .Add(delegate {
        Show();
        main.Show();
      })
        .Run();
    }

    public void Show() {
      sequence.Init("Show")
        .Add(delegate {
        MoveToY(0, 0.5f, ZennoVik.Tween.EaseType.easeOutSine);
      })
        .Run();
    }
    public void Hide() {
      sequence.Init("Hide")
        .Add(delegate {
        main.Hide();
        // Main is hidden first so the native web view does not stay on screen while the container
        // slides away.
        MoveToY(-1536, 0.5f, ZennoVik.Tween.EaseType.easeInSine);
      })
        .WaitForFinishTween()
        .Add(delegate {
        // Waits for the slide to finish so the container is removed only after it is off screen.
        this.Root().HideContainer<Container>();
      })
        .Run();
    }
  }
}
