/*
 * Sets up the app root for this section. Awake fixes landscape rotation, starts the utility and
 * analytics, turns on gesture detection and hooks a loading cover around every container toggle.
 * Perform then prepares sound and storage, and when the splash finishes it shows the title
 * container and the SDK UI. The fade-out and fade-in methods are a pair: both use the Loading
 * container and its atlas, which the fade-out pins and the fade-in releases. confirmBackToTitle
 * shows an alert that, on confirmation, swaps the given container type T for the title.
 */
using UnityEngine;
using System.Collections;

namespace Controller.Pavilion08 {
  public class Root : ZennoVik.Component.Root {
    private string _capturedImagePath = string.Empty;
    /// <summary>
    /// The setter skips the write when the value is unchanged.
    /// </summary>
    public string capturedImagePath {
      get {
        return _capturedImagePath;
      }
      set {
        if (_capturedImagePath != value) {_capturedImagePath = value;
        }
      }
    }
    /// <summary>
    /// Only the two landscape orientations may autorotate, and AutoRotation is then set, so the
    /// device turns between them but never to portrait.
    /// </summary>
    public override void Awake() {
      UnityEngine.Screen.autorotateToLandscapeLeft = true;
      UnityEngine.Screen.autorotateToLandscapeRight = true;
      UnityEngine.Screen.autorotateToPortrait = false;
      UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
      UnityEngine.Screen.orientation = ScreenOrientation.AutoRotation;

      Pav08Util.Initialize();

      // The launch event is sent from the install callback.
      FlurryManager.Install(delegate {
        FlurryManager.logEvent("Launch:Pavilion:08");
      });

      hasTapRecognizer = true;
      hasDragRecognizer = true;
      hasFingerDownDetector = true;
      hasFingerUpDetector = true;
      hasFingerHoverDetector = true;
      hasFingerMotionDetector = true;
      // Loading cover shown and removed around every container toggle.
      onBeforeToggleContainerDelegate = TransitionFadeOutLunchBox;
      onAfterToggleContainerDelegate = TransitionFadeInLunchBox;
    }

    /// <summary>
    /// Sound is initialized before the title appears, because the title's prepare step plays its
    /// music through Pav08Sound.
    /// </summary>
    override public IEnumerator Perform() {
      yield return StartCoroutine(base.Perform());

      Pav08Sound.InitSound();

      Controller.Pavilion08.Pav08Storage.Instance.InitStorage();

      ZennoVik.Utility.UI.Splash(delegate {
        if (Debug.isDebugBuild && Pav08Storage.IsDebug) {
          this.ShowContainer<Controller.Pavilion08.S01_Title.Container>();
        } else {
          this.ShowContainer<Controller.Pavilion08.S01_Title.Container>();
        }
        ValraDex.AlvitroGlobal.ShowSDKUI(true);
      });
    }

    public float TransitionFadeOutLunchBox() {
      sequence.InitOrLoad("TransitionFadeOut")
        .Add(() => {
        if (null != this.GetContainer<ZennoVik.UI.Alert.Container>()) {
          this.HideContainer<ZennoVik.UI.Alert.Container>();
        }
        // Keeps the loading atlas from being unloaded while the cover is up; the fade-in releases
        // it.
        ZennoVik.ResourceLoader.instance.SetAtlasRemoveProtectionByName(Pav08Util._path + "Loading/Loading", true);
        if (null == this.GetContainer<Loading.Container>()) {
          this.ShowContainer<Loading.Container>();
        }
      })
        .WaitForResult(() => {
        if (null == this.GetContainer<Loading.Container>()) {
          return false;
        }
        return true;
      })
        .Add(() => {
        this.GetContainer<Loading.Container>().Show();
      })
        .Run();
      // The returned 0.75 is a duration; the sequence runs on asynchronously after this returns.
      return 0.75f;
    }

    /// <summary>
    /// The cover comes down over two 0.25 s waits: the hide animation starts after the first, and
    /// the container is removed after the second.
    /// </summary>
    public float TransitionFadeInLunchBox() {
      sequence.InitOrLoad("TransitionFadeIn")
        .Wait(0.25f)
        .Add(() => {
        if (null != this.GetContainer<Loading.Container>()) {
          this.GetContainer<Loading.Container>().Hide();
        }
      })
        .Wait(0.25f)
        .Add(() => {
        this.HideContainer<Loading.Container>();

        ZennoVik.ResourceInformation info = ZennoVik.ResourceInformationList.instance.Find(ZennoVik.ResourceInformation.ResourceType.Atlas, Pav08Util._path + "Loading/Loading");
        // Protection must be lifted before unloading the atlas.
        ZennoVik.ResourceLoader.instance.SetAtlasRemoveProtectionByName(Pav08Util._path + "Loading/Loading", false);
        ZennoVik.ResourceLoader.instance.UnloadAtlas(info);
      })
        .Add(() => {
        Debug.Log(this.GetContainer<S01_Title.Container>() != null);
        // The SDK UI comes back only when the toggle has landed on the title.
        if (this.GetContainer<S01_Title.Container>()) {
          ValraDex.AlvitroGlobal.ShowSDKUI(true);
        }
      })
        .Run();
      return 0.75f;
    }

    /// <summary>
    /// Returns true at once; the user's choice arrives later through the callbacks, and cancel only
    /// closes the alert.
    /// </summary>
    public bool confirmBackToTitle<T>() where T : ZennoVik.Component.Container {
      ZennoVik.Utility.UI.Alert("确认", "想要返回重新开始吗？", "返回", "取消",
                                    delegate {
        // Toggles from T to the title container, then frees the atlas used by the alert.
        this.ToggleContainer<S01_Title.Container, T>();

        ZennoVik.ResourceInformation info = ZennoVik.ResourceInformationList.instance.Find(ZennoVik.ResourceInformation.ResourceType.Atlas, "Alert");
        ZennoVik.ResourceLoader.instance.UnloadAtlasByKey(info.key);
        return true;
      },
                         delegate {
        return true;
      },
                         Color.black,
                         0.75f);
      return true;
    }
  }
}
