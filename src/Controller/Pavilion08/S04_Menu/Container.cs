/*
 * Runs the dish-selection screen, with three banners in a row. Croquette and meatball carry lock
 * overlays that follow the premium auth state. Perform waits for the listed atlases and texture
 * and builds the sprites. It attaches each tap handler only once that banner's image has loaded,
 * then opens selection 3.5 s later and starts the cycling finger guide. The first accepted tap
 * stores the dish in Pav08Storage, draws a frame over that banner and runs NextScene, which
 * switches to the mix container. Roulette is a timed random alternative that writes the same
 * storage field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using UnityEngine;
using Controller.Pavilion08;
using Controller.Alvitro;

namespace Controller.Pavilion08.S04_Menu
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// <summary>
		/// The ordinals are passed as the last Setup argument, so Background is 0 and Finger is 6.
		/// </summary>
		private enum OrderEnum
		{
			Background,
			Karaage,
			Meatball,
			Croquette,
			Frame,
			Mama,
			Finger,
		}

		private Pav08Texture _background;
		private Pav08Sprite _button;
		private Pav08Sprite _karaage;
		private Pav08Sprite _croquette;
		private Pav08Sprite _meatball;
		private Pav08Sprite _selectFrame;
		private Pav08Sprite _mama;
		private AlvitroLock _croquetteLock;
		private AlvitroLock _meatballLock;
		private bool alvitroLockFlag = false;

		private Pav08Sprite _finger;
		private enum StepEnum
		{
			Invalid,
			Select,
		}

		/// <summary>
		/// Roulette keeps moving its frame while this stays false.
		/// </summary>
		bool _rouletteStop = false;
		/// <summary>
		/// Banner index 0 to 2, written by both Roulette and FingerGuide.
		/// </summary>
		int _currentRoulette = 0;
		/// <summary>
		/// Highest index, so there are three positions: 0, 1 and 2.
		/// </summary>
		int _maxRoulette = 2; // from 0

		/// <summary>
		/// SelectMenu accepts taps only in Select, and it sets the step back to Invalid at once, so
		/// a second tap is ignored.
		/// </summary>
		StepEnum _step = StepEnum.Invalid;

		List<string> _startUpAtlas = new List<string>()
		{
			"Pavilion08/Menu/MenuImg",
			"Pavilion08/Common/CommonMama",
			"Pavilion08/Common/CommonMamaNavi",
			"Pavilion08/Mix/MixCommon",
		};
		List<string> _startUpTexture = new List<string>()
		{
			"Background/bg_pro_slct",
		};

	
		/// <summary>
		/// True (premium) hides both locks. It runs once during setup and again on every AuthEvent.
		/// </summary>
		public void AlvitroAuthCallback (bool value)
		{
			_croquetteLock.gameObject.SetActive (!value);
			_meatballLock.gameObject.SetActive (!value);
		}

		public override void Prepare()
		{
			this.Root().keyEventManager.RegisterKeyUpEvent (this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);
			
			prepareDelegate += delegate(){
				return true;
			};
	
			base.Prepare();
			

			#region PlayBGM
			Pav08Sound.PlayBGM("BGM_bentocook", 0.4f);
			#endregion
		}

		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine (base.Perform ());	

			#region PrepareMenu
			Pav08Util.PrepareForStart();

			// Polled once per frame; sprites created before loading finishes would have no atlas.
			while(!Pav08Util.IsReadyAtlas (_startUpAtlas))
				yield return 0;
			
			while(!Pav08Util.IsReadyTexture (_startUpTexture))
				yield return 0;
			
			_background = this.Instantiate<Pav08Texture>();
			_background.Setup("Background/bg_pro_slct", 0, 0, (int)OrderEnum.Background);
			
			_karaage = this.Instantiate<Pav08Sprite>();
			_karaage.Setup("img_pro_ma01_bnr", "Pavilion08/Menu/MenuImg", -590f, 212f, (int)OrderEnum.Karaage);
			// Collision and the tap handler are attached only after the image loads.
			_karaage.SetOnEndOfLoadImageDelegate (delegate() {
				_karaage.SetCollision();
				_karaage.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self){
					SelectMenu(Pav08Storage.MainDishEnum.Karaage);
				};
			});

			_croquette = this.Instantiate<Pav08Sprite>();
			_croquette.Setup("img_pro_ma02_bnr", "Pavilion08/Menu/MenuImg", 0.0f, 212f, (int)OrderEnum.Croquette);
			_croquetteLock = this.Instantiate<AlvitroLock>();
			_croquetteLock.parent = _croquette;

			_croquette.SetOnEndOfLoadImageDelegate (delegate() {
				_croquette.SetCollision();
				_croquette.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self){
					// A non-premium tap only starts Auth; the outcome reaches the locks through
					// AuthEvent.
					if(!ValraDex.AlvitroHelper.IsPremiumAccount){
						ValraDex.AlvitroHelper.Auth();
					}else{
						SelectMenu(Pav08Storage.MainDishEnum.Croquette);
					}
				};	
			});
			
			_meatball = this.Instantiate<Pav08Sprite>();
			_meatball.Setup("img_pro_ma03_bnr", "Pavilion08/Menu/MenuImg", 590f, 212f, (int)OrderEnum.Meatball);
			_meatballLock = this.Instantiate<AlvitroLock>();
			_meatballLock.parent = _meatball;
			_meatball.SetOnEndOfLoadImageDelegate (delegate() {
				_meatball.SetCollision();
				_meatball.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self){
					if(!ValraDex.AlvitroHelper.IsPremiumAccount){
						ValraDex.AlvitroHelper.Auth();
					}else{
						SelectMenu(Pav08Storage.MainDishEnum.MeatBall);
					}
				};	
			});		

			// Syncs the locks with the current state before subscribing to later changes.
			AlvitroAuthCallback (ValraDex.AlvitroHelper.IsPremiumAccount);
			
			ValraDex.AlvitroHelper.AuthEvent += AlvitroAuthCallback;
				

			
			_mama = this.Instantiate<Pav08Sprite>();
			_mama.Setup("img_nav_guid", "Pavilion08/Common/CommonMamaNavi", 650.0f, -340.0f, (int)OrderEnum.Mama);
			Pav08Util.ReadyForStart();
			#endregion

			#region PlayMama
			Pav08Sound.PlayVoice("VO_13_cookbiggest");
			#endregion
			performed = true;
			// Taps during these 3.5 s are dropped by SelectMenu's step check.
			yield return new WaitForSeconds(3.5f);
			_step = StepEnum.Select;
			base.StartCoroutine("FingerGuide");
		}

		public IEnumerator Roulette()
		{
			// Range(0, 100) yields 0 to 99; modulo 3 picks the start banner, e.g. 47 gives 2.
			_currentRoulette = UnityEngine.Random.Range(0, 100);
			_currentRoulette = (_currentRoulette % (_maxRoulette + 1));
			float dX = 590f;
			Vector2 basePos = new Vector2(-590f, 212f);

			_selectFrame = this.Instantiate<Pav08Sprite>();
			_selectFrame.Setup("img_pro_bnr_frame", "Pavilion08/Menu/MenuImg", 590f, 212f, (int)OrderEnum.Frame);

			while(!_rouletteStop)
			{
				// x = -590 + 590 * index, so 0, 1 and 2 land at -590, 0 and 590, the banner x
				// values.
				_selectFrame.Setup("img_pro_bnr_frame", "Pavilion08/Menu/MenuImg", basePos.x + dX * _currentRoulette, basePos.y, (int)OrderEnum.Frame);

				_currentRoulette++;

				if (_currentRoulette > _maxRoulette)
			    {
				    _currentRoulette = 0;
			    }

			    yield return new WaitForSeconds(0.25f);
			}
			// The index has already been advanced past the last drawn position. This same index
			// picks the dish: 0 is Karaage, 1 is Croquette, anything else is MeatBall.
			_selectFrame.Setup("img_pro_bnr_frame", "Pavilion08/Menu/MenuImg", basePos.x + dX * _currentRoulette, basePos.y, (int)OrderEnum.Frame);

			if (_currentRoulette == 0)
			{
				Pav08Storage.Instance.Maindish = Pav08Storage.MainDishEnum.Karaage;
			}
			else if (_currentRoulette == 1)
			{
				Pav08Storage.Instance.Maindish = Pav08Storage.MainDishEnum.Croquette;
			}
			else
			{
				Pav08Storage.Instance.Maindish = Pav08Storage.MainDishEnum.MeatBall;
			}
	
		}

		/// <summary>
		/// Moves the finger one banner every 0.75 s at y 100 and loops forever. SelectMenu stops it
		/// by name, which works because Perform starts it by name.
		/// </summary>
		public IEnumerator FingerGuide()
		{
			float dX = 590f;
			Vector2 basePos = new Vector2(-590f, 100f);
			_currentRoulette = 0;

			_finger = this.Instantiate<Pav08Sprite>();
			_finger.Setup("icn_ck_finger", "Pavilion08/Mix/MixCommon", basePos.x, basePos.y, (int)OrderEnum.Finger);

			while(true)
			{
				_finger.Setup("icn_ck_finger", "Pavilion08/Mix/MixCommon", basePos.x + dX * _currentRoulette, basePos.y, (int)OrderEnum.Finger);

				_currentRoulette++;

				if (_currentRoulette > _maxRoulette)
			    {
				    _currentRoulette = 0;
			    }

			    yield return new WaitForSeconds(0.75f);
			}
		}

		public void SelectMenu(Pav08Storage.MainDishEnum e)
		{
			if (_step != StepEnum.Select) return;
			_step = StepEnum.Invalid;

			Pav08Storage.Instance.Maindish = e;
			base.StopCoroutine("FingerGuide");
			if (_finger != null)
				_finger.Delete();
			float dX = 590f;
			Vector2 basePos = new Vector2(-590f, 212f);

			_selectFrame = this.Instantiate<Pav08Sprite>();
			// The dish's integer value is used as the banner index, e.g. 1 gives x 0.
			_selectFrame.Setup("img_pro_bnr_frame", "Pavilion08/Menu/MenuImg", basePos.x + dX * (int)e, basePos.y, (int)OrderEnum.Frame);

			base.StartCoroutine("NextScene");
		}

		public IEnumerator NextScene()
		{
			#region EffectAfterSelectComplete
			// About 5 s of sound and waiting pass before the scene switch.
			Pav08Sound.PlaySE("SE_00_roulettestop");
			yield return new WaitForSeconds(1.5f);
			#endregion
			
			Pav08Sound.PlayVoice("VO_15_slotselect");
			yield return new WaitForSeconds(3.5f);
			
			Pav08Util.BeforeSceneChange();
			this.Root().ToggleContainer<Controller.Pavilion08.S05_Mix.Container,Container>();
		}

	}
}
