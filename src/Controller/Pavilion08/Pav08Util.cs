/*
 * Shared helpers for the Pavilion08 scenes. Factory methods build CA action trees (sequences,
 * parallel spawns and repeats) for finger hints, button pulses, clouds, pointers and twinkles, and
 * other helpers run such actions on a sprite directly. Initialize hands Root a delegate that reads
 * a static ready flag; ReadyForStart raises the flag and BeforeSceneChange lowers it again.
 * Further helpers check that named atlases and textures are loaded, reparent sprites without
 * changing their local transforms, and lay out dish sprites from the stored lunch box grid.
 * EqualityMng is a separate random picker that avoids repeats.
 */
using ZennoVik.UI.Splash;
using UnityEngine;

namespace Controller.Pavilion08 {
  public class Pav08Util {
    public enum TwinkleKindEnum { Both, WhiteOnly, YellowOnly };

    public static string _path = "Pavilion08/";

    /// <summary>
    /// Starts false in Initialize; only ReadyForStart sets it and BeforeSceneChange clears it, so a
    /// scene must call them in that order around its loading.
    /// </summary>
    private static bool _isReadyToFadeIn;

    public static void Initialize() {
      _isReadyToFadeIn = false;

      Root root = GameObject.Find("Root").GetComponent<Root>();
      // Root gets the delegate rather than a value, so it sees the flag as it changes after this
      // call.
      root.waitAfterShowContainerDelegate = IsReadyToFadeIn;
    }

    private static bool IsReadyToFadeIn() {
      // Inverted: the delegate returns true while the scene is not yet ready and false once
      // ReadyForStart has run.
      return !_isReadyToFadeIn;
    }

    /// <summary>
    /// One-way swipe hint: snaps to (x1, y1), glides to (x2, y2) over duration, rests 0.25 s, and
    /// the whole sequence is wrapped in a CARepeat.
    /// </summary>
    public static CABase CreateFingerOneWayMoveAnimation(Pav08Sprite s, float x1, float y1, float x2, float y2, float duration) {
      CASequence seq = new CASequence();
      seq.Add(new CAPlace(x1, y1));
      seq.Add(new CAMoveTo(x2, y2, duration));
      seq.Add(new CADelayTime(0.25f));

      return new CARepeat(seq, 0);
    }

    /// <summary>
    /// Arc-shaped hint in four equal time slices; e.g. x1=0, x2=400, duration=2 starts 200 above
    /// y1, then visits (100, y2), (200, y2-50), (300, y2), (400, y2+200), 0.5 s each.
    /// </summary>
    public static CABase CreateFingerOneWayMoveAnimationForCircle(Pav08Sprite s, float x1, float y1, float x2, float y2, float duration) {
      CASequence seq = new CASequence();
      seq.Add(new CAPlace(x1, y1 + 200));
      seq.Add(new CAMoveTo(x1 + (x2 - x1) * 1 / 4, y2, duration / 4));
      seq.Add(new CAMoveTo(x1 + (x2 - x1) * 2 / 4, y2 - 50.0f, duration / 4));
      seq.Add(new CAMoveTo(x1 + (x2 - x1) * 3 / 4, y2, duration / 4));
      seq.Add(new CAMoveTo(x1 + (x2 - x1) * 4 / 4, y2 + 200, duration / 4));
      seq.Add(new CADelayTime(0.25f));

      return new CARepeat(seq, 0);
    }

    /// <summary>
    /// Has no CAPlace, so the first leg starts from wherever the sprite already is; it then
    /// shuttles to (x2, y2) and back to (x1, y1) with 0.125 s rests.
    /// </summary>
    public static CABase CreateFingerRoundMoveAnimation(Pav08Sprite s, float x1, float y1, float x2, float y2, float duration) {
      CASequence seq = new CASequence();
      seq.Add(new CAMoveTo(x2, y2, duration));
      seq.Add(new CADelayTime(0.125f));
      seq.Add(new CAMoveTo(x1, y1, duration));
      seq.Add(new CADelayTime(0.125f));

      return new CARepeat(seq, 0);
    }

    /// <summary>
    /// Pulse relative to OrigScale: 1.2x in 0.25 s, back to 1x in 0.25 s, then a 0.75 s rest, a
    /// 1.25 s cycle.
    /// </summary>
    public static CABase CreateButtonAnimation(Pav08Sprite s) {
      CASequence seq = new CASequence();
      seq.Add(new CAScale(1.2f, 1.2f, 0.25f, s.OrigScale));
      seq.Add(new CAScale(1.0f, 1.0f, 0.25f, s.OrigScale));
      seq.Add(new CADelayTime(0.75f));

      return new CARepeat(seq, 0);
    }

