/*
 * Runs a lunchbox-arranging scene. The player drags icons from a tray on the left onto a 5×5 grid
 * over the lunchbox, working through the rice, main, large, medium and small steps, then confirms
 * the box or starts over. Prepare and Perform load the assets and build the panel tree. Each step
 * coroutine then refills the tray, and the next button chains the steps by choosing the coroutine
 * from _step. A drag runs CreateGhost on touch, CalibrateDishPosition on move and DropDish on
 * release over the grid; DropDish checks and writes Pav08Storage.Instance.LunchBoxSpace, creates
 * the placed sprite and redraws the grid. The handlers share _step, the dragged image and atlas
 * names, _ghost and _dishCount, so the names must be set before CreateGhost and are cleared by
 * DeleteGhost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;

namespace Controller.Pavilion08.S09_Arrange
{
	/// <summary>
	/// S09 のメインとなる Component です。ランチボックスにごはんとおかずを並べます。
	/// </summary>
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// <summary>
		/// Depth values passed to Setup for each panel and sprite. The grid panel starts at 52 in
		/// CreateGrid and is moved to Grid (32) by UpdateGrid. Tray icons all use DishPanel, and
		/// the tray base sits one below it.
		/// </summary>
		enum OrderEnum : int
		{
			Background = 0,
			LunchBoxBack = 1,
			LunchBoxContent = 2,
			Grid = 32,
			LunchBoxFront = 50,
			DishPanel = 55,
			Ghost = 60,
			Button = 61,
		};

		/// <summary>
		/// Current phase of the scene. Besides driving the switches below, its ToString() text is
		/// written as the first field of each anchor cell in LunchBoxSpace and compared in
		/// CheckLunchBoxReplace, so renaming a member changes which stored dishes count as
		/// replaceable.
		/// </summary>
		enum StepEnum
		{
			Invalid,    // 不正
			Rice,
			Main,   // おかず(大)をのせる
			Large,  // おかず(おおきい)をのせる
			Medium, // おかず(中)をのせる
			Small   // おかず(小さい)をのせる
		};

		/// <summary>
		/// Stays Invalid until the Rice coroutine starts. In Invalid and Rice, CheckLunchBoxSpace
		/// falls to its default branch and returns false for every cell.
		/// </summary>
		private StepEnum _step = StepEnum.Invalid;

		private Pav08Panel _lbBack;
		private Pav08Panel _lbContent;
		private Pav08Panel _lbFront;
		private Pav08Panel _matPanel;
		private Pav08Panel _ghostPanel;
		/// <summary>
		/// グリッドを置くためのパネル
		/// </summary>
		private Pav08Panel _gridPanel;
		private Pav08Panel _buttonPanel;
		private Pav08Sprite _matBase; // 銘々皿画像
		private Pav08Texture _background;
		private Pav08Texture _bgComplete;
		private Pav08Texture _boxBack;
		private Pav08Texture _boxFront;
		private Pav08Sprite _ghost;
		private Pav08Sprite _riceball1;
		private Pav08Sprite _riceball2;

		private Pav08Sprite[] _grids;
		/// <summary>
		/// Maps the int cell key computed in DropDish to the sprite placed in the lunchbox for that
		/// cell. Reset looks up keys 0 to 25 and deletes what it finds. A replace removes the old
		/// entry before PlaceDish adds the new one, because Hashtable.Add throws on a duplicate
		/// key.
		/// </summary>
		private System.Collections.Hashtable _dishHash = new System.Collections.Hashtable();

		private Pav08Storage.LunchBoxTypeEnum _lbtype;
		private string _lbFrontTexture;
		private string _lbBackTexture;
		private string _lbRiceballImg1;
		private string _lbRiceballImg2;
		/// <summary>
		/// Counts dishes placed in the current step. DropDish increments it only for new
		/// placements, not replacements, and the next button resets it to 0, so the limits and
		/// voices that read it count per step.
		/// </summary>
		private int _dishCount;
		/// <summary>
		/// X position of the three lunchbox panels during the rice step. Maindish slides them to
		/// _LunchboxOffset, and Complete later moves them back by that offset.
		/// </summary>
		private float _LunchboxOffsetRice = -260;
		/// <summary>
		/// Panel X after the rice step. PlaceDish's -700 cell origin plus this 500 gives -200, the
		/// X of the first grid column, so placed dishes line up with the grid only while the panels
		/// sit here.
		/// </summary>
		private float _LunchboxOffset = 500;

		private Pav08Sprite _button;
		private Pav08Sprite _decideButtonOK;
		private Pav08Sprite _decideButtonNG;

		/// <summary>
		/// Perform polls until every atlas in this list is loaded before building anything.
		/// </summary>
		private List<string> _startUpAtlas = new List<string>() {
			"Pavilion08/Arrange/ArrangeMain",
			"Pavilion08/Arrange/ArrangeRice",
			"Pavilion08/Arrange/ArrangeLarge",
			"Pavilion08/Arrange/ArrangeMedium",
			"Pavilion08/Arrange/ArrangeSmall",
			"Pavilion08/Arrange/ArrangeGrid",
			"Pavilion08/Common/CommonMamaNavi"
		};
		/// <summary>
		/// Prepare appends the chosen lunchbox front and back texture names to this list, so
		/// Perform also waits for them.
		/// </summary>
		private List<string> _startUpTexture = new List<string>() {
			"Background/bg_fin_anime_01",
			"Background/bg_lb_box"
		};
		/// <summary>
		/// Tray icons of the current step. Each step coroutine deletes these and starts a new list
		/// before PlaceDishIcons or CreateDishObject refill it.
		/// </summary>
		private List<Pav08Sprite> _dishList = new List<Pav08Sprite>();

		/// <summary>
		/// Set by UpdateLunchBoxSpace when a dish of that size is placed. CheckNextStep shows the
		/// next button once the flag for the current step is true, and _mainDishOK also blocks a
		/// second main dish in CheckLunchBoxSpace.
		/// </summary>
		private bool _mainDishOK;
		private bool _largeDishOK;
		private bool _mediumDishOK;

		/// <summary>
		/// Both must be true before the rice step shows the next button. Each is set when an icon
		/// is released on its slot.
		/// </summary>
		private bool _selectedRiceball1;
		private bool _selectedRiceball2;

		// グリッドの状態
		private bool[,] _gridStatus;

		/// <summary>
		/// Image and atlas of the icon being dragged. The first finger-down delegate in
		/// CreateDishObject sets them only while no ghost exists, CreateGhost needs them, and
		/// DeleteGhost clears them, so they stay fixed for the whole drag.
		/// </summary>
		private string _currentImgName;

		private string _currentAtlasName;
		/// <summary>
		/// Armed by Update while the button is held with a ghost present, so the ghost is deleted
		/// on the release that follows.
		/// </summary>
		private bool isFailSafeActive = false;

		/// <summary>
		/// The order matters here. The default prepareDelegate is added before base.Prepare, and
		/// the lunchbox texture names are appended before Perform starts its readiness wait.
		/// </summary>
		public override void Prepare()
		{
			// 戻るキーでタイトルへ戻れるよう登録
			this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);

			// データロード前に Android 用のページ送りコールバックが呼び出されると大変なので
			// 事前にデフォルトを動くように設定しておきます。
			prepareDelegate += delegate { return true; };

			// 親クラスの Prepare を呼びます
			base.Prepare();

			// タッチやマウスイベントをとりあえグローバル扱いにために coliider を張っておきます。
			BoxCollider collider = gameObject.AddComponent<BoxCollider>();
			// A 2272×1536 box centred on the container, so touches anywhere in that area hit this
			// object and not only the sprites.
			collider.center = new Vector3(0, 0, 0);
			collider.size = new Vector3(2272, 1536, 1);

			// ランチボックスの空間を初期化
			InitializeLunchboxSpace();

			//現在選択したランチボックスの画像名を読み込む
			PrepareLunchboxTexture();
		}

		// ランチボックスの属性を初期化する。空っぽな状態にする。
		private void InitializeLunchboxSpace()
		{
			// The loop below overwrites every literal with LunchBoxState.empty.ToString(), the
			// marker that CheckSingleLunchBoxSpace and CheckFoodfullVoice compare against.
			Pav08Storage.Instance.LunchBoxSpace = new string[5, 5] { { "", "", "", "", "", },
		                              { "", "", "", "", "", },
		                              { "", "", "", "", "", },
		                              { "", "", "", "", "", },
		                              { "", "", "", "", "", }, };
			for (int x = 0; x < 5; x++) {
				for (int y = 0; y < 5; y++) {
					Pav08Storage.Instance.LunchBoxSpace [x, y] = Pav08Storage.LunchBoxState.empty.ToString ();
				}
			}
		}

		// ランチボックスに応じてロード画像を変更
		private void PrepareLunchboxTexture()
		{
			//S08でのセレクトタイプに応じて画像と、どの棚を呼び出すか
			_lbFrontTexture = Pav08Storage.GetLunchboxFrontTexture();
			_lbBackTexture = Pav08Storage.GetLunchboxBackTexture();

			// Added after the fixed entries so Perform's IsReadyTexture wait also covers the
			// lunchbox chosen earlier.
			_startUpTexture.Add(_lbFrontTexture);
			_startUpTexture.Add(_lbBackTexture);
		}

		// 画面を呼び出しMonoBehavior.Start() に対応したメソッド
		public override IEnumerator Perform()
		{
			// 親クラスの Start を呼ばないと、自動的にページ送りモードになってしまうので呼んでおきます。
			// 呼ぶのが遅れると、ページ送りコールバックを登録することがあるので、直後に呼ぶとよいです。
			yield return StartCoroutine(base.Perform());

			// Paired with ReadyForStart at the end of Perform; everything between runs once the
			// needed assets are ready.
			Pav08Util.PrepareForStart();

			// 他のシーンで使用していて、必要なアトラスがロードされていなければ
			while (!Pav08Util.IsReadyAtlas(_startUpAtlas))
				yield return 0;

			// yield return 0 resumes on the next frame, so each wait polls once per frame with no
			// timeout.
			while (!Pav08Util.IsReadyTexture(_startUpTexture))
				yield return 0;

			// The grid is built before the panels below. It stays at (50, -50) with depth 52 until
			// the first UpdateGrid in Maindish moves it.
			CreateGrid();

			//////////////////////////////////////////////////////////////////////////////////
			//
			// Panel ツリー
			//
			//////////////////////////////////////////////////////////////////////////////////

			// パズルマップ背景
			_background = Instantiate<Pav08Texture>();
			_background.Setup("Background/bg_lb_box", 0, 0, (int)OrderEnum.Background);


			// 完成時点の背景画面
			_bgComplete = Instantiate<Pav08Texture>();
			// Complete moves it to (0, 0) half a second after starting its flip animation.
			_bgComplete.Setup("Background/bg_fin_anime_01", 0, 2000, (int)OrderEnum.Background); // プラスしたのはトランジション用


			// ランチボックス背表面
			_lbBack = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			// Back, content and front panels share the same X so they can slide together. Content
			// holds the rice slots and placed dishes, and its depth lies between the back and
			// front depths.
			_lbBack.Setup(_LunchboxOffsetRice, 0, (int)OrderEnum.LunchBoxBack);
			_boxBack = _lbBack.Instantiate<Pav08Texture>();
			_boxBack.Setup(_lbBackTexture, 0, 0, (int)OrderEnum.LunchBoxBack);

			// ランチボックスの中身
			_lbContent = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			_lbContent.Setup(_LunchboxOffsetRice, 0, (int)OrderEnum.LunchBoxContent);

			_lbFront = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			_lbFront.Setup(_LunchboxOffsetRice, 0, (int)OrderEnum.LunchBoxFront);

			_buttonPanel = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			_buttonPanel.Setup(0, 0, (int)OrderEnum.Button);

			_ghostPanel = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			_ghostPanel.Setup(0, 0, (int)OrderEnum.Ghost);


			// ランチボックス表面をみせるために前に配置
			_boxFront = _lbFront.Instantiate<Pav08Texture>();
			_boxFront.Setup(_lbFrontTexture, 0, 0, (int)OrderEnum.LunchBoxFront);

			// おにぎり1つ目の枠
			_riceball1 = _lbContent.Instantiate<Pav08Sprite>();
			// Rice slot at depth 25 in the content panel. After its image loads it gets a 750×350
			// collision and its own finger-up handler, so rice is placed by releasing on a slot
			// rather than through the grid.
			_riceball1.Setup("rice1", "Pavilion08/Arrange/ArrangeRice", 520, 200, 25);
			_riceball1.SetOnEndOfLoadImageDelegate(delegate {
				_riceball1.SetCollision(750, 350);
				_riceball1.DidFingerMoveCallback = new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
				_riceball1.DidFingerUpCallback += delegate(FingerUpEvent ev, Pav08Sprite self) {
					HideGrid();
					// Nothing is placed when no icon is being dragged. Otherwise the slot swaps to
					// the icon's img version via Replace on "icn", records the choice through
					// SetRiceballByImgName with true for the first slot, and deletes the ghost,
					// which clears the names.
					if (string.IsNullOrEmpty(_currentImgName) || string.IsNullOrEmpty(_currentAtlasName))
						return;
					_riceball1.atlasName = _currentAtlasName;
					_riceball1.Setup(_currentImgName.Replace("icn", "img"), _currentAtlasName, 520, 200, 25);
					_riceball1.scale = new Vector3(Vector2.one.x * 2, Vector2.one.y * 2, 0);
					Debug.Log(_currentImgName);
					Pav08Storage.SetRiceballByImgName(true, _currentImgName);
					DeleteGhost();
					Pav08Sound.PlaySE("SE_00_sidein");
					_selectedRiceball1 = true;
					// The next button appears only once both slots are filled; ActivateNextButton
					// returns early if a button already exists.
					if (_selectedRiceball1 && _selectedRiceball2) {
						ActivateNextButton();
					}
				};
			});

			// おにぎり2つ目の枠
			_riceball2 = _lbContent.Instantiate<Pav08Sprite>();
			_riceball2.Setup("rice2", "Pavilion08/Arrange/ArrangeRice", 520, -200, 26);
			_riceball2.SetOnEndOfLoadImageDelegate(delegate {
				_riceball2.SetCollision(750, 350);
				_riceball2.DidFingerMoveCallback = new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
				_riceball2.DidFingerUpCallback += delegate(FingerUpEvent ev, Pav08Sprite self) {
					HideGrid();
					if (string.IsNullOrEmpty(_currentImgName) || string.IsNullOrEmpty(_currentAtlasName))
						return;
					_riceball2.atlasName = _currentAtlasName;
					_riceball2.Setup(_currentImgName.Replace("icn", "img"), _currentAtlasName, 520, -200, 26);
					_riceball2.scale = new Vector3(Vector2.one.x * 2, Vector2.one.y * 2, 0);
					// false marks the second slot.
					Pav08Storage.SetRiceballByImgName(false, _currentImgName);
					DeleteGhost();
					Pav08Sound.PlaySE("SE_00_sidein");
					_selectedRiceball2 = true;
					if (_selectedRiceball1 && _selectedRiceball2) {
						ActivateNextButton();
					}
				};
			});

			// 銘々皿
			_matPanel = Instantiate<Pav08Panel>(Anchor.Side.MiddleLeft);
			// Tray on the left anchor. Its base sprite is one depth below the icons that
			// CreateDishObject creates.
			_matPanel.Setup(280, 0, (int)OrderEnum.DishPanel);
			_matBase = _matPanel.Instantiate<Pav08Sprite>();
			_matBase.Setup("img_lb_icn_area", "Pavilion08/Arrange/ArrangeGrid", 0f, 0f, (int)OrderEnum.DishPanel - 1);

			// リロード画面解除
			Pav08Util.ReadyForStart();

			// Started by name as a separate coroutine, so Perform sets performed without waiting
			// for it.
			StartCoroutine("Rice");

			// 準備完了
			performed = true;
		}

		public IEnumerator Rice()
		{
			_step = StepEnum.Rice;

			var width = 1;
			var height = 5;

			// Full icon size; CreateDishObject halves it for SetCollision.
			var riceSize = new Vector2(256, 240);

			var basePos = new Vector2(-140, 500);
			var offset = new Vector2(0, -250);

			_dishList = new List<Pav08Sprite>();

			// Two columns of five. This one at X -140 uses icn_lb_ri_01 to 05 (D2 pads to two
			// digits); the next at X 140 starts at 6 and uses 06 to 10. Rows run from Y 500 down
			// in steps of 250 to -500.
			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeRice", "icn_lb_ri_{0:D2}",
			               basePos, offset, riceSize, 1);

			basePos = new Vector2(140, 500);

			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeRice", "icn_lb_ri_{0:D2}",
			               basePos, offset, riceSize, 6);

			Pav08Sound.PlayVoice("VO_73_ricein");
			yield return new WaitForSeconds(1.5f);
		}

		public IEnumerator Maindish()
		{
			_step = StepEnum.Main;

			// Entering the main step. The grid is hidden until a drag starts and redrawn for the
			// 3×2 footprint, and the rice slots lose their collisions so they no longer accept
			// drops.
			HideGrid();
			UpdateGrid();
			_riceball1.RemoveCollision();
			_riceball2.RemoveCollision();

			if (null != _button) {
				_button.Delete();
			}

			foreach (var sprite in _dishList) {

				sprite.Delete();
			}

			// The three panels slide together over 2 seconds to X = _LunchboxOffset, and the wait
			// below lets the move finish before the main icons appear.
			_lbBack.ExecAction(new CAMoveTo(_LunchboxOffset, _lbBack.PosY, 2f));
			_lbFront.ExecAction(new CAMoveTo(_LunchboxOffset, _lbFront.PosY, 2f));
			_lbContent.ExecAction(new CAMoveTo(_LunchboxOffset, _lbContent.PosY, 2f));

			yield return new WaitForSeconds(2f);

			var mainDishSize = new Vector2(420, 280);

			_dishList = new List<Pav08Sprite>();

			// Four fixed icons at X 0 with Y -450, 150, -150 and 450. Their 420×280 size gives a
			// 210×140 collision.
			CreateDishObject("icn_lb_ma_04", "Pavilion08/Arrange/ArrangeMain", new Vector2(0, -500 + 50), OrderEnum.DishPanel, mainDishSize);
			CreateDishObject("icn_lb_ma_03", "Pavilion08/Arrange/ArrangeMain", new Vector2(0, 100 + 50), OrderEnum.DishPanel, mainDishSize);
			CreateDishObject("icn_lb_ma_02", "Pavilion08/Arrange/ArrangeMain", new Vector2(0, -200 + 50), OrderEnum.DishPanel, mainDishSize);
			CreateDishObject("icn_lb_ma_01", "Pavilion08/Arrange/ArrangeMain", new Vector2(0, 400 + 50), OrderEnum.DishPanel, mainDishSize);


			Pav08Sound.PlayVoice("VO_75_beggestfood");
			yield return new WaitForSeconds(1.5f);
		}

		public IEnumerator Largedish()
		{
			_step = StepEnum.Large;

			UpdateGrid();
			// _button is the next button from the previous step; Largedish is started only from
			// its tap.
			_button.Delete();

			foreach (var sprite in _dishList) {

				sprite.Delete();
			}

			// Two columns of five: X -130 with icons 01 to 05 and X 130 (-130 + 260) with 06 to
			// 10, rows from Y 500 down by 250.
			var width = 2;
			var height = 5;

			var largeDishSize = new Vector2(240, 240);

			var basePos = new Vector2(-130, 500);
			var offset = new Vector2(260, -250);

			_dishList = new List<Pav08Sprite>();

			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeLarge", "icn_lb_l_{0:D2}",
			               basePos, offset, largeDishSize, 1);

			Pav08Sound.PlayVoice("VO_79_vegebigfood");

			// If the box has no empty 2×2 area, no large dish can go in, so the next button
			// appears after 4.5 seconds without any placement.
			if (IsUnableToPlace()) {
				yield return new WaitForSeconds(4.5f);
				ActivateNextButton();
			}

			yield return 0;
		}

		public IEnumerator Mediumdish()
		{
			_step = StepEnum.Medium;

			UpdateGrid();
			_button.Delete();

			foreach (var sprite in _dishList) {

				sprite.Delete();
			}

			var midDishSize = new Vector2(240, 240);

			var width = 1;
			var height = 4;

			// Together the two calls make three columns at X -190, 0 and 190, with rows at Y 480,
			// 160, -160 and -480. The first column holds icons 01 to 04, and the second call
			// continues with 05 to 12.
			var basePos = new Vector2(-190, 480);
			var offset = new Vector2(190, -320);

			_dishList = new List<Pav08Sprite>();

			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeMedium", "icn_lb_m_{0:D2}",
			               basePos, offset, midDishSize, 1);

			basePos = new Vector2(0, 480);
			width = 2;

			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeMedium", "icn_lb_m_{0:D2}",
			               basePos, offset, midDishSize, 1 + 4);

			Pav08Sound.PlayVoice("VO_82_midfood");

			// As in Largedish, the step is skipped after 4.5 seconds when no vertical 1×2 space is
			// left, here with the full-box voice.
			if (IsUnableToPlace()) {
				yield return new WaitForSeconds(4.5f);
				Pav08Sound.PlayVoice("VO_00_foodfull");
				ActivateNextButton();
			}

			yield return 0;
		}

		// ランチボックスにもう置けるスペースがないか
		public bool IsUnableToPlace()
		{
			// Returns false at the first cell where CheckLunchBoxSpace allows a new dish for the
			// current step, so the answer depends on _step's footprint and limits. For example, in
			// the large step it turns true after two large dishes because _dishCount < 2 fails
			// everywhere.
			for (var y = 0; y < 5; y++) {
				for (var x = 0; x < 5; x++) {
					if (CheckLunchBoxSpace(x, y))
						return false;
				}
			}
			return true;
		}

		public IEnumerator Smalldish()
		{
			_step = StepEnum.Small;

			UpdateGrid();
			_button.Delete();

			foreach (var sprite in _dishList) {

				sprite.Delete();
			}

			// 3列6段の小分けおかず
			var width = 3;
			var height = 6;

			var smallDishSize = new Vector2(140, 140);

			// Columns at X -180, 0 and 180 and rows from Y 500 down by 200 to -500, giving icons
			// 01 to 18. This step has no next button; CheckNextStep offers the OK and NG buttons
			// once the box is full.
			var basePos = new Vector2(-180, 500);
			var offset = new Vector2(180, -200);

			_dishList = new List<Pav08Sprite>();

			PlaceDishIcons(width, height, "Pavilion08/Arrange/ArrangeSmall", "icn_lb_s_{0:D2}",
			               basePos, offset, smallDishSize, 1);

			Pav08Sound.PlayVoice("VO_90_smallfood");

			yield return new WaitForSeconds(1.5f);
		}

		/// <summary>
		/// Started by the NG button. It restores the state of a fresh main step (empty
		/// LunchBoxSpace, placed sprites deleted, grid images reset, counters and flags cleared, a
		/// new hashtable) and then runs Maindish, which redraws the grid. The rice choices and
		/// their flags are kept, so the rice step is not repeated.
		/// </summary>
		public IEnumerator Reset()
		{
			// ボイスが再生終了するまで待つ
			yield return new WaitForSeconds(2f);

			_step = StepEnum.Main;

			_decideButtonOK.Delete();
			_decideButtonNG.Delete();

			foreach (var sprite in _dishList) {

				sprite.Delete();
			}

			// ランチボックスの中身を初期化
			InitializeLunchboxSpace();

			// The loop covers every key DropDish stores for cells inside the grid (0 to 24). A
			// missing key returns null from the Hashtable and is skipped.
			for (var i = 0; i <= 25; i++) {

				var dishspr = (Pav08Sprite)_dishHash[i];

				if (null != dishspr) {

					dishspr.Delete();
				}
			}

			ResetGrid();

			_dishCount = 0;

			_mainDishOK = false;
			_mediumDishOK = false;
			_largeDishOK = false;

			_dishHash = new System.Collections.Hashtable();

			StartCoroutine("Maindish");
		}

		/// <summary>
		/// Switches straight to the arrange-complete container after the same BeforeSceneChange
		/// preparation that Complete uses.
		/// </summary>
		public IEnumerator NextScene()
		{
			// 次のシーンに行く前に、事前にやっておくトランジションの設定を行う
			Pav08Util.BeforeSceneChange();

			// シーン変更
			this.Root().ToggleContainer<Controller.Pavilion08.S09_ArrangeComplete.Container, Container>();

			yield return 0;
		}

		// 容器写真から、完成画像へのトランジション
		public IEnumerator Complete()
		{
			// Zero scale hides the tray and all buttons without deleting them, leaving only the
			// lunchbox for the transition.
			_buttonPanel.scale = Vector3.zero;
			_decideButtonOK.scale = Vector3.zero;
			_decideButtonNG.scale = Vector3.zero;
			_matPanel.scale = Vector3.zero;

			// Each panel moves back by _LunchboxOffset (from 500 to 0) and shrinks to 0.8 over 2
			// seconds; the 3-second wait lets both actions finish.
			_lbBack.ExecAction(new CAMoveTo(_lbBack.PosX - _LunchboxOffset, _lbBack.PosY, 2));
			_lbBack.ExecAction(new CAScale(0.8f, 0.8f, 2));
			_lbFront.ExecAction(new CAMoveTo(_lbFront.PosX - _LunchboxOffset, _lbFront.PosY, 2));
			_lbFront.ExecAction(new CAScale(0.8f, 0.8f, 2));
			_lbContent.ExecAction(new CAMoveTo(_lbContent.PosX - _LunchboxOffset, _lbContent.PosY, 2));
			_lbContent.ExecAction(new CAScale(0.8f, 0.8f, 2));
			yield return new WaitForSeconds(3f);

			// BGMを止めます。
			Pav08Sound.StopBGM();
			Pav08Sound.PlayVoice("VO_93_allfinish");
			Pav08Sound.PlaySE("SE_93_allfinish");

			// 背景の画像をシーケンス繰返しでアニメーションさせます
			var seqBack = new CASequence();
			// Every 0.75 seconds the background flips horizontally (scale X -1) and back again
			// instantly; CARepeat wraps the sequence with a count of 0.
			seqBack.Add(new CADelayTime(0.75f));
			seqBack.Add(new CAScale(-1f, 1f, 0f));
			seqBack.Add(new CADelayTime(0.75f));
			seqBack.Add(new CAScale(1f, 1f, 0f));
			var repBack = new CARepeat(seqBack, 0);

			_bgComplete.ExecAction(repBack);
			yield return new WaitForSeconds(0.5f);
			_bgComplete.SetPos(0, 0); // 飛ばしたスプライトを戻す
			
			// The panels and their direct children move to the ScreenCapture layer. The loops
			// reach only one level of children, so deeper descendants keep their layer.
			_lbBack.gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			for (int i = 0; i < _lbBack.gameObject.transform.childCount; i++)  {
				_lbBack.gameObject.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			}
			_lbFront.gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			for (int i = 0; i < _lbFront.gameObject.transform.childCount; i++)  {
				_lbFront.gameObject.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			}
			_lbContent.gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			for (int i = 0; i < _lbContent.gameObject.transform.childCount; i++)  {
				_lbContent.gameObject.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("ScreenCapture");
			}

			// 移動を待つ
			yield return new WaitForSeconds(8f);

			// 次のシーンに行く前に、事前にやっておくトランジションの設定を行う
			Pav08Util.BeforeSceneChange();
			
			// NOTE: To control the delay time, change the return value in the callback below (in seconds).
			this.Root().onBeforeToggleContainerVolatileDelegate = () => {
				// 画像のメモリを解放する
				ResourceLoader.instance.UnloadAtlasByName("Pavilion08/Arrange/ArrangeGrid");
				ResourceLoader.instance.UnloadAtlasByName("Pavilion08/Common/CommonMamaNavi");
				
				// Runs inside the delegate the container toggle calls: after both atlases are
				// unloaded, the saved 1900×1216 capture path is stored on Root.
				this.Root().capturedImagePath = ZennoVik.ScreenCaptureManager.instance.Save("ZennoVik", "PretendLunchbox", new Vector2(1900, 1216), Vector2.zero, false, false, null);
				return 0.5f;
			};
			
			// シーン変更
			this.Root().ToggleContainer<Controller.Pavilion08.S10_Epilogue.Container, Container>();

			yield return 0;
		}

		/// <summary>
		/// おかずアイコンを指定の要領で敷き詰めます。
		/// </summary>
		public void PlaceDishIcons(int width, int height, string atlas, string iconName, Vector2 basePos, Vector2 offset, Vector2 dishSize, int index)
		{
			// Fills column by column: x is the outer loop, so the index rises down each column
			// first. The icon at column x, row y sits at basePos + (offset.x·x, offset.y·y); for
			// example, basePos (-130, 500) with offset (260, -250) puts x 1, y 2 at (130, 0).
			for (var x = 0; x < width; x++) {

				for (var y = 0; y < height; y++) {

					CreateDishObject(string.Format(iconName, index),
					                                atlas,
					                                new Vector2(basePos.x + offset.x * x, basePos.y + offset.y * y),
					                                OrderEnum.DishPanel,
					                                dishSize);
					++index;
				}
			}
		}

		/// <summary>
		/// おかず用スプライトを生成します。
		/// </summary>
		/// <param name="imgName">Img name.</param>
		/// <param name="atlasName">Atlas name.</param>
		/// <param name="v2Pos">Position.</param>
		/// <param name="order">Order.</param>
		/// <param name="v2ColSize">Col size.</param>
		Pav08Sprite CreateDishObject (string imgName, string atlasName, Vector2 v2Pos, OrderEnum order, Vector2 v2ColSize)
		{
			// Icons are children of the tray panel at scale 2. The collision and touch handlers
			// are attached only after the image loads, so an icon cannot be dragged before then.
			var spr = _matPanel.Instantiate<Pav08Sprite>();
			spr.Setup(imgName, atlasName, v2Pos.x, v2Pos.y, (int)order);
			spr.scale = new Vector3(Vector2.one.x * 2, Vector2.one.y * 2, 0);
			spr.SetOnEndOfLoadImageDelegate(delegate {

				// SetCollision gets half of v2ColSize; for example, 420×280 becomes 210×140.
				spr.SetCollision(v2ColSize.x / 2, v2ColSize.y / 2);

				// This delegate is added before DidFingerDownDish so the names are set when
				// CreateGhost runs. It leaves them alone while a ghost exists, so touching another
				// icon mid-drag does not change the dragged dish.
				spr.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self) {
					if (null == _ghost)
					{
						_currentAtlasName = atlasName;
						_currentImgName = imgName;
					}
				};
				spr.DidFingerDownCallback += new Pav08Sprite.DidFingerDownDelegate(DidFingerDownDish);
				// The up and move handlers are assigned with =, replacing any earlier ones, while
				// the down handlers are appended.
				spr.DidFingerUpCallback = new Pav08Sprite.DidFingerUpDelegate(DidFingerUpDish);
				spr.DidFingerMoveCallback = new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
			});

			_dishList.Add(spr);

			return spr;
		}

		// グリッド作成関係
		// グリッドの生成
		public void CreateGrid()
		{
			Debug.Log("@@@@@@@@@@@@@@@@@@");
			_gridPanel = Instantiate<Pav08Panel>(Anchor.Side.MiddleCenter);
			// Initial grid position for the rice step. UpdateGrid later moves it to (0, 0), which
			// DropDish's coordinate conversion relies on.
			_gridPanel.Setup(50, -50, 52);
			var gridNum = 25;
			_grids = new Pav08Sprite[gridNum];

			var gridcount = 0;
			// x is the outer loop, so sprite index = 5·x + y, the same order UpdateSingleGrid
			// uses. Cell (x, y) is centred at (-200 + 200x, -400 + 200y).
			for (var x = 0; x < 5; x++) {
				for (var y = 0; y < 5; y++) {


					_grids[gridcount] = _gridPanel.Instantiate<Pav08Sprite>();
					_grids[gridcount].Setup("img_grid_area_ok", "Pavilion08/Arrange/ArrangeGrid", -200 + x * 200, -400 + y * 200, gridcount);
					_grids[gridcount].SetCollision(200, 200);
					// Only the move handler is set here. Finger-up on a grid cell is wired by
					// UpdateGrid, so a release on the grid does nothing before the main step.
					_grids[gridcount].DidFingerMoveCallback = DidFingerMoveGrid;
					// 左右の列を隠す
					if (x == 4 || x == 0)
						_grids[gridcount].alpha = 0;
					gridcount++;
				}
			}
		}

		// グリッドリセット
		public void ResetGrid()
		{
			for (var i = 0; i < 25; i++)
			{
				// Only the image name is restored; visibility and callbacks are rebuilt by
				// UpdateGrid when Maindish runs.
				_grids[i].imageName = "img_grid_area_ok";
			}
		}

		// グリッドをみせる
		public void ShowGrid()
		{
			// The grid shows only during a drag; without a ghost, this call hides it instead.
			if (null != _ghost)
			{
				_gridPanel.gameObject.SetActive(true);
			}
			else
			{
				HideGrid();
			}
		}

		// グリッドを消す
		public void HideGrid()
		{
			_gridPanel.gameObject.SetActive(false);
		}

		// おかず操作関係
		// タッチがおかず以外で始まった時の挙動
		public void DidFingerDownInternal(FingerDownEvent ev)
		{
			// グリッドをみえるようにする
			ShowGrid();
		}

		// おかずじゃないところで離されたとき(保険かけ)
		public void DidFingerUpInternal(FingerUpEvent ev)
		{
			// A release away from any dish still ends the drag, hiding the grid and clearing the
			// ghost and the dragged names.
			HideGrid();
			DeleteGhost();
		}

		public void DidFingerMoveInternal(FingerMotionEvent ev)
		{
			if (null != _ghost)
			{
				// Converts the screen position through the Root/Camera camera into this
				// container's local space, the same space DropDish uses, then offsets the ghost
				// for the step's footprint.
				Vector3 local = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint((Vector3)ev.Position));
				CalibrateDishPosition(_ghost, local);
			}
		}

		// グリッドから指を離したときの処理
		public void DidFingerUpGrid(FingerUpEvent ev, Pav08Sprite self)
		{
			// During the rice step a release on the grid places nothing; rice goes only to the two
			// slots.
			if (_step != StepEnum.Rice)
			{
				DropDish(ev.Position);
			}
			// Must follow DropDish, because DeleteGhost clears _currentImgName and
			// _currentAtlasName, which DropDish and PlaceDish read.
			DeleteGhost();
			HideGrid();
		}

		// グリッド上で指が動いた時の処理
		public void DidFingerMoveGrid(FingerMotionEvent ev, Pav08Sprite self)
		{
			if (null != _ghost)
			{
				var local = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position));
				CalibrateDishPosition(_ghost, local);
			}
		}

		// おかずに触れた時の処理
		public void DidFingerDownDish(FingerDownEvent ev, Pav08Sprite self)
		{
			// CreateGhost does nothing unless the first finger-down delegate has set the names,
			// and ShowGrid shows the grid only once the ghost exists, so these two calls must run
			// in this order.
			CreateGhost();
			ShowGrid();
		}

		// おかずから指を離したときの処理
		public void DidFingerUpDish(FingerUpEvent ev, Pav08Sprite self)
		{
			// Releasing over a tray icon or a button cancels the drag.
			DeleteGhost();
			HideGrid();
		}

		// おかず上で指が動いたときの処理
		public void DidFingerMoveDish(FingerMotionEvent ev, Pav08Sprite self)
		{
			if (null != _ghost)
			{
				var local = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position));
				CalibrateDishPosition(_ghost, local);
			}
		}

		//	スプライトをランチボックス空間(5*5)に落とす
		public void DropDish(Vector3 point)
		{
			// Local X and Y are shifted by +300 and +500 so the lower-left corner of cell (0, 0)
			// becomes the origin, then split into 200-unit cells. For example, a release at local
			// (0, 0) becomes (300, 500), which is cell (1, 2).
			var localInV3 = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(point));

			// ローカル座標からランチボックス座標への変換
			var x = localInV3.x - (-200) + 100;// グリッド左下を原点とする座標に変換
			var y = localInV3.y - (-400) + 100;

			// ２次元配列座標系の計算
			var gridX = (int)x / 200;
			// The key is 25 - (5·gridY + 5 - gridX) = 20 - 5·gridY + gridX, so cell (1, 2) gets
			// 11. It serves both as the _dishHash key and as the placed sprite's depth, so rows
			// with lower gridY get higher depth.
			var gridY = (int)y / 200;

			// 一次元のグリッドように座標を計算する
			var gridSpace = 25 - (gridY * 5 + 5 - gridX);

			// 画像名がなければどうしようもないのでメソッド終了
			if (string.IsNullOrEmpty(_currentImgName) || string.IsNullOrEmpty(_currentAtlasName))
				return;

			// New placement: counts the dish and writes the cells, then runs CheckNextStep and
			// PlayCountVoice, which both read the updated state and count.
			if (CheckLunchBoxSpace(gridX, gridY)) {
				_dishCount++;
				PlaceDish(gridX, gridY, gridSpace);
				CheckNextStep();
				PlayCountVoice();
			} else {
				// A replacement happens only when the release lands on the anchor cell of a dish
				// placed in this same step. The old sprite is deleted and the new one takes the
				// same footprint, so the "full" cells around it stay valid and _dishCount is
				// unchanged.
				if (CheckLunchBoxReplace(gridX, gridY)) {
					//おきかえる → 既に置いてあったお皿を削除して置き換え
					var returnSprite = (Pav08Sprite)_dishHash[gridSpace];
					returnSprite.Delete(); // 呼び出し削除
					_dishHash.Remove(gridSpace);
					PlaceDish(gridX, gridY, gridSpace);
				} else {
					Pav08Sound.PlaySE("SE_00_NG");
					// 空いてない場折にランチボックスが空きスペースなし音声
					if (CheckFoodfullVoice(gridX, gridY)) {
						Pav08Sound.PlayVoice("VO_00_foodfull");
					}
				}
			}
		}

		public bool CheckFoodfullVoice(int x, int y)
		{
			// The full-box voice plays only when the target cell itself is empty (so the footprint
			// did not fit), no placement is possible anywhere, and, in the main and large steps,
			// only once their dish count of 1 or 2 is reached.
			if (Pav08Storage.Instance.LunchBoxSpace [x, y] != Pav08Storage.LunchBoxState.empty.ToString()) {
				return false;
			}
			// おかずが置けるかどうか
			if (!IsUnableToPlace()) {
				return false;
			}
			if (_step == StepEnum.Main && _dishCount != 1) {
				return false;
			}
			if (_step == StepEnum.Large && _dishCount != 2) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// ランチボックスにおかず置く
		/// </summary>
		public void PlaceDish(int gx, int gy, int depth)
		{
			// Reads _currentImgName and _currentAtlasName, so it must run before DeleteGhost.
			Pav08Sound.PlaySE("SE_00_sidein"); // SE

			// ランチボックスを更新する
			UpdateLunchBoxSpace(gx, gy);

			// スプライトをゴーストから入れ替える
			var dishInPos = new Vector2(-700 + gx * 200, -400 + gy * 200);

			// Content-panel position is (-700 + 200·gx, -400 + 200·gy); with the panel at X 500
			// this lands on the grid cell's X. CalibrateDishPosition then shifts it to the
			// footprint's centre, so a main dish at cell (1, 0) ends at (-300, -300) in panel
			// space.
			var dishInBox = _lbContent.Instantiate<Pav08Sprite>();
			dishInBox.Setup(_currentImgName.Replace("icn_", "img_"), _currentAtlasName, dishInPos.x, dishInPos.y, depth);
			dishInBox.scale = new Vector3(Vector2.one.x * 2, Vector2.one.y * 2, 0);
			CalibrateDishPosition(dishInBox, dishInPos);

			// Throws on an existing key, which is why the replace branch removes the old entry
			// first.
			_dishHash.Add(depth, dishInBox);

			UpdateGrid();
		}

		/// <summary>
		/// ランチボックスの状態を返す。そのマスに置けるか
		/// </summary>
		/// <returns><c>true</c> if this instance is check lunch box space the specified x y; otherwise, <c>false</c>.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public bool CheckLunchBoxSpace(int x, int y)
		{
			switch (_step) {
				case StepEnum.Main:
					// Each footprint grows right and up from (x, y), its bottom-left cell: main
					// 3×2, large 2×2, medium 1×2, small 1×1. CheckSingleLunchBoxSpace returns
					// false outside 0–4, so a footprint crossing the edge fails. Main also needs
					// that no main dish is placed yet, and large allows at most two.
					if (CheckSingleLunchBoxSpace(x, y) &&
					    CheckSingleLunchBoxSpace(x + 1, y) &&
					    CheckSingleLunchBoxSpace(x + 2, y) &&
					    CheckSingleLunchBoxSpace(x, y + 1) &&
					    CheckSingleLunchBoxSpace(x + 1, y + 1) &&
					    CheckSingleLunchBoxSpace(x + 2, y + 1) && !_mainDishOK) {
						return true;
					}

					break;
				case StepEnum.Large:
					if (CheckSingleLunchBoxSpace(x, y) &&
					    CheckSingleLunchBoxSpace(x + 1, y) &&
					    CheckSingleLunchBoxSpace(x, y + 1) &&
					    CheckSingleLunchBoxSpace(x + 1, y + 1) &&
					    _dishCount < 2) {
						return true;
					}

					break;
				case StepEnum.Medium:
					if (CheckSingleLunchBoxSpace(x, y) && CheckSingleLunchBoxSpace(x, y + 1)) {
						return true;
					}

					break;
				case StepEnum.Small:
					if (CheckSingleLunchBoxSpace(x, y)) {
						return true;
					}

					break;
				default:
					break;
			}

			return false;
		}

		/// <summary>
		/// ランチボックスの状態を返す。
		/// </summary>
		/// <returns><c>true</c>, if lunch box replace was checked, <c>false</c> otherwise.</returns>
		/// <param name="x">The X coordinate.</param>
		/// <param name="y">The Y coordinate.</param>
		public bool CheckLunchBoxReplace(int x, int y)
		{
			// Anchor cells hold "Step:atlas:image", so the first field names the step that placed
			// them. "full" and empty cells split into a single field that matches no step name.
			var id = Pav08Storage.Instance.LunchBoxSpace[x, y].Split(':');
			var oldStep = id[0];

			if (oldStep == _step.ToString()) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// ランチボックスの情報を更新する
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void UpdateLunchBoxSpace(int x, int y)
		{
			// Only the anchor cell stores the step, atlas and image. The other covered cells
			// become "full", which keeps them non-empty but not replaceable.
			var data = _step.ToString() + ":" + _currentAtlasName + ":" + _currentImgName;

			switch (_step) {
				case StepEnum.Main:
					Pav08Storage.Instance.LunchBoxSpace[x, y] = data;
					Pav08Storage.Instance.LunchBoxSpace[x + 1, y] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x + 2, y] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x, y + 1] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x + 1, y + 1] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x + 2, y + 1] = "full";
					_mainDishOK = true;
					break;
				case StepEnum.Large:
					Pav08Storage.Instance.LunchBoxSpace[x, y] = data;
					Pav08Storage.Instance.LunchBoxSpace[x + 1, y] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x, y + 1] = "full";
					Pav08Storage.Instance.LunchBoxSpace[x + 1, y + 1] = "full";
					_largeDishOK = true;
					break;
				case StepEnum.Medium:
					Pav08Storage.Instance.LunchBoxSpace[x, y] = data;
					Pav08Storage.Instance.LunchBoxSpace[x, y + 1] = "full";
					_mediumDishOK = true;
					break;
				case StepEnum.Small:
					Pav08Storage.Instance.LunchBoxSpace[x, y] = data;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// ランチボックスの単体位置が空いているかを返す
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public bool CheckSingleLunchBoxSpace(int x, int y)
		{
			// Out-of-range coordinates count as occupied; this is how footprints crossing the grid
			// edge are rejected.
			if (0 > x || 0 > y || 5 <= x || 5 <= y) {
				return false;
			} else if (Pav08Storage.Instance.LunchBoxSpace[x, y] == Pav08Storage.LunchBoxState.empty.ToString()) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// グリッドの表示を更新する
		/// </summary>
		public void UpdateGrid()
		{
			// The grid is moved to 0,0 at depth OrderEnum.Grid (32). PlaceDish's -700
			// offset assumes this position.
			_gridPanel.Setup(0, 0, (int)OrderEnum.Grid);

			// グリッドステータス初期化
			var width = 1;
			// Footprint size for the current step, used to mark every cell a dish could cover;
			// small and any other step keep 1×1.
			var height = 1;
			switch (_step) {
				case StepEnum.Main:
					width = 3;
					height = 2;
					break;
				case StepEnum.Large:
					width = 2;
					height = 2;
					break;
				case StepEnum.Medium:
					height = 2;
					break;
				default:
					break;
			}

			// Every cell starts as not allowed, and all 25 sprites become visible, undoing the
			// hidden outer columns from CreateGrid. Each sprite gets DidFingerUpGrid so releases
			// on the grid reach DropDish.
			_gridStatus = new bool[5, 5];
			for (var x = 0; x < 5; x++) {
				for (var y = 0; y < 5; y++) {
					// 置けない
					_gridStatus[x, y] = false;
					// おかずを配置できそうなグリッドを表示する
					_grids[x + y * 5].alpha = 1;
					// 1.1.6 おかず配置できそうなグリッドに指が触れた場合、おかずモデルと同じ挙動にする（おかずを移動、戻すなどを可能とする）
					_grids[x + y * 5].DidFingerUpCallback = new Pav08Sprite.DidFingerUpDelegate(DidFingerUpGrid);
				}
			}

			for (var x = 0; x < 5; x++) {
				for (var y = 0; y < 5; y++) {
					// A cell marks its whole footprint as allowed if a new dish can anchor there
					// or if it anchors a replaceable same-step dish. For example, in the large
					// step an empty 2×2 at (2, 1) marks cells x 2–3, y 1–2 as ok.
					var b = CheckLunchBoxSpace(x, y);
					if (b)
						UpdateGridAreaStatus(x, width, y, height, b);
					b = CheckLunchBoxReplace(x, y);
					if (b)
						UpdateGridAreaStatus(x, width, y, height, b);
				}
			}

			for (var x = 0; x < 5; x++) {
				for (var y = 0; y < 5; y++) {
					UpdateSingleGrid(x, y, _gridStatus[x, y]);
				}
			}
		}

		/// <summary>
		/// グリッドエリアのステータスを更新する
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="w">The width.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="h">The height.</param>
		/// <param name="b">if set to <c>true</c> [b].</param>
		public void UpdateGridAreaStatus(int x, int w, int y, int h, bool b)
		{
			for (var i = 0; i < w; i++) {
				for (var j = 0; j < h; j++) {
					_gridStatus[x + i, y + j] = b;
				}
			}
		}

		/// <summary>
		/// 単体グリッドの表示を更新する
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="placeOk">if set to <c>true</c> [place ok].</param>
		public void UpdateSingleGrid(int x, int y, bool placeOk)
		{
			// Same 5·x + y order as CreateGrid. Setup also resets the sprite's position and depth
			// to its cell.
			var idx = 5 * x + y;
			string set = string.Empty;

			if (placeOk) {
				set = "img_grid_area_ok";
			} else {
				set = "img_grid_area_ng";
			}

			_grids[idx].Setup(set, "Pavilion08/Arrange/ArrangeGrid", -200 + x * 200, -400 + y * 200, idx);
		}

		/// <summary>
		/// 他のおかずを入れるかどうか
		/// </summary>
		public void CheckNextStep()
		{
			// Called after each new placement. The first three steps offer the next button after
			// one dish; the small step offers the OK and NG buttons only once no single cell is
			// free.
			switch (_step) {
				case StepEnum.Main:
					if (_mainDishOK) {
						ActivateNextButton();
					}
					break;
				case StepEnum.Large:
					if (_largeDishOK) {
						ActivateNextButton();
					}
					break;
				case StepEnum.Medium:
					if (_mediumDishOK) {
						ActivateNextButton();
					}
					break;
				case StepEnum.Small:
					if (IsUnableToPlace()) {
						ActivateDecideButton();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// おかず入れた時ボイス
		/// </summary>
		public void PlayCountVoice()
		{
			// In the medium and small steps, the first three placements each get their own voice.
			// The medium voices are skipped once the box is full.
			switch (_step) {
				case StepEnum.Main:
					if (_dishCount == 1) {
					}
					break;
				case StepEnum.Large:
					if (!IsUnableToPlace() && _dishCount == 2) {
					}
					break;
				case StepEnum.Medium:
					
					// ランチボックスが空いている場合
					if (IsUnableToPlace()) {
					} else {
						
						if (_dishCount == 1) {
							Pav08Sound.PlayVoice("VO_83_mama1");
						}
						if (_dishCount == 2) {
							Pav08Sound.PlayVoice("VO_83_mama2");
						}
						if (_dishCount == 3) {
							Pav08Sound.PlayVoice("VO_83_mama3");
						}
					}
					break;
				case StepEnum.Small:
					if (_dishCount == 1) {
						Pav08Sound.PlayVoice("VO_91_mama1");
					}
					if (_dishCount == 2) {
						Pav08Sound.PlayVoice("VO_91_mama2");
					}
					if (_dishCount == 3) {
						Pav08Sound.PlayVoice("VO_91_mama3");
					}
					break;
				default:
					break;
			}
		}

		// 次へボタンアクティブ
		public void ActivateNextButton()
		{
			// Prevents a second button while _button still compares unequal to null.
			if (null != _button) return;

			_button = Instantiate<Pav08Sprite>(Anchor.Side.BottomRight);
			// Starts below the screen at Y -1000 and slides up to Y 400 once its image loads.
			_button.Setup("img_nav_next", "Pavilion08/Common/CommonMamaNavi", -250, -1000, (int)OrderEnum.Button);
			// navimamadialog の上に出してほしい
			_button.sortingOrder = 1;
			_button.SetOnEndOfLoadImageDelegate(delegate {
				_button.SetCollision(400, 858);
				_button.boxColliderCenter = new Vector3(80, 0, 0);
				_button.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self) {
					// The tap slides the button back down, resets _dishCount for the next step and
					// starts the coroutine chosen from the current _step. The small step has no
					// case because it ends with the decide buttons.
					_button.ExecAction(new CAMoveTo(-250, -1000, 0.2f));
					Pav08Sound.PlaySE("SE_00_nexttogo2");
					_dishCount = 0;
					switch (_step) {
						case StepEnum.Rice:
							StartCoroutine("Maindish");
							break;
						case StepEnum.Main:
							StartCoroutine("Largedish");
							break;
						case StepEnum.Large:
							StartCoroutine("Mediumdish");
							break;
						case StepEnum.Medium:
							StartCoroutine("Smalldish");
							break;
						default:
							break;
					}
				};
				// The move and up handlers let a drag that passes over the button keep moving or
				// end the ghost, as it would over a dish.
				_button.DidFingerMoveCallback += new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
				_button.DidFingerUpCallback += new Pav08Sprite.DidFingerUpDelegate(DidFingerUpDish);
				_button.ExecAction(new CAMoveTo(-250, 400, 0.2f));
			});
		}

		// おかず確定ボタン
		public void ActivateDecideButton()
		{
			Pav08Sound.PlayVoice("VO_92_bentosave"); // ボイス
			// Both buttons start off-screen at Y -1000 and slide in after their images load: OK to
			// (650, -340) and NG to (-200, -552).
			_decideButtonOK = Instantiate<Pav08Sprite>();
			_decideButtonNG = Instantiate<Pav08Sprite>();

			_decideButtonOK.sortingOrder = 1;
			_decideButtonNG.sortingOrder = 1;

			// OKボタン
			_decideButtonOK.Setup("img_nav_ok", "Pavilion08/Common/CommonMamaNavi", 650, -1000, (int)OrderEnum.Button);
			_decideButtonOK.SetOnEndOfLoadImageDelegate(delegate {
				_decideButtonOK.SetCollision(366, 814);
				_decideButtonOK.boxColliderCenter = new Vector3(67, 0, 0);
				_decideButtonOK.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self) {
					Pav08Sound.StopVoice();
					Pav08Sound.PlaySE("SE_92_add");
					StartCoroutine("Complete");
					// After either button is tapped, both collisions are set to size zero right
					// after the coroutine is started.
					_decideButtonNG.SetCollision(0, 0);
					_decideButtonOK.SetCollision(0, 0);
				};
				_decideButtonOK.DidFingerMoveCallback += new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
				_decideButtonOK.DidFingerUpCallback += new Pav08Sprite.DidFingerUpDelegate(DidFingerUpDish);
				_decideButtonOK.ExecAction(new CAMoveTo(650, -340, 0.2f));
			});

			// NGボタン
			_decideButtonNG.Setup("img_nav_no", "Pavilion08/Common/CommonMamaNavi", -200, -1000, (int)OrderEnum.Button);
			_decideButtonNG.SetOnEndOfLoadImageDelegate(delegate {
				_decideButtonNG.SetCollision(400, 400);
				_decideButtonNG.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self) {
					Pav08Sound.PlaySE("SE_92_again");
					StartCoroutine("Reset");
					_decideButtonNG.SetCollision(0, 0);
					_decideButtonOK.SetCollision(0, 0);
				};
				_decideButtonNG.DidFingerMoveCallback += new Pav08Sprite.DidFingerMoveDelegate(DidFingerMoveDish);
				_decideButtonNG.DidFingerUpCallback += new Pav08Sprite.DidFingerUpDelegate(DidFingerUpDish);
				_decideButtonNG.ExecAction(new CAMoveTo(-200, -552, 0.2f));
			});

		}
		// おかずゴースト作成,削除関係

		// おかずゴースト作成
		public void CreateGhost()
		{
			// Needs a dragged icon and no existing ghost. The ghost uses the img_ image at half
			// alpha and starts at X -10000, off the visible area, until the first move positions
			// it.
			if (!string.IsNullOrEmpty(_currentImgName) && !string.IsNullOrEmpty(_currentAtlasName) && null == _ghost)
			{
				_ghost = _ghostPanel.Instantiate<Pav08Sprite>();
				_ghost.Setup(_currentImgName.Replace("icn_", "img_"), _currentAtlasName, -10000, 0, (int)OrderEnum.Ghost);
				_ghost.scale = new Vector3(Vector2.one.x * 2, Vector2.one.y * 2, 0);
				_ghost.alpha = 0.5f;
			}
		}

		// おかずゴースト削除
		public void DeleteGhost()
		{
			if (null != _ghost)
			{
				// The names are cleared only when a ghost existed, so a release with no ghost
				// leaves them as they were.
				_ghost.Delete();
				_currentAtlasName = null;
				_currentImgName = null;
			}
		}

		// おかず位置調整
		public void CalibrateDishPosition(Pav08Sprite target, Vector3 localPosition)
		{
			// The offset moves a sprite from the centre of its bottom-left cell to the centre of
			// its footprint. For 200-unit cells that is (200, 100) for a 3×2 main dish, (100, 100)
			// for large, (0, 100) for medium and nothing for small or rice.
			target.position = localPosition;

			Vector3 calibration;
			switch (_step)
			{
				case StepEnum.Main:
					calibration = new Vector3(200.0f, 100.0f);
					break;

				case StepEnum.Large:
					calibration = new Vector3(100.0f, 100.0f);
					break;

				case StepEnum.Medium:
					calibration = new Vector3(0.0f, 100.0f);
					break;

				default:
					calibration = Vector3.zero;
					break;
			}

			target.position = new Vector3(localPosition.x + calibration.x, localPosition.y + calibration.y, localPosition.z);
		}
		
		/// <summary>
		/// Fail-safe for the ghost: a held button with a ghost present arms the flag. The first
		/// later frame with the button up, while a ghost still exists, deletes the ghost and
		/// disarms the flag.
		/// </summary>
		void Update()
		{
			// スプライトの入れ替え時や消去時に呼ばれないイベントを使う等の原因で、
			// ゴーストが消去されないことがよくある。ゴーストが残ったままにならないように
			// 保険をかける

			if (Input.GetMouseButton(0) && _ghost && !isFailSafeActive) {

				isFailSafeActive = true;
			}
			
			if (!Input.GetMouseButton(0) && _ghost && isFailSafeActive) {

				isFailSafeActive = false;
				DeleteGhost();
			}
		}
	}
}
