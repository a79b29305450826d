/*
 * Runs the lunchbox selection screen: after the startup atlases and background texture load, it
 * shows six lunchbox icons, a default lunchbox and a looping finger hint. Pressing an icon records
 * a pending choice and spawns a half-transparent ghost copy that follows the pointer. Releasing
 * over the lunchbox applies the choice to Pav08Storage, swaps the lunchbox image and shows a next
 * button that switches to the arrange scene. Releasing anywhere else clears the pending choice.
 * The ghost is removed by finger-up handlers on every interactive sprite, with Update as a
 * backstop when the mouse button is released.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Controller.Pavilion08.S07_Lunchbox
{
  public class Container : ZennoVik.Component.Container, IBase
  {
    /// <summary>
    /// Each member's int value, from Background 0 up to Finger 5, is passed as the last argument of
    /// the Setup calls below.
    /// </summary>
    private enum OrderEnum
    {
      Background,
      Lunchbox,
      LunchboxIcon,
      Mama,
      Ghost,
      Finger,
    };

    private Pav08Texture _background;
    private Pav08Sprite _backgroundCollider;
    private Pav08Sprite _mama;
    private Pav08Sprite _lunchbox;
    private Pav08Sprite _finger;
    private string _selectedAtlas;
    private string _selectedImgName;
    private bool _selected = false;
    /// <summary>
    /// Set once a lunchbox is applied and never cleared, so from then on Update keeps the finger
    /// hint hidden.
    /// </summary>
    private bool _DeleteFinger = false;
    /// <summary>
    /// Enum value of the icon that was pressed but not yet applied; -1 means nothing is pending.
    /// </summary>
    private int _preSelectedLunchBox = -1;

    private List<string> _startUpAtlas = new List<string>() {
      "Pavilion08/Common/Common",
      "Pavilion08/Common/CommonMamaNavi",
      "Pavilion08/Arrange/ArrangeLunchbox1",
      "Pavilion08/Arrange/ArrangeLunchbox2",
      "Pavilion08/Arrange/ArrangeLunchbox3",
      "Pavilion08/Mix/MixCommon",
    };

    private List<string> _startUpTexture = new List<string>(){
      "Background/bg_pro_slct",
    };

    public override void Prepare()
    {
      this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);

      this.prepareDelegate += () => { return true; };

      base.Prepare();
    }

    public override IEnumerator Perform()
    {
      yield return StartCoroutine(base.Perform());
      Pav08Util.PrepareForStart();

      // Yields one frame per check until every listed atlas and then the texture report ready, so
      // no sprite is built from unloaded assets.
      while (!Pav08Util.IsReadyAtlas(_startUpAtlas)) { yield return 0; }
      while (!Pav08Util.IsReadyTexture(_startUpTexture)) { yield return 0; }

      _background = Instantiate<Pav08Texture>();
      _background.Setup("Background/bg_pro_slct", 0, 0, (int)OrderEnum.Background);

      _backgroundCollider = Instantiate<Pav08Sprite>();
      // A transparent full-screen catcher, with its 3000 by 3000 collision set once loaded, so
      // releases and moves outside the other sprites still clear the pending choice, drop the
      // ghost and move it.
      _backgroundCollider.Setup("transparent", "Pavilion08/Common/Common", 0, 0, (int)OrderEnum.Background);
      _backgroundCollider.SetOnEndOfLoadImageDelegate(() => {
        _backgroundCollider.SetCollision(3000, 3000);
        _backgroundCollider.DidFingerUpCallback += this.DidFingerUpLunchBox;
        _backgroundCollider.DidFingerUpCallback += this.DidFingerUpDeleteGhost;
        _backgroundCollider.DidFingerMoveCallback += this.DidFingerMoveGhost;
      });

      SetupIcons();
      SetupDefaultLunchbox();

      StartCoroutine("FingerGuide");
      Pav08Util.ReadyForStart();
      Pav08Sound.PlayVoice("VO_71_choicelunchbox");

      performed = true;
      // The two-second wait runs after performed is already true, so it only delays the end of
      // this coroutine.
      yield return new WaitForSeconds(2.0f);
    }

    private void SetupIcons()
    {
      // Six icons sit in one row at y 464, placed symmetrically at x ±157, ±472 and ±786.
      this.CreateIcon("icn_lb_box01", "Pavilion08/Arrange/ArrangeLunchbox1", -786,  464, Pav08Storage.LunchBoxTypeEnum.Box1);
      this.CreateIcon("icn_lb_box02", "Pavilion08/Arrange/ArrangeLunchbox1", -472,  464, Pav08Storage.LunchBoxTypeEnum.Box2);
      this.CreateIcon("icn_lb_box03", "Pavilion08/Arrange/ArrangeLunchbox2", -157,  464, Pav08Storage.LunchBoxTypeEnum.Box3);
      this.CreateIcon("icn_lb_box04", "Pavilion08/Arrange/ArrangeLunchbox2",  157,  464, Pav08Storage.LunchBoxTypeEnum.Box4);
      this.CreateIcon("icn_lb_box05", "Pavilion08/Arrange/ArrangeLunchbox3",  472,  464, Pav08Storage.LunchBoxTypeEnum.Box5);
      this.CreateIcon("icn_lb_box06", "Pavilion08/Arrange/ArrangeLunchbox3",  786,  464, Pav08Storage.LunchBoxTypeEnum.Box6);
    }

    private void CreateIcon(string imgname, string atlas, float x, float y, Pav08Storage.LunchBoxTypeEnum e)
    {
      var spr = this.Instantiate<Pav08Sprite>();
      spr.Setup(imgname, atlas, x, y, (int)OrderEnum.LunchboxIcon);
      // Handlers are attached only after the image has loaded, together with the 200 by 200
      // collision.
      spr.SetOnEndOfLoadImageDelegate(() => {
        spr.SetCollision(200, 200);
        spr.DidFingerDownCallback += (ev,self) => {
          this.PreSelectLunchBox(atlas, imgname, (int)e);
          _currentImgName = imgname;
          _currentAtlasName = atlas;
          // The ghost is built from _currentImgName and _currentAtlasName, so these must be set
          // before CreateGhost runs.
          CreateGhost();
        };

        spr.DidFingerUpCallback += this.DidFingerUpDeleteGhost;
        spr.DidFingerMoveCallback += this.DidFingerMoveGhost;
      });
    }

    public void PreSelectLunchBox(string atlasName, string imgName, int id) {
      // The first press wins: later presses cannot overwrite the pending id until CancelDragAction
      // resets it to -1.
      if (_preSelectedLunchBox != -1) { return; }
      _preSelectedLunchBox = id;
      atlasname = atlasName;
      imagename = imgName;
    }

    /// <summary>
    /// Repeats forever: the finger slides from (0, 350) to (0, -200) in one second, is parked
    /// off-screen at x 10000 for half a second, then restarts from the top with a fresh move.
    /// </summary>
    public IEnumerator FingerGuide()
    {
      Vector2 fingerPosFrom = new Vector2(0, 350);
      Vector2 fingerPosTo = new Vector2(0, -200);
      float duration = 1f;

      _finger = this.Instantiate<Pav08Sprite>();
      _finger.Setup("icn_ck_finger", "Pavilion08/Mix/MixCommon", fingerPosFrom.x, fingerPosFrom.y, (int)OrderEnum.Finger);

      var motion = new CAMoveTo(fingerPosTo.x, fingerPosTo.y, duration);
      _finger.SetOnEndOfLoadImageDelegate(() => {
        _finger.ExecAction(motion);
      });

      while (true)
      {
        if (motion.IsFinished)
        {
          // A new CAMoveTo is created for each loop, and its IsFinished flag is what the next
          // check tests.
          motion = new CAMoveTo(fingerPosTo.x, fingerPosTo.y, duration);
          _finger.SetPos(10000, 0);
          yield return new WaitForSeconds(0.5f);
          _finger.SetPos(fingerPosFrom.x, fingerPosFrom.y);
          _finger.ExecAction(motion);
        }
        yield return 0;
      }
    }

    private bool isFailSafeActive = false;
    private Pav08Sprite _ghost;
    private string _currentAtlasName;
    private string _currentImgName;
    private string atlasname;
    private string imagename;

    /// <summary>
    /// The finger hint is made invisible while the mouse button is held or once a lunchbox has been
    /// applied, and visible otherwise.
    /// </summary>
    void Update() { 
      if (Input.GetMouseButton(0) || _DeleteFinger) {
        if (_finger) { _finger.SetAlpha(0); }
      } else {
        if (_finger) { _finger.SetAlpha(1); }
      }
      
      // The flag is armed while the button is held with a ghost present. The first frame the
      // button is up with a ghost still there, the ghost is deleted even if no sprite received the
      // finger-up.
      if (Input.GetMouseButton(0) && _ghost && !isFailSafeActive)
      {
        isFailSafeActive = true;
      }
      if (!Input.GetMouseButton(0) && _ghost && isFailSafeActive)
      {
        isFailSafeActive = false;
        this.DeleteGhost(); //failsafe method
      }
      
    }

    public void DidFingerUpLunchBox(FingerUpEvent ev, Pav08Sprite self)
    {
      CancelDragAction();
    }

    public void CancelDragAction() {
      _preSelectedLunchBox = -1;
    }

    private void SetupDefaultLunchbox()
    {
      // Box1 is written to storage up front, so the next scene has a lunchbox type even if the
      // player never changes it.
      Pav08Storage.Instance.LunchBox = Pav08Storage.LunchBoxTypeEnum.Box1;
      _lunchbox = this.Instantiate<Pav08Sprite>();
      _lunchbox.Setup("img_lb_box01", "Pavilion08/Arrange/ArrangeLunchbox1", 0, -176, (int)OrderEnum.Lunchbox);
      _lunchbox.SetOnEndOfLoadImageDelegate(() =>
      {
        _lunchbox.SetCollision(1500, 1000);
        // Handlers run in registration order, so the choice is applied before
        // DidFingerUpDeleteGhost clears the ghost and the current names.
        _lunchbox.DidFingerUpCallback += this.DidFingerUpChangeableLunchBox;
        _lunchbox.DidFingerUpCallback += this.DidFingerUpDeleteGhost;
        _lunchbox.DidFingerMoveCallback += this.DidFingerMoveGhost;
      });
    }

    public void DidFingerUpChangeableLunchBox(FingerUpEvent ev, Pav08Sprite self)
    {
      // A release on the lunchbox without a pending icon press does nothing.
      if (_preSelectedLunchBox == -1) { return; }
      _DeleteFinger = true;
      Pav08Sound.PlaySE("SE_72_lunchbox");
      Pav08Sound.PlayVoice("VO_72_lunchboxfix");

      // The pending int is cast back to the enum, since CreateIcon passed (int)e.
      Pav08Storage.Instance.LunchBox = (Pav08Storage.LunchBoxTypeEnum)_preSelectedLunchBox;

      _lunchbox.atlasName = this.atlasname;
      // The icon name maps to the full image, for example "icn_lb_box03" becomes "img_lb_box03",
      // from the atlas recorded at pre-selection.
      _lunchbox.imageName = imagename.Replace("icn", "img");
      this.CreateMamaButton();
      CancelDragAction();
    }

    private void CreateMamaButton()
    {
      // _selected keeps the next button to a single instance however many times the lunchbox is
      // changed.
      if (_selected) { return; }
      _selected = true;

      _mama = this.Instantiate<Pav08Sprite>();
      // Starts below the screen at y -1000 and slides up to y -340 over 0.2 seconds once loaded.
      _mama.Setup("img_nav_next", "Pavilion08/Common/CommonMamaNavi", 650, -1000, (int)OrderEnum.Mama);
      _mama.SetOnEndOfLoadImageDelegate(() =>
      {
        _mama.SetCollision(400, 400);
        _mama.ExecAction(new CAMoveTo(650, -340, 0.2f));
        _mama.DidFingerDownCallback += (ev, self) =>
        {
          // The collision is shrunk to zero on the first press so a second tap cannot trigger
          // another scene toggle.
          _mama.SetCollision(0, 0);
          Pav08Sound.PlaySE("SE_00_nexttogo2");
          Pav08Util.BeforeSceneChange();
          this.Root().ToggleContainer<Controller.Pavilion08.S09_Arrange.Container, Container>();
        };
        _mama.DidFingerUpCallback += this.DidFingerUpDeleteGhost;
        _mama.DidFingerMoveCallback += this.DidFingerMoveGhost;
      });
    }

    public void CreateGhost()
    {
      // A ghost is only made when both names are set and no ghost exists. It starts off-screen at
      // x -10000 until the first move places it.
      if (!string.IsNullOrEmpty(_currentImgName) &&
         !string.IsNullOrEmpty(_currentAtlasName) &&
         null == _ghost)
      {
        _ghost = this.Instantiate<Pav08Sprite>();
        _ghost.Setup(_currentImgName, _currentAtlasName, -10000, 0, (int)OrderEnum.Ghost);
        _ghost.alpha = 0.5f;
      }
    }

    public void DeleteGhost()
    {
      if (null != _ghost)
      {
        _ghost.Delete();
        // Clearing the names means a new ghost needs another icon press to set them again.
        _currentAtlasName = null;
        _currentImgName = null;
      }
    }

    public void DidFingerDownCreateGhost()
    {
      this.CreateGhost();
    }

    public void DidFingerUpDeleteGhost(FingerUpEvent ev, Pav08Sprite self)
    {
      this.DeleteGhost();
    }

    public void DidFingerMoveGhost(FingerMotionEvent ev, Pav08Sprite self)
    {
      if (_ghost)
      {
        // Converts the pointer's screen position to world space with the camera at "Root/Camera",
        // then into this container's local space, so the ghost follows the finger.
        _ghost.position = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position));            
      }
    }
  }
}