    public static CABase CreateCloudAnimation(Pav08Sprite cloud) {
      // The x offset shifts the range to between -760 and 760.
      float x = Random.Range(376f, 1896f) - 1136f;
      float y = Random.Range(-200f, 640f);
      float rate = Random.Range(0.75f, 1.25f);

      cloud.SetPos(x, y);
      cloud.SetAlpha(0.5f);

      // Alpha runs 0.5 to 1 to 0.5, lasting 2*rate, the same as the move, so both parts of the
      // spawn end together.
      CASequence seqAlpha = new CASequence();
      seqAlpha.Add(new CAAlpha(1.0f, rate));
      seqAlpha.Add(new CAAlpha(0.5f, rate));

      CASpawn spaMove = new CASpawn();
      spaMove.Add(new CAMoveTo(x, y + 200, rate * 2));
      spaMove.Add(seqAlpha);

      // Not repeated: the cloud drifts up 200, fades out in 0.1 s and destroys itself, so callers
      // must create new clouds for a continuous effect.
      return new CASequence(spaMove, new CAFadeOut(0.1f), new CADestroy());
    }

    public static CABase CreatePointerAnimation(Pav08Sprite s) {
      CASequence seq = new CASequence();
      // Zero-duration steps reset scale and alpha at the start of every cycle, undoing the
      // previous cycle's grow and fade.
      seq.Add(new CAScale(1.0f, 1.0f, 0.0f, s.OrigScale));
      seq.Add(new CAAlpha(1.0f, 0.0f));
      CASpawn spa = new CASpawn();
      spa.Add(new CAFadeOut(0.75f));
      spa.Add(new CAScale(1.2f, 1.2f, 0.75f, s.OrigScale));
      seq.Add(spa);

      seq.Add(new CADelayTime(0.3f));

      return new CARepeat(seq, 0);
    }

    public static CABase CreateTwinkleAnimation(Pav08Sprite star, int order, TwinkleKindEnum kind) {
      float x = Random.Range(-1136f, 1136f);
      float y = Random.Range(-768f, 768f);
      // Coin flip between white and yellow; the kind checks below override it, so only Both keeps
      // the random choice.
      string imgName = (Random.value < 0.5f) ? "effect_kira_w" : "effect_kira_y";
      if (kind == TwinkleKindEnum.WhiteOnly) {
        imgName = "effect_kira_w";
      }

      if (kind == TwinkleKindEnum.YellowOnly) {
        imgName = "effect_kira_y";
      }
      star.Setup(imgName, "Pavilion08/Common/Common", x, y, order);
      // Starts tiny and invisible so the first spawn grows and fades it in from nothing.
      star.SetScaleRate(0.1f, 0.1f);
      star.SetAlpha(0);

      CASequence seq = new CASequence();

      CASpawn sp1 = new CASpawn();
      sp1.Add(new CAScale(1, 1, 0.75f, star.OrigScale));
      sp1.Add(new CAFadeIn(0.75f));

      CASpawn sp2 = new CASpawn();
      sp2.Add(new CAScale(0.1f, 0.1f, 0.75f, star.OrigScale));
      sp2.Add(new CAFadeOut(0.75f));

      seq.Add(sp1);
      seq.Add(sp2);
      seq.Add(new CADestroy());

      // One-shot, ending in CADestroy; the caller runs it on the star that was set up here.
      return seq;
    }

    public static void SetShowButtonEffect(Pav08Sprite s) {
      // Aborting first stops earlier scale actions from fighting the pop-in below.
      s.AbortAllActions();
      s.SetScaleRate(0.1f, 0.1f);
      s.ExecAction(new CAScale(1.0f, 1.0f, 0.5f, ZennoVik.Tween.EaseType.easeOutBack, s.OrigScale));
    }
    public static void ScreenFadeOut() {
      Root root = GameObject.Find("Root").GetComponent<Root>();
      root.TransitionFadeOut();
    }
    public static void ScreenFadeIn() {
      Root root = GameObject.Find("Root").GetComponent<Root>();
      root.TransitionFadeIn();
    }

    /// <summary>
    /// Runs immediately, unlike the Create methods, which only return an action: 1 s up to 1.2x and
    /// 1 s back, wrapped in a CARepeat.
    /// </summary>
    public static void SetIconBlink(Pav08Sprite sprite) {
      CASequence seq = new CASequence();
      seq.Add(new CAScale(1.2f, 1.2f, 1.0f, sprite.OrigScale));
      seq.Add(new CAScale(1.0f, 1.0f, 1.0f, sprite.OrigScale));

      CARepeat rep = new CARepeat(seq, 0);
      sprite.ExecAction(rep);
    }

