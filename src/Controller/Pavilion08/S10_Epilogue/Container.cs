/*
 * Runs the epilogue. Prepare registers Escape, adds the apron atlas and lunchbox textures to the
 * start-up lists and starts the kitchen music. Perform waits for those assets, builds the dining
 * scene and a photo panel parked off-screen, plays two voices and then starts PhotoLunchbox by
 * name. PhotoLunchbox slides the photo in and shows the camera and next buttons; which of them get
 * a hit area depends on Pav08Storage.Instance.isNotFirstTime. The next button cancels
 * PhotoLunchbox and starts NextScene, which shows a server-fetched advertisement and a finish
 * button that returns to the title.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;

using ZennoVik.Component;
using ZennoVik.Utility;

namespace Controller.Pavilion08.S10_Epilogue
{
    public class Container : ZennoVik.Component.Container, IBase
    {
        /// <summary>
        /// Stacking at container level: background, mother, child, then the photo panel, then the
        /// front panel that holds the buttons.
        /// </summary>
        private enum OrderEnum
        {
            Background,
            Mama,
            Child,
            LunchboxPanel,
            Button
        }

        //ランチボックス作成パネル内のOrder
        private enum LBPanelOrderEnum
        {
            /// <summary>
            /// Orders inside the photo panel. The implicit members after 4 become 5 and 6, the
            /// front jumps to 36, and buttons use 75.
            /// </summary>
            Background = 4,
            LunchboxBack,
            LunchboxContent,
            LunchboxFront = 36,
            ButtonsOverLunchBoxPanel = 75
        }

        private Pav08Texture _background;

        private Pav08Sprite _mama;
        private Pav08Sprite _child;
        private Pav08Sprite _buttonFinish;

        private Pav08Panel _lbPanel;
        private string _apronAtlas;
        private string _apron02;
        private string _apron01;

        private string _lbFrontTexture;
        private string _lbBackTexture;

        /// <summary>
        /// Shows the fetched advertisement. Both URLs stay empty until an ad response fills them,
        /// and OpenURL does nothing while _urlNormal is empty.
        /// </summary>
        private Pav08Texture _ad;
        private string _urlNormal = string.Empty;
        private string _urlFailover = string.Empty;
        /// <summary>
        /// Reset to false on every ad tap and set to true by OnApplicationPause. OpenURL only acts
        /// while it is false.
        /// </summary>
        private bool _successOpenURL;

        private Pav08Panel _frontPanel;

        private System.Collections.Generic.List<string> _startUpAtlas;
        private System.Collections.Generic.List<string> _startUpTexture;

        private Pav08Sprite _CameraSkipButton;
        private Pav08Sprite _CameraButton;
        /// <summary>
        /// Set when PhotoLunchbox reveals the next button to a first-time user, so cancelling the
        /// camera confirmation brings that button back.
        /// </summary>
        private bool isNextSceneButtonShowen;

        //
        //
        // ◆ コンストラクタ

        public Container()
            : base()
        {
            // 起動時に読み込むAtlasの一覧
            _startUpAtlas = new System.Collections.Generic.List<string>();
            _startUpAtlas.Add("Pavilion08/Common/CommonMama");
            _startUpAtlas.Add("Pavilion08/Common/CommonMamaNavi");
            _startUpAtlas.Add("Pavilion08/Prologue/PrologueChar");
            _startUpAtlas.Add("Pavilion08/Epilogue/EpilogueCommon");

            // 起動時に読み込むTextureの一覧
            _startUpTexture = new System.Collections.Generic.List<string>();
            _startUpTexture.Add("Background/bg_pro_dining");
            _startUpTexture.Add("Background/bg_fin_photo");
        }

        //
        //
        // ◆ 各種呼び出しメソッド

        public override void Prepare()
        {
            // キーボード操作の登録
            this.Root().keyEventManager.RegisterKeyUpEvent(
                this,
                KeyCode.Escape,
                this.Root().confirmBackToTitle<Container>
            );

            // Nothing to set up; the step reports completion at once.
            prepareDelegate += () =>
            {
                return true;
            };

            // The start-up lists are only read in Perform, after the helpers below have appended
            // to them.
            base.Prepare();

            // エプロンの準備
            PrepareApron();

            // お弁当箱の表と裏の画像の準備
            PrepareLunchboxTexture();

            // おにぎりの準備
            PrepareRiceball();

            //このお話でのBGM
            Pav08Sound.PlayBGM("BGM_kitchen",0.4f);
        }

        //エプロンの準備
        private void PrepareApron()
        {
                // The apron atlas joins the start-up atlases. The child first shows _apron02
                // (true) and switches to _apron01 (false) in PhotoLunchbox.
                _apronAtlas = Pav08Storage.GetEpilogueApronAtlas();
                _apron01 = Pav08Storage.GetEpilogueApronImgName(false);
                _apron02 = Pav08Storage.GetEpilogueApronImgName(true);
                _startUpAtlas.Add(_apronAtlas);
        }

        //お弁当箱のテクスチャーを読み込むための文字列を取得
        private void PrepareLunchboxTexture()
        {
            // Appended to the start-up textures so that Perform also waits for them.
            _lbFrontTexture = Pav08Storage.GetLunchboxFrontTexture();
            _lbBackTexture = Pav08Storage.GetLunchboxBackTexture();
            _startUpTexture.Add(_lbFrontTexture);
            _startUpTexture.Add(_lbBackTexture);
        }

        //おにぎりのテクスチャーを読み込むための文字列を取得
        private void PrepareRiceball() 
        {
        }

        //
        //パフォーマンスの開始
        //

        /// <summary>
        /// パフォーマンスのコルーチン
        /// </summary>
        /// <returns></returns>
        public override IEnumerator Perform()
        {       
            //基本にしたがって、パフォーマンスを止める。
            yield return StartCoroutine(base.Perform());

            // 起動時に必要となるAssetBundleの読み込み完了を待つ
            while(!Pav08Util.IsReadyAtlas(_startUpAtlas))
            {
                // Polls once per frame until every start-up atlas is ready, and then every
                // texture.
                yield return 0;
            }
            while(!Pav08Util.IsReadyTexture(_startUpTexture))
            {
                yield return 0;
            }

            // 背景
            _background = this.Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_pro_dining",
                 0f, 0f, (int)OrderEnum.Background);
            // ママ
            _mama = this.Instantiate<Pav08Sprite>();
            _mama.Setup("img_char_mom_01", "Pavilion08/Common/CommonMama", 
                604f, -139f, (int)OrderEnum.Mama);
            // 子供
            _child = this.Instantiate<Pav08Sprite>();
            // The child sprite takes its image from the apron atlas chosen in PrepareApron.
            _child.Setup(_apron02, _apronAtlas,
                -490, -400, (int)OrderEnum.Child);
            //画像の名前、エプロンのあるアトラス、xの位置、yの位置、Order


            // ===== お弁当の写真画面 ============================
            CreateLunchboxPanel();
            
            // コントローラーがスタートする為に必要となる読み込みが完了したことを親に自身が通知
            Pav08Util.ReadyForStart();

            // After the readiness signal the photo panel is set to its off-screen position. The
            // voices follow with waits of 0.75 s, 3.5 s and 4.5 s.
            performed = true;
            HideLunchboxPanel();
            yield return new WaitForSeconds(0.75f);

            //「おかあさんにみせにいきましょう。」
            Pav08Sound.PlayVoice("VO_94_callmamaboy&girl");

            yield return new WaitForSeconds(3.5f);

            //「できたよ」
            Pav08Sound.PlayVoice("VO_96_showmama2");

            yield return new WaitForSeconds(4.5f);

            // Started by name because Unity's StopCoroutine(string) only stops coroutines started
            // that way, and MamaCameraSkipButtonPressed uses it.
            StartCoroutine("PhotoLunchbox");
        }

        //ランチボックスの入ったパネルの準備
        private void CreateLunchboxPanel()
        {
            // The photo panel starts at y 2000, out of view, and Show/HideLunchboxPanel move it
            // between 0 and 2000. The buttons sit on a separate front panel that never moves.
            _lbPanel = this.Instantiate<Pav08Panel>();
            _lbPanel.Setup(0, 2000f, (int)OrderEnum.LunchboxPanel);

            _frontPanel = this.Instantiate<Pav08Panel>();
            _frontPanel.Setup(0, 0f, (int)OrderEnum.Button);

            Pav08Panel backPanel = _lbPanel.Instantiate<Pav08Panel>();
            backPanel.Setup(0,0, (int)LBPanelOrderEnum.Background);
            Pav08Texture  background = backPanel.Instantiate<Pav08Texture>();
            background.Setup("Background/bg_fin_photo",
                0, 0, (int)LBPanelOrderEnum.Background);

            // お弁当の中身(写真部分）
            Pav08Texture lbCapturedImage = backPanel.Instantiate<Pav08Texture>();
            // Reads the saved capture whole. The file must exist at this point; it is deleted once
            // the texture has loaded, so no capture is left behind for the next run.
            byte[] imageData = File.ReadAllBytes(this.Root().capturedImagePath);
            // The photo is shown at 1900 by 1216, fully opaque, and pushed to z -90 within the
            // back panel.
            lbCapturedImage.textureSize = new Vector2(1900f, 1216f);
            lbCapturedImage.SetAlpha(1f);
            lbCapturedImage.SetPos(0f, 0f, -90f);
            lbCapturedImage.dataBinary = imageData;
            //保存したスクリーンキャプチャーを写真のパネルに乗っける
            lbCapturedImage.onCompleteLoadImage = delegate()
            {
                lbCapturedImage.texture.color = Color.white;
                lbCapturedImage.texture.alpha = 1f;
                // Raises the loaded texture's draw depth by 5 over its loaded value, then removes
                // the capture file.
                lbCapturedImage.texture.depth = lbCapturedImage.texture.depth + 5;
                 if (File.Exists(this.Root().capturedImagePath)) 
                 {
                    File.Delete(this.Root().capturedImagePath);
                 }
            };

                //Skip to next scene button
                _CameraSkipButton = _frontPanel.Instantiate<Pav08Sprite>();
                // Each button's finger-up handler is attached only after its image has finished
                // loading. Until then, a tap has no handler to call.
                _CameraSkipButton.sortingOrder = 1;
                _CameraSkipButton.Setup("img_nav_next", "Pavilion08/Common/CommonMamaNavi",
                    650f, -350f, (int)LBPanelOrderEnum.ButtonsOverLunchBoxPanel);
                _CameraSkipButton.SetOnEndOfLoadImageDelegate(delegate()
                {
                    _CameraSkipButton.DidFingerUpCallback = MamaCameraSkipButtonPressed;
                });

                //Camera Button
                _CameraButton = _frontPanel.Instantiate<Pav08Sprite>();
                _CameraButton.sortingOrder = 1;
                _CameraButton.Setup("icon_camera", "Pavilion08/Epilogue/EpilogueCommon",
                    750f, 400f, (int)LBPanelOrderEnum.ButtonsOverLunchBoxPanel);
                _CameraButton.SetOnEndOfLoadImageDelegate(delegate()
                {
                    _CameraButton.DidFingerUpCallback = CameraButtonPressed;
                });
                // Both buttons begin fully transparent. The visibility helpers set their hit areas
                // later.
                ShowCameraButton(false);
        }

        private void RemoveCollisionFromCameraButton()
        {
            _CameraSkipButton.RemoveCollision();
            _CameraButton.RemoveCollision();
        }

        private void SetCollisionToCameraButton() 
        {
            _CameraSkipButton.SetCollision(400f, 400f);
            _CameraButton.SetCollision(400f, 400f);
        }

        /// <summary>
        /// Changes alpha only and leaves each button's collision as it is.
        /// </summary>
        private void ShowCameraButton(bool tf) 
        {
            if (tf) 
            {
                _CameraSkipButton.SetAlpha(1f);
                _CameraButton.SetAlpha(1f);
            }
            else
            {
                _CameraSkipButton.SetAlpha(0f);
                _CameraButton.SetAlpha(0f);
            }
        }

        /// <summary>
        /// Pairs alpha with a 400 by 400 hit area, so a visible button can be tapped and a hidden
        /// one cannot.
        /// </summary>
        private void CameraButtonColliderAndVisibility(bool tf)
        {
            if (tf) 
            {
                _CameraButton.SetAlpha(1f);
                _CameraButton.SetCollision(400f, 400f);
            }
            else
            {
                _CameraButton.SetAlpha(0f);
                _CameraButton.RemoveCollision();
            }
        }

        private void NextSceneButtonColliderAndVisibility(bool tf)
        {
            if (tf)
            {
                _CameraSkipButton.SetAlpha(1f);
                _CameraSkipButton.SetCollision(400f, 400f);
            }
            else
            {
                _CameraSkipButton.SetAlpha(0f);
                _CameraSkipButton.RemoveCollision();
            }
        }

        //次へボタンが押されたときの挙動
        public void MamaCameraSkipButtonPressed(FingerUpEvent ev, Pav08Sprite self) 
        {
            // Collisions come off first so neither button fires again. Then any pending
            // PhotoLunchbox steps are cancelled before NextScene starts.
            RemoveCollisionFromCameraButton();
            this.StopCoroutine("PhotoLunchbox");

            //次のシーンに移動
            this.StartCoroutine("NextScene");
        }

        public void CameraButtonPressed(FingerUpEvent ev, Pav08Sprite self)
        {
            RemoveCollisionFromCameraButton();

            // Returning users skip the confirmation. First-time users see an alert, and its
            // positive or negative callback decides what happens next.
            if(Pav08Storage.Instance.isNotFirstTime){
                OnTapConfirmCameraPositive();
            } else {
                ZennoVik.Utility.UI.Alert("确认", "拍照会保存到相册哟", "好的", "返回",
                    OnTapConfirmCameraPositive,
                    OnTapConfirmCameraNegative
                );
            }
        }

        //はい
        public bool OnTapConfirmCameraPositive()
        {
            // Setting the flag makes later camera taps skip the alert and changes which buttons
            // PhotoLunchbox and OnTapConfirmCameraNegative enable.
            Pav08Storage.Instance.isNotFirstTime = true;
            Pav08Sound.PlayOneShotSE("SE_00_newcamera");
            StartCoroutine("TakeScreenShot");
            return true;
        }

        //いいえ
        public bool OnTapConfirmCameraNegative()
        {
            // Restores what CameraButtonPressed removed. Returning users get both hit areas back.
            // First-time users get the camera button, plus the next button only if PhotoLunchbox
            // has already revealed it.
            if (Pav08Storage.Instance.isNotFirstTime) {

                SetCollisionToCameraButton();

            } else {
                
                if (isNextSceneButtonShowen) {
                    NextSceneButtonColliderAndVisibility (true);
                }
                CameraButtonColliderAndVisibility(true);
               
            }
            return true;
        }

        //スクリーンショットを撮る
        private IEnumerator TakeScreenShot()
        {
            // Logs an analytics event for the camera tap.
            FlurryManager.logEvent("Action:Tap:Pavilion08:Camera:TakeScreenShot");
            // Hides the buttons and removes their hit areas, then waits half a second so they are
            // gone from the captured frame.
            ShowCameraButton(false);
            RemoveCollisionFromCameraButton();

            //Wait a little bit so the on screen buttons would not appear
            yield return new WaitForSeconds(0.5f);

            //スクリーンショットの保存
            ScreenshotManager.ScreenshotFinishedSaving += FinishedSaving;
            // FinishedSaving is subscribed before the save starts, so the completion event cannot
            // arrive unheard.
            StartCoroutine(ScreenshotManager.Save("GokkoBento", "GokkoLand", true));
        }

        /// <summary>
        /// スクリーンショットの保存が終了しました。
        /// </summary>
        private void FinishedSaving()
        {
            // Once we're done, unsubscribe from the event
            ScreenshotManager.ScreenshotFinishedSaving -= FinishedSaving;

            // Only the next button returns after saving. The camera button stays hidden and has no
            // hit area.
            NextSceneButtonColliderAndVisibility(true);
        }

        //次のシーンに飛ぶボタンが押されたときの挙動
        public IEnumerator NextScene()
        {
            // Hides the buttons and parks the photo panel, then plays two voices with waits of 6.5
            // s and 2 s.
            ShowCameraButton(false);
            HideLunchboxPanel();
            Pav08Sound.PlayVoice("VO_98_goodboygirl");
            yield return new WaitForSeconds(6.5f);

            // 「いつかまた」
            Pav08Sound.PlayVoice("VO_99_happyboy&girl");
            yield return new WaitForSeconds(2);

            // 広告画像の表示
            _ad = this.Instantiate<Pav08Texture>(Anchor.Side.MiddleCenter);
            _ad.SetOrder(20);
            _ad.SetAlpha(0f);
            //位置調整
            _ad.SetPos(0, 125f);

            // 広告の取得に成功
            APIBase.OnSuccessLoadAdvertise onCompleteLoadAdvertise = delegate(System.Collections.IDictionary json)
            {
                // A null response, a missing key, or a found_count of zero or less leaves the ad
                // hidden. found_count is unboxed with a cast to long, so it must arrive as a
                // 64-bit integer.
                if (json == null ||
                    json["found_count"] == null || 0 >= (long)json["found_count"] ||
                    json["application_link"] == null)
                {
                    return;
                }

                // The normal and failover URLs are copied only when present. The image URI, a 1150
                // by 850 size, a collision and a one-second fade-in follow.
                System.Collections.IDictionary applicationLink = json["application_link"] as System.Collections.IDictionary;

                if(applicationLink["destination_application_map"] != null) 
                {
                    System.Collections.IDictionary destinationApplicationMap = applicationLink["destination_application_map"] as System.Collections.IDictionary;
                    if(destinationApplicationMap["code"] != null) 
                    {
                        _urlNormal = (string)destinationApplicationMap["code"];
                    }
                }
                if (applicationLink["failover_url"] != null) 
                {
                    _urlFailover = (string)applicationLink["failover_url"];
                }

                // 広告画像のURLを指定 
                _ad.dataURI = (string)applicationLink["image"];
                _ad.textureSize = new Vector2 (1150f, 850f);
                _ad.SetCollision();
                // FadeInして表示
                _ad.ExecAction(new CAFadeIn(1.0f));
            };
            // 広告の取得に失敗
            APIBase.OnFailureLoadAdvertise onFailureLoadAdvertise = delegate()
            {
                return;
            };

            // When offline, the failure handler runs directly; it does nothing, so the ad stays
            // invisible.
            if (ZennoVik.HTTP.isConnected)
            {
                APIBase.GetAdvertise(onCompleteLoadAdvertise, onFailureLoadAdvertise);
            }
            else
            {
                onFailureLoadAdvertise();
            }
            // The tap handler is set whatever the response. A tap resets _successOpenURL and
            // starts OpenURL inside ChildLock.
            _ad.DidTapCallback = delegate(TapGesture gesture, Pav08Texture self)
            {
                //Flurry
                FlurryManager.logEvent("Action:Tap:Pavilion08:S10_Epilogue:Advertise");
                _successOpenURL = false;
                ZennoVik.Utility.UI.ChildLock(() =>{
                    StartCoroutine("OpenURL");
                });
            };

            // The finish button is anchored bottom-centre, 200 units up. Once its image loads it
            // is made transparent, given a 598 by 177 hit area and the tap handler, then faded in
            // over one second.
            _buttonFinish = this.Instantiate<Pav08Sprite>(Anchor.Side.BottomCenter);
            _buttonFinish.Setup("btn_fin_back", "Pavilion08/Epilogue/EpilogueCommon",
                 0, 200f, (int)OrderEnum.Button);
            _buttonFinish.SetOnEndOfLoadImageDelegate(delegate()
            {
                _buttonFinish.SetAlpha(0);
                _buttonFinish.SetCollision(598f, 177f);
                _buttonFinish.DidTapCallback = DidTapFinishButton;
                _buttonFinish.ExecAction(new CAFadeIn(1.0f));
            });
        }

        //タイトルボタンが押されたときの挙動
        private void RemoveCollisionFromEndButton()
        {
            _buttonFinish.RemoveCollision();
        }

        public void DidTapRetryButton(TapGesture gesture, Pav08Sprite self)
        {
            Pav08Sound.PlayOneShotSE("SE_00_button");
            // Removing the hit area first keeps a second tap from starting the coroutine twice.
            RemoveCollisionFromEndButton();

            StartCoroutine("Retry");
        }

        public void DidTapFinishButton(TapGesture gesture, Pav08Sprite self)
        {
            FlurryManager.logEvent("Action:Tap:Pavilion08:Finish");
            Pav08Sound.PlayOneShotSE("SE_00_button");
            RemoveCollisionFromEndButton();

            StartCoroutine("Finish");
        }

		/// <summary>
		/// Waits half a second, runs the list cleanup, then switches back to the title container.
		/// </summary>
		private IEnumerator Finish()
		{
			yield return new WaitForSeconds(0.5f);

			// 次のシーンに移った時に読まれるAssetBundleに追加するリストのクリアなど
			Pav08Util.BeforeSceneChange();

			// 終了したらタイトル画面に戻る
			this.Root().ToggleContainer<Controller.Pavilion08.S01_Title.Container, Container>();
		}

        //ランチボックス全体が写るようにパネルの移動
        private void ShowLunchboxPanel() 
        {
            _lbPanel.SetPos(0, 0);
        }

        //ランチボックス全体がかくれるようにパネルの移動
        private void HideLunchboxPanel() 
        {
            _lbPanel.SetPos(0, 2000f);
        }

        //写真撮影の前に、ランチボックスを見せる
        public IEnumerator PhotoLunchbox()
        {
            //ランチボックスが写される
            yield return new WaitForSeconds(0.5f);

            ShowLunchboxPanel();

            Pav08Sound.PlaySE("SE_97_showbento");

            // Returning users get both buttons at once. First-time users get only the camera
            // button; the next button follows 13 s later (7.5 s + 5.5 s).
            if (Pav08Storage.Instance.isNotFirstTime) {

                NextSceneButtonColliderAndVisibility(true);
                CameraButtonColliderAndVisibility(true);

            } else {
            
                NextSceneButtonColliderAndVisibility(false);
                CameraButtonColliderAndVisibility(true);
            }

            //エプロンを外す
            _child.imageName = _apron01;

            //「立派なおべんとうだね。」
            Pav08Sound.PlayVoice("VO_97_great");
            yield return new WaitForSeconds(7.5f);

            if (Pav08Storage.Instance.isNotFirstTime) {

                //何も無し

            } else {

                // Only first-time users hear the camera prompt.
                Pav08Sound.PlayVoice("VO_00_camera");
            }

            yield return new WaitForSeconds(5.5f);         

            if (Pav08Storage.Instance.isNotFirstTime) {
            } else {
                // Recorded so that OnTapConfirmCameraNegative knows to bring the next button back.
                isNextSceneButtonShowen = true;
                NextSceneButtonColliderAndVisibility(true);
            }
        }  

        //広告のURLを開く
        private IEnumerator OpenURL()
        {
            // Opens the link only if the ad supplied a normal URL and no pause has set the flag
            // since the tap. When offline, a network alert is shown instead.
            if (string.Empty != _urlNormal && !_successOpenURL)
            {
                if (ZennoVik.HTTP.isConnected)
                {
                    ZennoVik.Utility.Application.OpenURL(_urlNormal, _urlFailover);
                }
                else
                {
                    ZennoVik.Utility.UI.AlertNetworkError();
                }
            }
            yield break;
        }

		/// <summary>
		/// Any pause sets the flag. Because OpenURL checks it, a run started after the pause does
		/// nothing until the next ad tap resets it.
		/// </summary>
		public void OnApplicationPause()
		{
			if (!_successOpenURL)
			{
				_successOpenURL = true;
			}
		}
	}
}
