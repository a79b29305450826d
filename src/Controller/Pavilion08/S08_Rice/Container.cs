/*
 * Runs the rice-ball step: Prepare looks up the front and back textures for the lunchbox stored
 * earlier and adds them to the startup list. Perform then waits for all assets and layers
 * background, lunchbox back, two rice slots and lunchbox front. Pressing one of six rice icons
 * records the selection and spawns a half-transparent ghost. Releasing over a slot stores that
 * rice ball in Pav08Storage and redraws the slot. Once both slots have been filled, a next button
 * appears that switches to the arrange scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Controller.Pavilion08.S08_Rice
{
  public class Container : ZennoVik.Component.Container, IBase
  {
    /// <summary>
    /// Each member's int value is passed as the last argument of Setup. The two rice slots sit
    /// between LunchboxBack and LunchboxFront in this order.
    /// </summary>
    private enum OrderEnum
    {
      Background,
      LunchboxBack,
      Riceball1,
      Riceball2,
      LunchboxFront,
      IconBase,
      RiceIcon,
      Rice,
      Mama,
      Ghost,
    };

    private Pav08Texture _background;
    private Pav08Texture _lbFront;
    private Pav08Texture _lbBack;
    private Pav08Sprite _mama;
    private Pav08Sprite _iconBase;
    private Pav08Sprite _lunchbox;
    private Pav08Sprite _ghost;
    private Pav08Sprite _rice1;
    private Pav08Sprite _rice2;
    private string _selectedAtlas;
    private string _selectedImgName;

    /// <summary>
    /// Rice choice from the last icon press, written to whichever slot receives the next valid
    /// release.
    /// </summary>
    private Pav08Storage.RiceBallEnum _selectedRiceballEnum;
    private bool _selectedRiceball1 = false;
    private bool _selectedRiceball2 = false;

    private Pav08Storage.LunchBoxTypeEnum _lbtype;
    private string _lbFrontTexture;
    private string _lbBackTexture;

    private List<string> _startUpAtlas = new List<string>() {
      "Pavilion08/Common/Common",
      "Pavilion08/Common/CommonMamaNavi",
      "Pavilion08/Arrange/ArrangeGrid",
      "Pavilion08/Arrange/ArrangeRice",
    };

    private List<string> _startUpTexture = new List<string>(){
      "Background/bg_pro_slct",
    };

    public override void Prepare()
    {
      this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);

      this.prepareDelegate += () => { return true; };

      // A collider covering 2272 by 1536 around the container's centre is added to this object.
      BoxCollider c = this.gameObject.AddComponent<BoxCollider>();
      c.center = new Vector3(0, 0, 0);
      c.size = new Vector3(2272, 1536, 1);

      _lbFrontTexture = Pav08Storage.GetLunchboxFrontTexture();
      _lbBackTexture = Pav08Storage.GetLunchboxBackTexture();

      // These must be appended before base.Prepare and Perform, since Perform waits on this list
      // before creating the lunchbox textures.
      _startUpTexture.Add(_lbFrontTexture);
      _startUpTexture.Add(_lbBackTexture);

      base.Prepare();
    }

    public override IEnumerator Perform()
    {
      yield return StartCoroutine(base.Perform());
      Pav08Util.PrepareForStart();

      while (!Pav08Util.IsReadyAtlas(_startUpAtlas)) { yield return 0; }
      while (!Pav08Util.IsReadyTexture(_startUpTexture)) { yield return 0; }

      _background = Instantiate<Pav08Texture>();
      _background.Setup("Background/bg_pro_slct", 0, 0, (int)OrderEnum.Background);
      _lbFront = Instantiate<Pav08Texture>();
      _lbFront.Setup(_lbFrontTexture, 0, 0, (int)OrderEnum.LunchboxFront);

      _lbBack = Instantiate<Pav08Texture>();
      _lbBack.Setup(_lbBackTexture, 0, 0, (int)OrderEnum.LunchboxBack);

      _rice1 = Instantiate<Pav08Sprite>();
      _rice1.Setup("rice1", "Pavilion08/Arrange/ArrangeRice", 520, 200, (int)OrderEnum.Riceball1);
      _rice1.SetOnEndOfLoadImageDelegate(() =>
      {
        _rice1.SetCollision(400, 400);
        _rice1.DidFingerMoveCallback += (FingerMotionEvent ev, Pav08Sprite self) =>
        {
          this.MoveGhost(ev.Position);
        };
        _rice1.DidFingerUpCallback += (ev, self) =>
        {
          // A release with no live selection, for example after the ghost was already deleted,
          // leaves the slot unchanged.
          if (string.IsNullOrEmpty(_selectedImgName)) { return; }
          // This uses the selected names before DeleteGhost clears them. Reversing the two calls
          // would leave _selectedImgName null here.
          _rice1.Setup(_selectedImgName.Replace("icn", "img"), _selectedAtlas, 520, 200, (int)OrderEnum.Riceball1);
          this.DeleteGhost();
          Pav08Storage.Instance.Riceball1 = _selectedRiceballEnum;
          Pav08Sound.PlaySE("SE_00_sidein");
          // Each slot flag stays true once set, so refilling a slot replaces its rice ball without
          // undoing readiness for the next button.
          _selectedRiceball1 = true;
          this.CreateMamaButton();
        };
      });

      _rice2 = Instantiate<Pav08Sprite>();
      _rice2.Setup("rice2", "Pavilion08/Arrange/ArrangeRice", 520, -200, (int)OrderEnum.Riceball2);
      _rice2.SetOnEndOfLoadImageDelegate(() =>
      {
        _rice2.SetCollision(400, 400);
        _rice2.DidFingerMoveCallback += (FingerMotionEvent ev, Pav08Sprite self) =>
        {
          this.MoveGhost(ev.Position);
        };
        _rice2.DidFingerUpCallback += (ev, self) =>
        {
          if (string.IsNullOrEmpty(_selectedImgName)) { return; }
          // Same flow as slot 1, but for the lower slot at (520, -200), writing to Riceball2.
          _rice2.Setup(_selectedImgName.Replace("icn", "img"), _selectedAtlas, 520, -200, (int)OrderEnum.Riceball2);
          this.DeleteGhost();
          Pav08Storage.Instance.Riceball2 = _selectedRiceballEnum;
          Pav08Sound.PlaySE("SE_00_sidein");
          _selectedRiceball2 = true;
          this.CreateMamaButton();
        };
      });

      SetupIcons();
      Pav08Util.ReadyForStart();

      Pav08Sound.PlayVoice("VO_73_ricein");

      // Unlike the lunchbox step, no finger hint is started and no wait follows here.
      performed = true;
    }

    private void SetupIcons()
    {
      _iconBase = this.Instantiate<Pav08Sprite>();
      _iconBase.Setup("img_lb_icn_area", "Pavilion08/Arrange/ArrangeGrid", -775, 0, (int)OrderEnum.IconBase);

      // Icons form one column at x -775, each 250 lower than the last: y 500, 250, 0, -250, -500
      // and -750 for icons one to six.
      Vector2 startPos = new Vector2(-775, 500);
      Vector2 nextPos = new Vector2(0, -250);
      this.CreateIcon("icn_lb_ri_01", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 0, Pav08Storage.RiceBallEnum.Riceball1);
      this.CreateIcon("icn_lb_ri_02", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 1, Pav08Storage.RiceBallEnum.Riceball2);
      this.CreateIcon("icn_lb_ri_03", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 2, Pav08Storage.RiceBallEnum.Riceball3);
      this.CreateIcon("icn_lb_ri_04", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 3, Pav08Storage.RiceBallEnum.Riceball4);
      this.CreateIcon("icn_lb_ri_05", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 4, Pav08Storage.RiceBallEnum.Riceball5);
      this.CreateIcon("icn_lb_ri_06", "Pavilion08/Arrange/ArrangeRice", startPos.x, startPos.y + nextPos.y * 5, Pav08Storage.RiceBallEnum.Riceball6);
    }

    private void CreateIcon(string imgname, string atlas, float x, float y, Pav08Storage.RiceBallEnum e)
    {
      var spr = this.Instantiate<Pav08Sprite>();
      spr.Setup(imgname, atlas, x, y, (int)OrderEnum.RiceIcon);
      spr.SetOnEndOfLoadImageDelegate(() =>
      {
        spr.SetCollision(200, 200);
        // The press stores atlas, name and enum together, so a later slot release sees a
        // consistent selection.
        spr.DidFingerDownCallback += (ev, self) =>
        {
          _selectedAtlas = atlas;
          _selectedImgName = imgname;
          _selectedRiceballEnum = e;
          this.CreateGhost();
        };
        spr.DidFingerMoveCallback += (FingerMotionEvent ev, Pav08Sprite self) =>
        {
          this.MoveGhost(ev.Position);
        };
        // Releasing over an icon, or anywhere a handler calls DeleteGhost, clears the selection,
        // so the drag must end over a slot to place a rice ball.
        spr.DidFingerUpCallback += (ev, self) => { this.DeleteGhost(); };
      });
    }

    private void CreateMamaButton()
    {
      // The button appears only after both slots have been filled, and the _mama check stops a
      // second one on later fills.
      if (!_selectedRiceball1 || !_selectedRiceball2) { return; }
      if (_mama) { return; }
      Pav08Sound.PlayVoice("VO_74_thisok");
      _mama = this.Instantiate<Pav08Sprite>();
      _mama.Setup("img_nav_next", "Pavilion08/Common/CommonMamaNavi", 650, -940, (int)OrderEnum.Mama);
      _mama.SetOnEndOfLoadImageDelegate(() =>
      {
        _mama.SetCollision(400, 400);
        _mama.ExecAction(new CAMoveTo(650, -340, 0.2f));
        _mama.DidFingerDownCallback += (ev, self) =>
        {
          _mama.SetCollision(0, 0);
          // On the first press the button slides back down to y -940 and its collision is zeroed,
          // so repeated taps cannot toggle scenes twice.
          _mama.ExecAction(new CAMoveTo(650, -940, 0.2f));
          Pav08Sound.PlaySE("SE_00_nexttogo2");
          Pav08Util.BeforeSceneChange();
          this.Root().ToggleContainer<Controller.Pavilion08.S09_Arrange.Container, Container>();
        };
        _mama.DidFingerUpCallback += (ev, self) => { this.DeleteGhost(); };
        _mama.DidFingerMoveCallback += (FingerMotionEvent ev, Pav08Sprite self) =>
        {
          this.MoveGhost(ev.Position);
        };
      });
    }

    /// <summary>
    /// The ghost shows the full image, for example "icn_lb_ri_02" becomes "img_lb_ri_02", and
    /// starts off-screen at x -10000 until MoveGhost places it.
    /// </summary>
    public void CreateGhost()
    {
      if (!string.IsNullOrEmpty(_selectedImgName) &&
         !string.IsNullOrEmpty(_selectedAtlas))
      {
        _ghost = this.Instantiate<Pav08Sprite>();
        _ghost.Setup(_selectedImgName.Replace("icn_", "img_"), _selectedAtlas, -10000, 0, (int)OrderEnum.Ghost);
        _ghost.alpha = 0.5f;
      }
    }

    public void DeleteGhost()
    {
      if (null != _ghost)
      {
        _ghost.Delete();
        // Clearing the selection here is what makes later slot releases return early until another
        // icon is pressed.
        _selectedAtlas = null;
        _selectedImgName = null;
      }
    }

    public void MoveGhost(Vector3 point)
    {
      if (null != _ghost)
      {
        // Screen position goes to world space through the camera at "Root/Camera", then into this
        // container's local space. Only x and y are applied to the ghost.
        var localPoint = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(point));
        _ghost.SetPos(localPoint.x, localPoint.y);
      }
    }

    /// <summary>
    /// Forwards a raw move event to MoveGhost.
    /// </summary>
    public void DidFingerMoveInternal(FingerMotionEvent ev)
    {
      this.MoveGhost(ev.Position);
    }

    /// <summary>
    /// Forwards a raw finger-up event to DeleteGhost, which also clears the current selection.
    /// </summary>
    public void DidFingerUpInternal(FingerUpEvent ev)
    {
      this.DeleteGhost();
    }
  }
}