    public static void BeforeSceneChange() {
      _isReadyToFadeIn = false;
    }
    public static void PrepareForStart() {
    }
    public static void ReadyForStart() {
      _isReadyToFadeIn = true;
    }
    /// <summary>
    /// True only when every name reports ready; an empty list gives 0 == 0 and so returns true.
    /// Atlas names are used as given.
    /// </summary>
    public static bool IsReadyAtlas(System.Collections.Generic.List<string> atlasNameList) {
      int count = 0;
      foreach (string name in atlasNameList) {
        if (ZennoVik.ResourceLoader.instance.IsReadyAtlas(name)) {
          count++;
        }
      }

      if (count == atlasNameList.Count) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Same counting as IsReadyAtlas, but each texture name is prefixed with _path before the
    /// lookup.
    /// </summary>
    public static bool IsReadyTexture(System.Collections.Generic.List<string> textureNameList) {
      int count = 0;
      foreach (string name in textureNameList) {
        if (ZennoVik.ResourceLoader.instance.IsReadyTexture(Pav08Util._path + name)) {
          count++;
        }
      }

      if (count == textureNameList.Count) {
        return true;
      }

      return false;
    }

    public static void SetParent(Pav08Sprite spriteTarget, Pav08Panel panelParent) {
      // Saved before reparenting because Unity's parent setter keeps the world position and
      // rewrites local values; restoring them keeps the sprite's offset, scale and rotation
      // relative to the new panel.
      var pos = spriteTarget.gameObject.transform.localPosition;
      var scale = spriteTarget.gameObject.transform.localScale;
      var rotation = spriteTarget.gameObject.transform.localRotation;

      spriteTarget.gameObject.transform.parent = panelParent.transform;
      spriteTarget.gameObject.transform.localPosition = pos;
      spriteTarget.gameObject.transform.localScale = scale;
      spriteTarget.gameObject.transform.localRotation = rotation;
    }

    /// <summary>
    /// Each grid cell holds "type:subType:dishName"; cells that do not split into exactly three
    /// parts are skipped. If LunchBoxSpace is null, nothing is created.
    /// </summary>
    public static void CreateLunchBoxContent(Controller.Pavilion08.Pav08Panel panel, int depthbase = 0) {
      for (int i = 0; i < Define.ARRANGE_GRID_X; i++) {
        for (int j = 0; j < Define.ARRANGE_GRID_Y; j++) {
          if (Pav08Storage.Instance.LunchBoxSpace == null) {
            return;
          }

          string[] arr = Pav08Storage.Instance.LunchBoxSpace[i, j].Split(':');
          if (arr.Length != 3) {
            continue;
          }

          string type = arr[0];
          string subType = arr[1];
          string dishName = arr[2];

          Vector3 offset = Pav08Storage.GetOffsetByDishTypeStr(type);
          // Depth rises with i and falls with j: i=0, j=0 gives 25, i=1, j=0 gives 26, and i=0,
          // j=1 gives 20.
          int depth = 30 - ((j * 5) + (5 - i));
          // Cell position plus a per-dish-type offset; x is shifted a further 500 to the left.
          float posbx = (Define.GRIDBASE_X + i * Define.GRIDSIZE) + offset.x - 500;
          float posby = (Define.GRIDBASE_Y + j * Define.GRIDSIZE) + offset.y;

          Controller.Pavilion08.Pav08Sprite sprite = panel.Instantiate<Controller.Pavilion08.Pav08Sprite>();
          // The "icn" image name is swapped for its "img" form; subType goes in Setup's second
          // slot, which CreateTwinkleAnimation fills with an atlas path.
          sprite.Setup(dishName.Replace("icn", "img"), subType, posbx, posby, depthbase + depth);
        }
      }
    }
  }

  /// <summary>
  /// Random picker over [min, max] that returns each value once before any value repeats. Values
  /// index _checkedArray directly, so min must not be negative.
  /// </summary>
  public class EqualityMng {
    private int _min;
    private int _max;
    private bool[] _checkedArray;
    private bool _doNotSelectPrev;
    private int _prevResult = -1;

    public EqualityMng(int min, int max, bool doNotSelectPrev) {
      _min = min;
      _max = max;
      _checkedArray = new bool[max + 1];

      _doNotSelectPrev = doNotSelectPrev;
      // With a single value, banning the previous pick would make GetNext loop forever, so the ban
      // is turned off.
      if ((_max - _min + 1) <= 1) {
        _doNotSelectPrev = false;
      }
    }

    public int GetNext() {
      int count = 0;
      foreach (bool b in _checkedArray) {
        if (b == true) {
          count++;
        }
      }

      // Once every value in range has been drawn, all marks are cleared to start a new cycle.
      // _prevResult is kept, so with the ban a cycle cannot open with the value that closed the
      // last one.
      if (count == _max - _min + 1) {
        for (int i = 0; i < _checkedArray.Length; i++) {
          _checkedArray[i] = false;
        }
      }

      int randomResult = 0;
      while (true) {
        // Unity's integer Random.Range excludes its upper bound, hence _max + 1. The loop redraws
        // until it finds an unmarked value that is allowed.
        randomResult = Random.Range(_min, _max + 1);

        if (_doNotSelectPrev == true) {
          if (randomResult == _prevResult) {
            continue;
          }
        }

        if (_checkedArray[randomResult]) {
          continue;
        }

        _checkedArray[randomResult] = true;
        _prevResult = randomResult;
        break;
      }
      return randomResult;
    }

    public void Reset() {
      for (int i = 0; i < _checkedArray.Length; i++) {
        _checkedArray[i] = false;
      }
      _prevResult = -1;
    }
  }

}
