/*
 * Builds and runs the pavilion's title screen. Once its startup atlases and texture report ready,
 * it lays out the background, logos, characters and buttons, then hides the splash container.
 * Every button's tap callback logs an analytics event. The information, for-parent, recommend and
 * menu buttons open another container through Root(). The start button instead disables its own
 * collider, stops the voice and, after a one-second sound cue, hands over to the download
 * container. Prepare registers the Escape handler and appends a step to prepareDelegate before
 * calling base.Prepare.
 */
using UnityEngine;
using System.Collections;
using ZennoVik;
using System.Collections.Generic;
using Controller.Pavilion08.S00_ForParent;
using Controller.Pavilion08.S00_Information;
using Controller.Pavilion08.S00_Download;

namespace Controller.Pavilion08.S01_Title
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// <summary>
		/// Ordering values passed as the last argument of each Setup call. Background is 0 and
		/// Button is 5, and several sprites share a value: _age and _title1 both use Title1, and
		/// every button uses Button.
		/// </summary>
		private enum OrderEnum
		{
			Background,
			BoyAndGirl,
			Title1,
			Title2,
			Note,
			Button,
		};

		private Pav08Texture _background;
		private Pav08Sprite _child;
		private Pav08Sprite _mama;
		private Pav08Sprite _title1;
		private Pav08Sprite _title2;
		private Pav08Sprite _age;
		private Pav08Sprite _buttonMenuPanel;
		private Pav08Sprite _buttonParents;
		public Pav08Sprite buttonStart;
		private Pav08Sprite _buttonInfo;
		/// <summary>
		/// Atlases and texture that Perform waits on before creating any sprite. Every atlas and
		/// texture name given to Setup below comes from these lists.
		/// </summary>
		private List<string> _startUpAtlas = new List<string>
		{
            "Pavilion08/Title/TitleCommon",
            "Pavilion08/Title/TitleLogo",
        };
		private List<string> _startUpTexture = new List<string> {
            "Title/bg_ttl_top",
        };

        public Container()
		{
		}

		public override void Prepare()
		{
			// Escape quits the application outright. The later screens instead route Escape
			// through confirmBackToTitle.
			this.Root ().keyEventManager.RegisterKeyUpEvent ( this, KeyCode.Escape, delegate {
				Application.Quit ();
				return true;
			});
			// When prepareDelegate is invoked, this step puts the container back at the origin at
			// unit scale and starts the title BGM.
			prepareDelegate += delegate {
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
                Pav08Sound.PlayBGM("BGM_title", 0.4f);
                return true;
            };
			base.Prepare();
		}

		override public IEnumerator Perform ()
		{
			// The base Perform runs to completion before any loading work starts here.
			yield return StartCoroutine (base.Perform ());

			// Marks the start of loading. The atlas list and the texture list are then polled once
			// per frame (yield return 0) until both report ready, and ReadyForStart is called once
			// the first three sprites exist.
			Pav08Util.PrepareForStart();

            while (!Pav08Util.IsReadyAtlas(_startUpAtlas)) yield return 0;
            while (!Pav08Util.IsReadyTexture(_startUpTexture)) yield return 0;

            _background = this.Instantiate<Pav08Texture>();
            _background.Setup("Title/bg_ttl_top", 0.0f, 0.0f, (int)OrderEnum.Background);

            _age = this.Instantiate<Pav08Sprite>(ZennoVik.Component.Anchor.Side.BottomRight);
            _age.Setup("txt_age", "Pavilion08/Title/TitleCommon", -245.0f, 32.0f, (int)OrderEnum.Title1);
            _age.alpha = 0.0f;

            _title1 = this.Instantiate<Pav08Sprite>(ZennoVik.Component.Anchor.Side.TopCenter);
            _title1.Setup("img_ttl_logo_01", "Pavilion08/Title/TitleLogo", 0.0f, -100.0f, (int)OrderEnum.Title1);

            Pav08Util.ReadyForStart();

            // performed is set once the background, age text and first logo exist. There is no
            // yield until the one-second wait, so the other sprites and the buttons are created in
            // the same frame.
            performed = true;

            Pav08Sound.PlayVoice("VO_01_title");

			_title2 = this.Instantiate<Pav08Sprite> ( ZennoVik.Component.Anchor.Side.TopCenter );
			_title2.Setup ( "img_ttl_logo_02", "Pavilion08/Title/TitleLogo", 150.0f, -300.0f, (int)OrderEnum.Title2 );

			_child = this.Instantiate<Pav08Sprite> ();
			_child.Setup ( "img_ttl_char_ch", "Pavilion08/Title/TitleCommon", -450.0f, -500.0f, (int)OrderEnum.BoyAndGirl );

			_mama = this.Instantiate<Pav08Sprite> ();
			_mama.Setup ( "img_ttl_char_mom", "Pavilion08/Title/TitleCommon", 500.0f, -370.0f, (int)OrderEnum.BoyAndGirl );


            ZennoVik.Utility.UI.AppLink( this, 1, ZennoVik.UI.CommonLinks.AppLink.Mode.Icon, ZennoVik.Component.Anchor.Side.BottomRight, new Vector2 ( -160.0f, 160.0f ), new Vector2 ( 224.0f, 224.0f ), 10 );

			buttonStart = this.Instantiate<Pav08Sprite>(ZennoVik.Component.Anchor.Side.BottomCenter);
			buttonStart.Setup ( "btn_top_start", "Pavilion08/Title/TitleCommon", 0.0f, 450.0f, (int)OrderEnum.Button );
            // Starts invisible; the fade-in at the head of seqStartMain brings it up over 0.5 s.
            buttonStart.SetAlpha(0f);

			CASequence seqStartMain = new CASequence();
			seqStartMain.Add ( new CAFadeIn ( 0.5f ));

			// One swell cycle lasts 1.75 s: a 1.0 s pause, growth to DEFAULT_SWELL_SCALE_RATIO
			// over 0.5 s, then a return to scale 1 over 0.25 s, both scales taken against the
			// button's OrigScale.
			CASequence seqStartRep = new CASequence();
			seqStartRep.Add ( new CADelayTime ( 1.0f ));
			seqStartRep.Add ( new CAScale ( DEFAULT_SWELL_SCALE_RATIO, DEFAULT_SWELL_SCALE_RATIO, 0.5f, buttonStart.OrigScale ));
			seqStartRep.Add ( new CAScale ( 1.0f, 1.0f, 0.25f, buttonStart.OrigScale ));

			// The repeat is appended after the fade, so the swelling only begins once the button
			// has fully appeared.
			seqStartMain.Add ( new CARepeat ( seqStartRep, 0 ));
			buttonStart.ExecAction ( seqStartMain );

			// Collision and the tap callback are attached at once, so the start button can be
			// tapped while it is still fading in.
			buttonStart.SetCollision ();
			buttonStart.DidTapCallback = DidTapStartButton;

			_buttonInfo = this.Instantiate<Pav08Sprite> ( ZennoVik.Component.Anchor.Side.TopLeft );
			_buttonInfo.Setup ( "btn_top_info", "Pavilion08/Title/TitleCommon", 160.0f, -160.0f, (int)OrderEnum.Button );
			_buttonInfo.SetCollision ();
			_buttonInfo.DidTapCallback = DidTapInformationButton;
			_buttonParents = this.Instantiate<Pav08Sprite> ( ZennoVik.Component.Anchor.Side.TopRight );
			_buttonParents.Setup ( "btn_top_parents", "Pavilion08/Title/TitleCommon", -160.0f, -160.0f, (int)OrderEnum.Button );
			_buttonParents.SetCollision ();
			_buttonParents.DidTapCallback = DidTapForParentButton;
			_buttonMenuPanel = this.Instantiate<Pav08Sprite> ( ZennoVik.Component.Anchor.Side.BottomLeft );
			_buttonMenuPanel.Setup ( "btn_top_menu", "Pavilion08/Title/TitleCommon", 160.0f, 160.0f, (int)OrderEnum.Button );
			_buttonMenuPanel.SetCollision ();
			_buttonMenuPanel.DidTapCallback = DidTapMenuPanelButton;
			Pav08Sprite buttonAdvertise = this.Instantiate<Pav08Sprite> ( ZennoVik.Component.Anchor.Side.BottomLeft );
			buttonAdvertise.Setup ( "btn_top_recommend", "Pavilion08/Title/TitleCommon", 420.0f, 160.0f, (int)OrderEnum.Button );
			buttonAdvertise.SetCollision ();
			buttonAdvertise.DidTapCallback = DidTapAdvertiseButton;

            // After a one-second pause, a debug panel is added in debug builds and then the splash
            // container is hidden.
            yield return new WaitForSeconds(1.0f);

            if (Debug.isDebugBuild)
                this.Instantiate<Common.Debug.DebugPanel>();

            this.Root().HideContainer<ZennoVik.UI.Splash.Container>();
		}

        void DidTapStartButton(TapGesture gesture, Pav08Sprite self)
        {
			FlurryManager.logEvent("Action:Tap:Pavilion08:Start");
			// hide alvitro ui
			ValraDex.AlvitroGlobal.ShowSDKUI(false);

            // Disabling the collider stops a second tap from starting StartGame again while its
            // one-second delay runs.
            buttonStart.GetComponent<Collider2D>().enabled = false;
            Pav08Sound.StopVoice();
			// Started by name, so StartGame must stay a method of this component with exactly that
			// name.
			StartCoroutine("StartGame");
        }

        void DidTapInformationButton(TapGesture gesture, Pav08Sprite self)
        {
			FlurryManager.logEvent("Action:Tap:Pavilion08:Information");
            this.Root().ShowContainer<S00_Information.Container>();
        }

		void DidTapForParentButton(TapGesture gesture, Pav08Sprite self)
        {
			FlurryManager.logEvent("Action:Tap:Pavilion08:ForParent");
            this.Root().ShowContainer<S00_ForParent.Container>();
        }

		void DidTapAdvertiseButton(TapGesture gesture, Pav08Sprite self)
		{
			FlurryManager.logEvent("Action:Tap:Pavilion08:Recommend");
			// The advertise container is shown only from inside the delegate handed to ChildLock,
			// not directly.
			ZennoVik.Utility.UI.ChildLock( delegate() {
				this.Root().ShowContainer<Controller.Pavilion08.S00_Advertise.Container>();
			});
		}

		public IEnumerator StartGame()
		{
			Pav08Sound.PlayOneShotSE("SE_00_button");
			yield return new WaitForSeconds(1.0f);
			StartDownLoad();
		}

		/// <summary>
		/// Calls BeforeSceneChange, then shows the download container. pavilionName is set
		/// afterwards, on the instance GetContainer returns.
		/// </summary>
		public void StartDownLoad ()
		{
			Pav08Util.BeforeSceneChange();
			this.Root().ShowContainer<Controller.Pavilion08.S00_Download.Container>();
			this.Root ().GetContainer<Controller.Pavilion08.S00_Download.Container>().pavilionName = "Pavilion08";
		}

		void DidTapMenuPanelButton(TapGesture gesture, Pav08Sprite self)
		{
			// The menu shows once its data is stored: the server's, or the bundled copy when there is none.
			StartCoroutine ( ZennoVik.UI.Menu.Container.Retrieve ( delegate ( bool result ) {
				if ( !result ) StartCoroutine ( ZennoVik.UI.Menu.Container.RetrieveFromStreamingAssets () );
			}));
			// The menu container is shown at once, without waiting for either retrieval coroutine
			// to finish.
			this.Root().ShowContainer<ZennoVik.UI.Menu.Container>();
		}
	}
}
