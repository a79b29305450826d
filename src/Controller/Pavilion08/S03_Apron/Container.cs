/*
 * Runs the apron choice as a drag and drop. Pressing one of five apron icons records its id (1 to
 * 5) as a pending choice and creates a half-transparent ghost copy that follows the finger.
 * Releasing over the character commits the pending id, draws the matching apron image over the
 * character and brings in the mother sprite. Releasing over an icon or the background only clears
 * the pending choice. Releasing over the mother with nothing pending stores the chosen apron type
 * and toggles to the menu screen. Update hides the pointing-finger guide and removes a leftover
 * ghost once the mouse button is up.
 */
using UnityEngine;
using System.Collections;
using ZennoVik;
using System.Collections.Generic;
using Controller.Pavilion08.S04_Menu;

namespace Controller.Pavilion08.S03_Apron
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		private enum OrderEnum
		{
			Background,
			ApronPanel,
			Character,
			ChangeableApronBase,
			SelectableAprons,
			Ghost,
			Finger,
		};

		private Pav08Texture _background;
        private Pav08Sprite _backgroundCollider;
		private Pav08Sprite _character;
		private Pav08Sprite _apronbase;

		private Pav08Sprite _apron1;
		private Pav08Sprite _apron2;
		private Pav08Sprite _apron3;
		private Pav08Sprite _apron4;
		private Pav08Sprite _apron5;
		private Pav08Sprite _mama;

		/// <summary>
		/// Id of the apron being dragged, 1 to 5, or 0 when no drag is pending. A finger-up over an
		/// icon, the background, the character or the mother resets it to 0.
		/// </summary>
		private int _preSelectedApron;
		/// <summary>
		/// Id of the apron last dropped on the character, or 0 before any drop. This is the value
		/// stored as ApronType.
		/// </summary>
		private int _selectedApron;
		/// <summary>
		/// Translucent copy of the pressed icon that tracks the finger. At most one exists, since
		/// CreateGhost does nothing while this is set.
		/// </summary>
		private Pav08Sprite _ghost;

        /// <summary>
        /// Atlas and image of the pressed icon. They are set on finger-down and cleared by
        /// DeleteGhost, and CreateGhost needs both to be non-empty.
        /// </summary>
        private string _currentAtlasName;
        private string _currentImgName;

        private Pav08Sprite _finger;

        private List<string> _startUpAtlas = new List<string> {
            "Pavilion08/Apron/ApronIcon",
            "Pavilion08/Apron/ApronImg",
            "Pavilion08/Apron/ApronImg2",
            "Pavilion08/Apron/ApronImg3",
            "Pavilion08/Common/CommonMamaNavi",
            "Pavilion08/Prologue/PrologueChar",
			"Pavilion08/Mix/MixCommon",            
        };

        private List<string> _startUpTexture = new List<string> {
            "Background/bg_pro_slct"
        };

        /// <summary>
        /// Set by Update once the button is seen held while a ghost exists. The release frame can
        /// then delete the ghost even when no sprite's finger-up handler ran.
        /// </summary>
        private bool isFailSafeActive;

		public Container()
		{
		}

		public override void Prepare()
		{
			this.Root ().keyEventManager.RegisterKeyUpEvent ( this, KeyCode.Escape, this.Root().confirmBackToTitle<Container> );
			prepareDelegate += delegate {
                return true;
            };
			base.Prepare();
		}

		override public IEnumerator Perform ()
		{
			yield return StartCoroutine ( base.Perform () );

			Pav08Util.PrepareForStart();

            while (!Pav08Util.IsReadyAtlas(_startUpAtlas)) yield return 0;
            while (!Pav08Util.IsReadyTexture(_startUpTexture)) yield return 0;

            _background = this.Instantiate<Pav08Texture>();
            _background.Setup("Background/bg_pro_slct", 0.0f, 0.0f, (int)OrderEnum.Background );
            // The background gets collision so that a release over empty space still clears the
            // pending choice and the ghost, and moves over it keep the ghost following.
            _background.SetCollision();
            _background.DidFingerUpCallback += DidFingerUpApron;
            _background.DidFingerUpCallback += DidFingerUpDeleteGhost;
            _background.DidFingerMoveCallback += DidFingerMoveGhost;

			_apron1 = this.Instantiate<Pav08Sprite>();
			_apron1.Setup ( "icn_pro_apron_01", "Pavilion08/Apron/ApronIcon", -707.0f, 439.0f, (int)OrderEnum.SelectableAprons );
			// Collision and finger handlers are attached only after the icon image finishes
			// loading, so an icon cannot be pressed before then. On finger-down, the id handler
			// runs first and the ghost is then created from this icon's names.
			_apron1.SetOnEndOfLoadImageDelegate ( delegate() {
				_apron1.SetCollision(200.0f, 200.0f);
				_apron1.DidFingerDownCallback += DidFingerDownApron1;
				_apron1.DidFingerDownCallback += delegate ( FingerDownEvent ev, Pav08Sprite self) {
					_currentAtlasName = _apron1.atlasName;
					_currentImgName = _apron1.imageName;
					CreateGhost();
				};
				_apron1.DidFingerUpCallback += DidFingerUpApron;
				_apron1.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_apron1.DidFingerMoveCallback += DidFingerMoveGhost;                
			} );

			_apron2 = this.Instantiate<Pav08Sprite>();
			_apron2.Setup ( "icn_pro_apron_02", "Pavilion08/Apron/ApronIcon", -353.0f, 439.0f, (int)OrderEnum.SelectableAprons );
			_apron2.SetOnEndOfLoadImageDelegate ( delegate() {
				_apron2.SetCollision(200.0f, 200.0f);
				_apron2.DidFingerDownCallback += DidFingerDownApron2;
				_apron2.DidFingerDownCallback += delegate ( FingerDownEvent ev, Pav08Sprite self) {
					_currentAtlasName = _apron2.atlasName;
					_currentImgName = _apron2.imageName;
					CreateGhost();
				};
				_apron2.DidFingerUpCallback = DidFingerUpApron;
				_apron2.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_apron2.DidFingerMoveCallback += DidFingerMoveGhost;
			} );

			_apron3 = this.Instantiate<Pav08Sprite>();
			_apron3.Setup ( "icn_pro_apron_03", "Pavilion08/Apron/ApronIcon", 0.0f, 439.0f, (int)OrderEnum.SelectableAprons );
			_apron3.SetOnEndOfLoadImageDelegate ( delegate() {
				_apron3.SetCollision(200.0f, 200.0f);
				_apron3.DidFingerDownCallback += DidFingerDownApron3;
				_apron3.DidFingerDownCallback += delegate ( FingerDownEvent ev, Pav08Sprite self) {
					_currentAtlasName = _apron3.atlasName;
					_currentImgName = _apron3.imageName;
					CreateGhost();
				};
				_apron3.DidFingerUpCallback = DidFingerUpApron;
				_apron3.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_apron3.DidFingerMoveCallback += DidFingerMoveGhost;
			} );

			_apron4 = this.Instantiate<Pav08Sprite>();
			_apron4.Setup ( "icn_pro_apron_04", "Pavilion08/Apron/ApronIcon", 353.0f, 439.0f, (int)OrderEnum.SelectableAprons );
			_apron4.SetOnEndOfLoadImageDelegate ( delegate() {
				_apron4.SetCollision(200.0f, 200.0f);
				_apron4.DidFingerDownCallback += DidFingerDownApron4;
				_apron4.DidFingerDownCallback += delegate ( FingerDownEvent ev, Pav08Sprite self) {
					_currentAtlasName = _apron4.atlasName;
					_currentImgName = _apron4.imageName;
					CreateGhost();
				};
				_apron4.DidFingerUpCallback = DidFingerUpApron;
				_apron4.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_apron4.DidFingerMoveCallback += DidFingerMoveGhost;
			} );

			_apron5 = this.Instantiate<Pav08Sprite>();
			_apron5.Setup ( "icn_pro_apron_05", "Pavilion08/Apron/ApronIcon", 707.0f, 439.0f, (int)OrderEnum.SelectableAprons );
			_apron5.SetOnEndOfLoadImageDelegate ( delegate() {
				_apron5.SetCollision(200.0f, 200.0f);
				_apron5.DidFingerDownCallback += DidFingerDownApron5;
				_apron5.DidFingerDownCallback += delegate ( FingerDownEvent ev, Pav08Sprite self) {
					_currentAtlasName = _apron5.atlasName;
					_currentImgName = _apron5.imageName;
					CreateGhost();
				};
				_apron5.DidFingerUpCallback = DidFingerUpApron;
				_apron5.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_apron5.DidFingerMoveCallback += DidFingerMoveGhost;
			} );

			_character = this.Instantiate<Pav08Sprite>();
			_character.Setup ("img_char_ch_03", "Pavilion08/Prologue/PrologueChar", 0.0f, -194.0f, (int)OrderEnum.Character);
			// The 4000 x 900 box makes a wide drop band around the character. DidFingerUpCharacter
			// is added before DidFingerUpDeleteGhost, so the drop is handled before the ghost is
			// removed.
			_character.SetOnEndOfLoadImageDelegate ( delegate() {
				_character.SetCollision(4000.0f,900.0f);
				_character.DidFingerUpCallback += DidFingerUpCharacter;
				_character.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_character.DidFingerMoveCallback = DidFingerMoveGhost;
			} );

            // Starts the guide loop by name; the loop has no exit of its own.
            StartCoroutine("FingerGuide");

            Pav08Util.ReadyForStart();

			Pav08Sound.PlayVoice("VO_10_choiceapron");

			performed = true;
		}
		public IEnumerator FingerGuide()
		{
            // The guide finger travels from (0, 200) down to (0, -300) in 1 s, moving downward
            // toward the character at y -194.
            Vector2 fingerPosFrom = new Vector2(0.0f, 200.0f);
            Vector2 fingerPosTo = new Vector2(0.0f, -300.0f);
            float duration = 1.0f;
			_finger = this.Instantiate<Pav08Sprite>();
			_finger.Setup ( "icn_ck_finger", "Pavilion08/Mix/MixCommon", fingerPosFrom.x, fingerPosFrom.y, (int)OrderEnum.Finger );

			var motion = new CAMoveTo(fingerPosTo.x, fingerPosTo.y, duration);

			_finger.SetOnEndOfLoadImageDelegate(delegate {
				_finger.ExecAction ( motion );
			});

			// Each frame checks the current move. When it has finished, the finger is put at x
			// 10000 for 0.5 s, returned to the start point and sent along a fresh CAMoveTo.
			while (true)
			{
				if ( motion.IsFinished )
				{
					motion = new CAMoveTo(fingerPosTo.x, fingerPosTo.y, duration);
					_finger.SetPos ( 10000.0f, 0.0f);
					yield return new WaitForSeconds ( 0.5f );
					_finger.SetPos ( fingerPosFrom.x, fingerPosFrom.y);
					_finger.ExecAction ( motion );
				}
				yield return 0;
			}
		}

        void Update()
        {
            // Input.GetMouseButton(0) is polled directly, so any press anywhere hides the guide.
            // Once an apron is committed (_selectedApron non-zero), the guide stays hidden.
            if (Input.GetMouseButton(0) || _selectedApron != 0)
            {
                if (_finger)
                    _finger.SetAlpha(0.0f);
            }
            else
            {
                if (_finger)
                    _finger.SetAlpha(1.0f);
            }

            // Example: press an icon (the ghost is created), drag, then release where no finger-up
            // handler runs. A frame while the button is held sets isFailSafeActive, and the first
            // frame after release deletes the ghost and clears the flag.
            if ( Input.GetMouseButton(0) && _ghost && !isFailSafeActive )
                isFailSafeActive = true;

            if ( !Input.GetMouseButton(0) && _ghost && isFailSafeActive)
            {
                isFailSafeActive = false;
                DeleteGhost();
            }
        }

		public void PreSelectApron ( int id, Vector2 pos )
		{
			// The first pressed icon wins: any further press is ignored until CancelDragAction
			// resets the id to 0.
			if ( 0 != _preSelectedApron )
				return;
			_preSelectedApron = id;
		}

		public void DidFingerDownApron1( FingerDownEvent ev, Pav08Sprite self)
		{
			PreSelectApron(1, ev.Position);
		}

		public void DidFingerDownApron2( FingerDownEvent ev, Pav08Sprite self)
		{
			PreSelectApron(2, ev.Position);
		}

		public void DidFingerDownApron3( FingerDownEvent ev, Pav08Sprite self)
		{
			PreSelectApron(3, ev.Position);
		}

		public void DidFingerDownApron4( FingerDownEvent ev, Pav08Sprite self)
		{
			PreSelectApron(4, ev.Position);
		}

		public void DidFingerDownApron5( FingerDownEvent ev, Pav08Sprite self)
		{
			PreSelectApron(5, ev.Position);
		}

		public void CreateMama ()
		{
			// The mother is created only once; later drops on the character reuse the existing
			// sprite.
			if ( _mama )
			    return;
			_mama = this.Instantiate<Pav08Sprite>();
			// The mother starts at y -1000 and, once loaded, slides up to y -340 in 0.2 s. Its 400
			// x 858 box is shifted 80 units along x from the sprite's center.
			_mama.Setup ( "img_nav_next", "Pavilion08/Common/CommonMamaNavi", 650.0f, -1000.0f, (int)OrderEnum.Character );
			_mama.SetOnEndOfLoadImageDelegate ( delegate() {
				_mama.SetCollision(400.0f, 858.0f);
				_mama.boxColliderCenter = new Vector3(80f, 0f, 0f);
				_mama.DidFingerUpCallback += DidFingerUpMama;
				_mama.DidFingerUpCallback += DidFingerUpDeleteGhost;
				_mama.DidFingerMoveCallback += DidFingerMoveGhost;
				_mama.ExecAction ( new CAMoveTo ( 650.0f, -340.0f, 0.2f ));
			} );
		}

		/// <summary>
		/// Attached to the background and every icon, so a release anywhere but the character or
		/// the mother drops the pending choice.
		/// </summary>
		public void DidFingerUpApron( FingerUpEvent ev, ZennoVik.Component.Base self )
		{
			CancelDragAction ();
		}

		public void CancelDragAction ()
		{
			_preSelectedApron = 0;
		}

		public void DidFingerUpCharacter( FingerUpEvent ev, ZennoVik.Component.Base self )
		{
			// A release with nothing pending is ignored, such as a tap on the character without a
			// drag.
			if ( 0 == _preSelectedApron )
				return;

			// A second drop replaces the first: the earlier apron image is deleted before the new
			// one is built.
			if ( 0 != _selectedApron )
				_apronbase.Delete ();
            Pav08Sound.PlayOneShotSE("SE_11_apron");
            _selectedApron = _preSelectedApron;
			Pav08Sound.PlayVoice("VO_11_apronfix");
			_apronbase = this.Instantiate<Pav08Sprite>();
			string imageAtlas = string.Empty;
			// The atlas depends on the id: 1 or 2 use ApronImg, 3 or 4 use ApronImg2, and any
			// other id uses ApronImg3. Example: id 3 gives image img_pro_apron_03 from ApronImg2.
			if ( 1 == _selectedApron || 2 == _selectedApron )
			{
				imageAtlas = "Pavilion08/Apron/ApronImg";
			}
            else if ( 3 == _selectedApron || 4 == _selectedApron )
            {
                imageAtlas = "Pavilion08/Apron/ApronImg2";
            }
            else
            {
                imageAtlas = "Pavilion08/Apron/ApronImg3";
            }

			_apronbase.Setup ( "img_pro_apron_0"+_selectedApron, imageAtlas, 0.0f, -194.0f, (int)OrderEnum.ChangeableApronBase );
			CancelDragAction ();

			// CreateMama is reached only after a successful drop, so the mother, and with it the
			// way to the next screen, exists only once _selectedApron is non-zero.
			CreateMama ();
		}

		public void DidFingerUpMama( FingerUpEvent ev, Pav08Sprite self )
		{
			// Dropping an apron on the mother only cancels the drag; a plain tap is needed to move
			// on.
			if ( 0 != _preSelectedApron )
			{
                CancelDragAction();
                return;
			}

			Pav08Sound.PlayOneShotSE("SE_00_nexttogo2");
			_mama.RemoveCollision ();
			// The id is cast straight to ApronTypeEnum, so ids 1 to 5 must line up with that
			// enum's values.
			Pav08Storage.Instance.ApronType = (Pav08Storage.ApronTypeEnum)_selectedApron;
			Pav08Util.BeforeSceneChange();
			this.Root ().ToggleContainer<Controller.Pavilion08.S04_Menu.Container, Container>();
		}

        public void CreateGhost()
        {
            if (!string.IsNullOrEmpty(_currentImgName) &&
                0 < _currentImgName.Length &&
                !string.IsNullOrEmpty(_currentAtlasName) &&
                0 < _currentAtlasName.Length &&
                _ghost == null)
            {
                _ghost = this.Instantiate<Pav08Sprite>();
                // Placed at x -10000 until DidFingerMoveGhost first moves it under the finger.
                _ghost.Setup(_currentImgName, _currentAtlasName, -10000.0f, 0.0f, (int)OrderEnum.Ghost);
                _ghost.alpha = 0.5f;
            }
        }

        public void DeleteGhost()
        {
            if (null != _ghost)
            {
                _ghost.Delete();
                // Clearing the names means a new ghost needs another finger-down on an icon.
                _currentAtlasName = null;
                _currentImgName = null;
            }
        }

        public void DidFingerDownCreateGhost()
        {
            CreateGhost();
        }

        public void DidFingerUpDeleteGhost(FingerUpEvent ev, ZennoVik.Component.Base self)
        {
            DeleteGhost();
        }

        public void DidFingerMoveGhost(FingerMotionEvent ev, ZennoVik.Component.Base self)
        {
            if (_ghost)
            {
                // The finger's screen position is converted to world space through the Root/Camera
                // camera, then into this container's local space, so the ghost sits under the
                // finger.
                _ghost.position = gameObject.transform.InverseTransformPoint(GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position));
            }
        }
	}
}
