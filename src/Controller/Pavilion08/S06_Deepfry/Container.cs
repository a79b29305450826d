/*
 * Runs the deep-fry cooking step for the dish chosen in Pav08Storage. Prepare picks per-dish
 * atlases, voices and ingredient counts, and PerformInternal builds the pot once they load. The
 * player drags each ingredient icon onto the pot, where DidFingerUpBowl turns it into a raw sprite
 * and a fried sprite. Once every ingredient is in, Fry runs a timed cross-fade from raw to fried
 * and then offers a skimmer. A leftward swipe on the skimmer runs SalvageAction and NextScene,
 * which hands over to the DeepfryComplete container. _step gates these phases, and _fryList and
 * _fryFadeList must stay index-aligned because MoveFryObject and FadeFryObjects pair them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using static ZennoVik.Component.Anchor;


namespace Controller.Pavilion08.S06_Deepfry
{
    public class Container : ZennoVik.Component.Container, IBase
    {
        #region Layer Order
        /// <summary>
        /// Values are sprite depths. CreateFryObject uses a depth of PodContent + index, which lines
        /// up with PodContent (3) through PodContent5 (7) for indices 0 to 4. MeatBall's sixth item
        /// (index 5) lands on OilBot's depth (8).
        /// </summary>
        private enum OrderEnum
        {
            Background = 0,
            Pod,
            Skimmer,
            PodContent,
            PodContent2,
            PodContent3,
            PodContent4,
            PodContent5,
            OilBot,
            MatBase,
            Mat,
            OilTop,
            Bubble,
            SkimmerUp,
            DishUp,
            PodMask,
            SkimmerPrepare,
            Ghost,
            Cloud,
            Finger,
            Mama,
            MamaNavi,
        };
        #endregion

        #region State

        /// <summary>
        /// Phases advance in declaration order: HeatPod while ingredients are dropped, Fry during
        /// the timer, Salvage while a swipe is awaited, then SalvageAction and NextScene.
        /// </summary>
        private enum StepEnum
        {
            Invalid = 0,
            HeatPod,                    // do nothing
            Fry,                        // fry
            Salvage,
            SalvageAction,
            NextScene,
        }
        private StepEnum _step = StepEnum.Invalid;

        private Pav08Storage.MainDishEnum _menu;

        private List<string> _startUpAtlas = new List<string> {
                    "Pavilion08/Mix/MixCommon",
                    "Pavilion08/Deepfry/DeepfryCommon",
                    "Pavilion08/Deepfry/DeepfrySteam",
                    "Pavilion08/Deepfry/DeepfryBubble1",
                    "Pavilion08/Deepfry/DeepfryBubble2",
                    "Pavilion08/Deepfry/DeepfryNavi",
                    "Pavilion08/Deepfry/DeepfryOil",
                    "Pavilion08/Deepfry/DeepfryPod",
        };
        private List<string> _startUpTexture = new List<string>{
                    "Background/bg_ck_stove",
        };
        /// <summary>
        /// Count of ingredients dropped into the pot so far; Bubble animates only while it is above
        /// zero, and reaching _maxMatCount starts Fry.
        /// </summary>
        private int _matCount = 0;
        /// <summary>
        /// Touch-down point on the skimmer, used as the origin for the swipe distance test.
        /// </summary>
        private Vector2 _lastPosition;
        #endregion

        #region Fields
        private Pav08Texture _background;
        private string _currentImageName = null;
        /// <summary>
        /// Index of the ingredient icon currently held; -1 means none, and DidFingerUpBowl ignores
        /// a release on the pot in that case.
        /// </summary>
        private int _currentMatIndex = -1;
        private string _matAtlas;
        private string _fryAtlas;
        /// <summary>
        /// The three image lists are indexed by ingredient number, so each needs at least
        /// _maxMatCount entries, as does _matPos.
        /// </summary>
        private List<string> _matImgNames;
        private List<string> _fryImgNames;
        private List<string> _fryFadeImgNames;
        private string _fryDishImg;
        private string _salvageVoice;
        /// <summary>
        /// Indexed 0, 1 and 2 below (first drop, all dropped, frying done), so it needs at least
        /// three entries.
        /// </summary>
        private List<string> _addMatVoice;

        private Pav08Sprite _pod;
        private Pav08Sprite _podMask;
        private Pav08Sprite _podOilBot;
        private Pav08Sprite _podOilTop;
        private Pav08Sprite _matBase;
        private Pav08Sprite _ghost;
        private List<Pav08Sprite> _fryList = new List<Pav08Sprite>();
        private List<Pav08Sprite> _fryFadeList = new List<Pav08Sprite>();
        private List<Pav08Sprite> _matPwdList = new List<Pav08Sprite>();
        private Pav08Sprite _bubbleTop;
        private Pav08Sprite _bubbleBot;
        private List<string> _bubbleTopImgName = new List<string> {
                                "img_ck_bbl_t01_01",
                                "img_ck_bbl_t01_02",
                                "img_ck_bbl_t02_01",
                                "img_ck_bbl_t02_02",
        };
        private List<string> _bubbleBotImgName = new List<string> {
                                "img_ck_bbl_b01_01",
                                "img_ck_bbl_b01_02",
                                "img_ck_bbl_b02_01",
                                "img_ck_bbl_b02_02",
        };

        private List<Vector2> _matPos;
        /// <summary>
        /// Overwritten in Prepare per dish: 5, 3 or 6.
        /// </summary>
        private int _maxMatCount = 5;

        private Pav08Sprite _mama;
        private List<Pav08Sprite> _mamaNaviList = new List<Pav08Sprite>();

        private Pav08Sprite _skimmer;
        private Pav08Sprite _skimmerUp;

        private bool _createCloudFlag = true;
        private bool _moveFryObjectFlag = true;
        private Pav08Sprite _skimmerGhost;
        private CAMoveTo _skimmerGhostMove;
        private bool _skimmerGhostFlag = true;
        private List<Pav08Sprite> _cloudList = new List<Pav08Sprite>();

		/// <summary>
		/// Set while the mouse button is seen held with a ghost present; Update uses it to drop the
		/// ghost on release.
		/// </summary>
		bool isFailSafeActive;
        #endregion

        #region Prepare & Perform
        public override void Prepare()
        {
            // Escape asks to confirm a return to the title screen.
            this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);
            prepareDelegate += () =>
            {
                return true;
            };

            //============================================

            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            collider.center = new Vector3(0, 0, 0);
            // Screen-sized collider over the whole container.
            collider.size = new Vector3(2272, 1536, 1);

            _menu = Pav08Storage.Instance.Maindish;
            _matImgNames = Pav08Storage.GetDeepfryMatImgNames();
            _fryImgNames = Pav08Storage.GetDeepfryFryImgNames();
            _fryFadeImgNames = Pav08Storage.GetDeepfryFadeImgNames();
            _addMatVoice = Pav08Storage.GetDeepfryFryAddMatVoice();
            _matPos = Pav08Storage.GetDeepfryAddMatPos();

            // Each dish also appends its two atlases to _startUpAtlas so PerformInternal waits for
            // them before building sprites. A menu value outside these three cases leaves the dish
            // fields null and adds no atlases.
            switch (_menu)
            {
                case Pav08Storage.MainDishEnum.Karaage:
                    _matAtlas = "Pavilion08/Deepfry/DeepfryKaraagePwd";
                    _fryAtlas = "Pavilion08/Deepfry/DeepfryKaraageFried";
                    _fryDishImg = "img_ma01_fried_all";
                    _salvageVoice = "VO_32_friedmeaton";
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryKaraagePwd");
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryKaraageFried");
                    _maxMatCount = 5;
                    break;
                case Pav08Storage.MainDishEnum.Croquette:
                    _matAtlas = "Pavilion08/Deepfry/DeepfryCroquettePwd";
                    _fryAtlas = "Pavilion08/Deepfry/DeepfryCroquetteFried";
                    _fryDishImg = "img_ma02_fried_all";
                    _salvageVoice = "VO_49_corokkeon";
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryCroquettePwd");
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryCroquetteFried");
                    _maxMatCount = 3;
                    break;
                case Pav08Storage.MainDishEnum.MeatBall:
                    _matAtlas = "Pavilion08/Deepfry/DeepfryMeatballPwd";
                    _fryAtlas = "Pavilion08/Deepfry/DeepfryMeatballFried";
                    _fryDishImg = "img_ma03_fried_all";
                    _salvageVoice = "VO_68_meatballon";
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryMeatballPwd");
                    _startUpAtlas.Add("Pavilion08/Deepfry/DeepfryMeatballFried");
                    _maxMatCount = 6;
                    break;
            }

            //============================================

            base.Prepare();
        }

        public override IEnumerator Perform()
        {
            // The base perform finishes before the scene is built.
            yield return StartCoroutine(base.Perform());
            yield return StartCoroutine(PerformInternal());
        }

        IEnumerator PerformInternal()
        {
            Pav08Util.PrepareForStart();
            // Polls once per frame until every listed atlas, then every texture, is ready.
            while (!Pav08Util.IsReadyAtlas(_startUpAtlas))
            {
                yield return 0;
            }
            while (!Pav08Util.IsReadyTexture(_startUpTexture))
            {
                yield return 0;
            }


            // 背景
            _background = Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_ck_stove", 0f, 0f, (int)OrderEnum.Background);

            // なべ
            _pod = Instantiate<Pav08Sprite>();
            _pod.Setup("img_ck_pod", "Pavilion08/Deepfry/DeepfryPod", 0f, -35f, (int)OrderEnum.Pod);
            //なべを操作するためのコリジョン追加
            _pod.SetOnEndOfLoadImageDelegate(() =>
            {
                _pod.SetCollision(1000f, 700f);
                _pod.DidFingerMoveCallback += DidFingerMoveGhost;
                // Plain assignment replaces any earlier finger-up handler; the ghost-deletion
                // handler is added after it, so DidFingerUpBowl runs before the ghost is removed.
                _pod.DidFingerUpCallback = DidFingerUpBowl;
                _pod.DidFingerUpCallback += DidFingerUpGhostDelete;
            });

            // なべのマスク
            _podMask = Instantiate<Pav08Sprite>();
            _podMask.Setup("img_ck_pod_mask", "Pavilion08/Deepfry/DeepfryPod", 0f, -243f, (int)OrderEnum.PodMask);

            //なべの下の油
            _podOilBot = Instantiate<Pav08Sprite>();
            _podOilBot.Setup("img_ck_pod_oil_01", "Pavilion08/Deepfry/DeepfryOil", 174f, 95f, (int)OrderEnum.OilBot);
            //なべの上の油
            _podOilTop = Instantiate<Pav08Sprite>();
            _podOilTop.Setup("img_ck_pod_oil_02", "Pavilion08/Deepfry/DeepfryOil", -30f, -33f, (int)OrderEnum.OilTop);

            //泡
            _bubbleTop = Instantiate<Pav08Sprite>();
            // Both bubble sprites are left without an image until Bubble first sets them up.
            _bubbleBot = Instantiate<Pav08Sprite>();

            Pav08Util.ReadyForStart();
            _step = StepEnum.HeatPod;
            StartCoroutine("HeatPod");
            performed = true;
        }

        #endregion

        /// <summary>
        /// After a short delay it starts the three endless background loops and then lays out the
        /// draggable ingredient icons.
        /// </summary>
        public IEnumerator HeatPod()
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine("CreateCloud");
            StartCoroutine("MoveFryObject");
            StartCoroutine("Bubble");

            // 2. プレイヤーが操作する具材
            _matBase = Instantiate<Pav08Sprite>(Side.MiddleLeft);
            _matBase.Setup("img_ck_icn_area", "Pavilion08/Mix/MixCommon", 195f, 0f, (int)OrderEnum.MatBase);

            // 4. 揚げるための食材
            SetupDeepfryMat();
        }

        #region Fry

        /// <summary>
        /// Every 0.2 s, each fried sprite drifts by a random step of up to 10 on each axis, and its
        /// raw partner is sent to the same target. If a sprite has drifted past 300 on either axis,
        /// both are pulled back to the centre over 2 s instead. For example, at PosX 305 the pair
        /// heads to (0, 0) rather than moving another step. The loop ends when SalvageAction clears
        /// _moveFryObjectFlag.
        /// </summary>
        public IEnumerator MoveFryObject()
        {
            float border = 300;
            while (_moveFryObjectFlag)
            {
                for (int i = 0; i < _fryList.Count; i++)
                {
                    Pav08Sprite spr = _fryList[i];
                    // Same index as the fried sprite, since CreateFryObject always appends one
                    // sprite to each list.
                    Pav08Sprite fade = _fryFadeList[i];

                    float x = UnityEngine.Random.Range(-10f, 10f);
                    float y = UnityEngine.Random.Range(-10f, 10f);
                    if (spr.PosX > border || spr.PosX < -border || spr.PosY > border || spr.PosY < -border)
                    {
                        spr.MoveToX(0f, 2f);
                        spr.MoveToY(0f, 2f);
                        fade.MoveToX(0f, 2f);
                        fade.MoveToY(0f, 2f);
                    }
                    else
                    {
                        spr.MoveToX(spr.PosX + x, 0.2f);
                        spr.MoveToY(spr.PosY + y, 0.2f);
                        // The target comes from the fried sprite's position, so the raw sprite
                        // stays on top of it.
                        fade.MoveToX(spr.PosX + x, 0.2f);
                        fade.MoveToY(spr.PosY + y, 0.2f);
                    }
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Cycles the four bubble frames every 0.2 s. bubbleFrame runs 0, 1, 2, 3 and then wraps to
        /// 0. Frames advance only while at least one ingredient is in the pot.
        /// </summary>
        public IEnumerator Bubble()
        {
            //泡の画像のインデックス
            int bubbleFrame = 0;
            //アニメの最大数
            int bubbleFrameMax = _bubbleTopImgName.Count;

            while (true)
            {
                //のこり食材がある間は泡を回転させる
                if (_matCount > 0)
                {
                    _bubbleTop.Setup(_bubbleTopImgName[bubbleFrame], "Pavilion08/Deepfry/DeepfryBubble2", 174f, 95f, (int)OrderEnum.OilTop);
                    _bubbleBot.Setup(_bubbleBotImgName[bubbleFrame], "Pavilion08/Deepfry/DeepfryBubble1", -30f, -33f, (int)OrderEnum.OilBot);
                    bubbleFrame++;
                    if (bubbleFrame >= bubbleFrameMax)
                    {
                        bubbleFrame = 0;
                    }
                }
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Scripted frying sequence started once all ingredients are in. The icon tray slides off,
        /// and six timer frames appear at 0.5 s intervals while FadeFryObjects raises the fried
        /// look in 0.2 steps. After the timer the navigator slides away, the skimmer drops in, and
        /// a finger hint loops. _step becomes Salvage only after two further 2 s waits, so a swipe
        /// before then does nothing.
        /// </summary>
        public IEnumerator Fry()
        {
            _step = StepEnum.Fry;
            _matBase.ExecAction(new CAMoveTo(_matBase.PosX - 1000f, _matBase.PosY, 3f));

            // お母さん
            _mama = Instantiate<Pav08Sprite>();
            _mama.Setup("img_nav_timer_mom", "Pavilion08/Deepfry/DeepfryNavi", 650f, -340f, (int)OrderEnum.Mama);
            _mama.SetOnEndOfLoadImageDelegate(() =>
            {
            });

            //これから油で素揚げするよ
            Pav08Sound.PlaySE("SE_00_fried");

            // 揚げ、完成
            yield return new WaitForSeconds(0.5f);
            // From here on, each wait is followed by the next timer frame and a larger fade rate,
            // up to 1.
            AddMamaNavi("img_nav_timer_01", 782f, -422f);
            yield return new WaitForSeconds(0.5f);
            FadeFryObjects(0.2f);
            AddMamaNavi("img_nav_timer_02", 790f, -485f);
            yield return new WaitForSeconds(0.5f);
            FadeFryObjects(0.4f);
            AddMamaNavi("img_nav_timer_03", 782f, -546);
            yield return new WaitForSeconds(0.5f);
            FadeFryObjects(0.6f);
            AddMamaNavi("img_nav_timer_04", 675, -546);
            yield return new WaitForSeconds(0.5f);
            FadeFryObjects(0.8f);
            AddMamaNavi("img_nav_timer_05", 667, -485);
            yield return new WaitForSeconds(0.5f);
            FadeFryObjects(1f);
            AddMamaNavi("img_nav_timer_06", 676f, -422);
            Pav08Sound.PlayVoice(_addMatVoice[2]);
            yield return new WaitForSeconds(1.5f);

            // Navigator and timer sprites slide 600 down over 0.5 s and are deleted after a 1 s
            // wait.
            _mama.ExecAction(new CAMoveTo(650f, -940f, 0.5f));
            foreach (Pav08Sprite spr in _mamaNaviList)
            {
                spr.ExecAction(new CAMoveTo(spr.PosX, spr.PosY - 600, 0.5f));
            }
            yield return new WaitForSeconds(1f);

            _mama.Delete();
            foreach (Pav08Sprite spr in _mamaNaviList)
            {
                spr.Delete();
            }

            // 油から引き上げる
            _skimmer = Instantiate<Pav08Sprite>();
            // Starts above the visible area at y 1600 and slides to y 600 once loaded.
            _skimmer.Setup("img_ck_net", "Pavilion08/Deepfry/DeepfryCommon", 650f, 1600f, (int)OrderEnum.SkimmerPrepare);
            _skimmer.SetOnEndOfLoadImageDelegate(() =>
            {
                _skimmer.ExecAction(new CAMoveTo(650f, 600, 1f));
                _skimmer.SetCollisionFull();
                _skimmer.DidFingerDownCallback += (ev, self) =>
                {
                    if (_step == StepEnum.Salvage)
                    {
                        _lastPosition = ev.Position;
                    }
                };
                _skimmer.DidFingerMoveCallback += (ev, self) =>
                {
                    if (_step == StepEnum.Salvage)
                    {
                        // Only the x difference from the touch-down point is tested. A move of
                        // more than 100 to the left of it counts as a swipe. Repeated move events
                        // can start SalvageAction more than once until its first line changes
                        // _step.
                        if ((ev.Position - _lastPosition).x < -100f)
                        {
                            StartCoroutine("SalvageAction");
                        }
                    }
                };
            });

            Pav08Sound.PlayVoice(_salvageVoice);

            yield return new WaitForSeconds(2f);
            // Finger hint at x 800, moving left to x 500 to show the swipe direction.
            _skimmerGhost = Instantiate<Pav08Sprite>();
            _skimmerGhost.Setup("icn_ck_finger", "Pavilion08/Mix/MixCommon", 800f, 0f, (int)OrderEnum.Finger);
            _skimmerGhostMove = new CAMoveTo(500f, 0f, 1.5f);
            _skimmerGhost.SetOnEndOfLoadImageDelegate(() =>
            {
                _skimmerGhost.ExecAction(_skimmerGhostMove);
                StartCoroutine("MoveSkimmerGhost");
            });

            yield return new WaitForSeconds(2f);
            _step = StepEnum.Salvage;
        }

        /// <summary>
        /// Cross-fades the pot contents over 0.5 s. Fried sprites go to alpha rate and raw sprites
        /// to 1 - rate. With rate 0.6 the fried sprites reach 0.6 and the raw ones 0.4.
        /// </summary>
        public void FadeFryObjects(float rate)
        {
            foreach (Pav08Sprite spr in _fryList)
            {
                spr.ExecAction(new CAAlpha(rate, 0.5f));
            }
            foreach (Pav08Sprite spr in _fryFadeList)
            {
                spr.ExecAction(new CAAlpha(1f - rate, 0.5f));
            }
        }

        /// <summary>
        /// Restarts the finger hint at x 800 each time its move completes, checking every frame
        /// until SalvageAction clears _skimmerGhostFlag.
        /// </summary>
        public IEnumerator MoveSkimmerGhost()
        {
            while (_skimmerGhostFlag)
            {
                if (_skimmerGhostMove.IsFinished)
                {
                    _skimmerGhost.SetPos(800f, 0f);
                    _skimmerGhostMove = new CAMoveTo(500f, 0f, 1.5f);
                    _skimmerGhost.ExecAction(_skimmerGhostMove);
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Changes the navigator sprite's image to the given timer frame.
        /// </summary>
        public void AddMamaNavi(string imgName, float x, float y)
        {
            _mama.imageName = imgName;
        }

        /// <summary>
        /// Lifts the fried food out of the pot and then starts NextScene.
        /// </summary>
        public IEnumerator SalvageAction()
        {
            // Changing _step first stops further swipe events from reaching the StartCoroutine
            // call in the skimmer's move handler.
            _step = StepEnum.SalvageAction;
            _skimmerGhostFlag = false;
            if (_skimmerGhost)
            {
                _skimmerGhost.Delete();
            }
            _skimmer.ExecAction(new CAMoveTo(0f, 300f, 0.5f));
            yield return new WaitForSeconds(0.25f);
            // Midway through the move, both depths drop to Skimmer (2), below the pod contents (3
            // and up), so the net draws beneath the food.
            _skimmer.depth = (int)OrderEnum.Skimmer;
            _skimmer.sprite.depth = (int)OrderEnum.Skimmer;
            yield return new WaitForSeconds(0.75f);
            _moveFryObjectFlag = false;
            foreach (Pav08Sprite spr in _fryList)
            {
                spr.ExecAction(new CAAlpha(0f, 0.2f));
            }
            // The fried sprites and the lowered net fade out, and a full-dish image plus a fresh
            // net at the higher SkimmerUp depth fade in at the same spot.
            _skimmer.ExecAction(new CAAlpha(0f, 0.2f));

            Pav08Sprite dish = Instantiate<Pav08Sprite>();
            dish.Setup(_fryDishImg, _fryAtlas, -100f, -100f, (int)OrderEnum.DishUp);
            dish.alpha = 0;
            dish.ExecAction(new CAAlpha(1f, 0.2f));
            _skimmerUp = Instantiate<Pav08Sprite>();
            _skimmerUp.Setup("img_ck_net", "Pavilion08/Deepfry/DeepfryCommon", 0f, 300f, (int)OrderEnum.SkimmerUp);
            _skimmerUp.SetOnEndOfLoadImageDelegate(() =>
            {
                _skimmerUp.alpha = 0f;
                _skimmerUp.ExecAction(new CAAlpha(1f, 0.2f));
            });
            yield return new WaitForSeconds(0.5f);
            Pav08Sound.PlaySE("SE_00_pickup");

            // The net and dish rise off the top together over 0.75 s.
            _skimmerUp.ExecAction(new CAMoveTo(0f, 1400f, 0.75f));
            dish.ExecAction(new CAMoveTo(-100f, 1000f, 0.75f));
            StartCoroutine("NextScene");
        }

        public IEnumerator NextScene()
        {
            _step = StepEnum.NextScene;
            // Leaves time for the lift-out before the switch to the completion container.
            yield return new WaitForSeconds(2.5f);

            Pav08Util.BeforeSceneChange();
            this.Root().ToggleContainer<Controller.Pavilion08.S06_DeepfryComplete.Container, Container>();
        }

        /// <summary>
        /// Spawns a half-scale steam puff with its own animation every 0.5 s for as long as
        /// _createCloudFlag is true.
        /// </summary>
        public IEnumerator CreateCloud()
        {
            while (_createCloudFlag)
            {
                Pav08Sprite cloud = Instantiate<Pav08Sprite>();
                cloud.Setup("img_ck_pod_steam", "Pavilion08/Deepfry/DeepfrySteam", 0f, 0f, (int)OrderEnum.Cloud);
                cloud.scale = new Vector3(cloud.scale.x * 0.5f, cloud.scale.y * 0.5f, cloud.scale.z);
                cloud.ExecAction(Pav08Util.CreateCloudAnimation(cloud));
                _cloudList.Add(cloud);

                yield return new WaitForSeconds(0.5f);
            }
        }

        #endregion

        #region Deepfry

        /// <summary>
        /// Creates one icon per ingredient at its _matPos entry, each one depth higher than the
        /// last from Mat.
        /// </summary>
        void SetupDeepfryMat()
        {
            for (int i = 0; i < _maxMatCount; i++)
            {
                // The loop variable is copied so that each finger-down lambda keeps its own
                // ingredient index.
                var index = i;
                Pav08Sprite mat = Instantiate<Pav08Sprite>(Side.MiddleLeft);
                mat.Setup(_matImgNames[i], _matAtlas, _matPos[i].x, _matPos[i].y, (int)OrderEnum.Mat + i);

                mat.SetOnEndOfLoadImageDelegate(() =>
                {
                    mat.SetCollision(200.0f, 200.0f);

                    // Pressing an icon records which ingredient is held and spawns the
                    // half-transparent drag ghost.
                    mat.DidFingerDownCallback += (ev, self) =>
                    {
                        // ゴーストにバーを設定
                        _currentImageName = _matImgNames[index];
                        _currentMatIndex = index;
                        CreateGhost();
                    };

                    mat.DidFingerMoveCallback += DidFingerMoveGhost;
                    mat.DidFingerUpCallback += DidFingerUpGhostDelete;
                });

                _matPwdList.Add(mat);
            }
        }

        /// <summary>
        /// Creates the ghost only when an image is selected and no ghost exists yet. It starts at x
        /// -10000, off screen, until the first move positions it.
        /// </summary>
        public void CreateGhost()
        {

            if (!string.IsNullOrEmpty(_currentImageName) && _ghost == null)
            {
                _ghost = Instantiate<Pav08Sprite>();
                _ghost.Setup(_currentImageName, _matAtlas, -10000f, 0f, (int)OrderEnum.Ghost);
                _ghost.alpha = 0.5f;
            }
        }

        public void DeleteGhost()
        {

            if (null != _ghost)
            {
                _ghost.Delete();
                // The name is cleared so CreateGhost needs a new finger-down before it makes
                // another ghost.
                _currentImageName = null;
            }
        }

        public void DidFingerMoveGhost(FingerMotionEvent ev, Pav08Sprite self)
        {

            if (_ghost)
            {
                // The screen touch point goes through the Root/Camera camera to world space, then
                // into this container's local space.
                _ghost.position = this.gameObject.transform.InverseTransformPoint(
                    GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position)
                );
            }
        }

        public void DidFingerUpGhostDelete(FingerEvent ev, Pav08Sprite self)
        {

            DeleteGhost();
        }

        /// <summary>
        /// Handles an ingredient released over the pot. The first drop plays the frying-start sound
        /// and voice 0, and later drops play the frying sound. The held icon is removed and raw and
        /// fried sprites are created at the release point. When _matCount reaches _maxMatCount
        /// during HeatPod, voice 1 plays and Fry starts; for Croquette that is the third drop.
        /// </summary>
        public void DidFingerUpBowl(FingerUpEvent ev, Pav08Sprite self)
        {
            if (_currentMatIndex == -1)
            {
                return;
            }

            if (_matCount == 0)
            {
                Pav08Sound.PlaySE("SE_00_friedin");
                Pav08Sound.PlayVoice(_addMatVoice[0]);
            }
            else
            {
                Pav08Sound.PlaySE("SE_00_fried");
            }
            _matPwdList[_currentMatIndex].Delete();
            _matCount++;

            CreateFryObject(_currentMatIndex, this.gameObject.transform.InverseTransformPoint(
                GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position)
            ));

            if (_matCount == _maxMatCount && _step == StepEnum.HeatPod)
            {
                Pav08Sound.PlayVoice(_addMatVoice[1]);
                StartCoroutine("Fry");
            }

            // Clearing the index means a second release without a new press does nothing.
            _currentMatIndex = -1;
        }

        /// <summary>
        /// Both sprites share depth PodContent + index. The fried one starts invisible and the raw
        /// one starts opaque, for FadeFryObjects to cross-fade.
        /// </summary>
        public void CreateFryObject(int index, Vector3 point)
        {
            Pav08Sprite spr = Instantiate<Pav08Sprite>();
            spr.Setup(_fryImgNames[index], _fryAtlas, point.x, point.y, (int)OrderEnum.PodContent + index);
            spr.alpha = 0f;
            _fryList.Add(spr);


            Pav08Sprite spr2 = Instantiate<Pav08Sprite>();
            spr2.Setup(_fryFadeImgNames[index], _matAtlas, point.x, point.y, (int)OrderEnum.PodContent + index);
            _fryFadeList.Add(spr2);
        }
        #endregion

        #region Utility

        /// <summary>
        /// Moves the ghost to the touch point in the same way as DidFingerMoveGhost.
        /// </summary>
        public void DidFingerMoveInternal(FingerMotionEvent ev)
        {

            if (_ghost)
            {
                _ghost.position = this.gameObject.transform.InverseTransformPoint(
                    GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position)
                );
            }
        }

        /// <summary>
        /// Releases any held ingredient and removes the ghost.
        /// </summary>
        public void DidFingerUpInternal(FingerUpEvent ev)
        {
            _currentMatIndex = -1;
            DeleteGhost();
        }

        #endregion

        /// <summary>
        /// Deletes the ghost once the left button has been seen held and then released while a
        /// ghost exists, independent of the sprites' finger-up callbacks.
        /// </summary>
        void Update()
        {
		if (Input.GetMouseButton (0) && _ghost && !isFailSafeActive)
		{
			isFailSafeActive = true;
		}

		if (!Input.GetMouseButton (0) && _ghost && isFailSafeActive)
		{
			isFailSafeActive = false;
			DeleteGhost ();
		}
        }
    }
}
