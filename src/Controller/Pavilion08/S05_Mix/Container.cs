/*
 * Runs the mixing step for the dish stored by the menu screen. That dish decides which bowl and
 * mix atlases Perform waits for. Dragging one of four ingredient icons shows a half-transparent
 * ghost that follows the pointer. Dropping it on the bowl adds the ingredient only if it is the
 * next one in order; otherwise an NG sound plays. After the fourth, the icon panel slides away and
 * a finger circles the bowl. Side-to-side drags across the bowl's centre swap in mix images until
 * the sixth image starts the move to the deep-fry container. _step, _matCount, _currentMatIndex
 * and _ghost are shared by the coroutines and the finger handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;

namespace Controller.Pavilion08.S05_Mix
{
	public class Container : ZennoVik.Component.Container, IBase
	{
		private enum OrderEnum
		{
			Background,
			Bowl,
			BowlContent,
			MatBase,
			Mat,
			/// <summary>
			/// Mat icons use 4 + i, that is 4 to 7, so BowlMask (10), Ghost (11) and Finger (12)
			/// all sort past them.
			/// </summary>
			BowlMask = 10,
			Ghost,
			Finger,
		}

		private enum StepEnum
		{
			Invalid,
			MatIn,
			MixWait,
			Mix,
			NextScene,
		}

		private Pav08Texture _background;
		private Pav08Sprite _bowl;
		private Pav08Sprite _bowlMask;
		private List<Pav08Sprite> _bowlContent = new List<Pav08Sprite>();
		private Pav08Sprite _matBase;
		private Pav08Sprite _ghost;

		private Pav08Sprite _finger;
		private CAMoveTo _fingerMotion;

		private StepEnum _step = StepEnum.Invalid;

		Pav08Storage.MainDishEnum _menu;

		List<string> _startUpAtlas = new List<string>()
		{
			"Pavilion08/Mix/MixCommon",
		"Pavilion08/Mix/MixMat",
		};
		List<string> _startUpTexture = new List<string>()
		{
			"Background/bg_ck_counter",
		};
		Vector2 _lastPosition;
		
		string _currentImageName;
		/// <summary>
		/// -1 means no icon is held; a finger down on an icon sets its index.
		/// </summary>
		int _currentMatIndex = -1;

		/// <summary>
		/// Number of ingredients already added, and also the index of the one that must come next.
		/// </summary>
		int _matCount;
		/// <summary>
		/// Counts crossings of the bowl's centre; every second crossing loads the next mix image.
		/// </summary>
		int _mixCount;
		string _bowlContentAtlas;
		List<string> _matImgNames;
		List<string> _addMatVoice;
		List<string> _bowlContentImg;
		List<string> _bowlMixImg;
		List<string> _bowlMixImgAtlas;
		List<Pav08Sprite> _matSprList = new List<Pav08Sprite>();

		public override void Prepare ()
		{
			this.Root().keyEventManager.RegisterKeyUpEvent (this, KeyCode.Escape, this.Root().confirmBackToTitle<Container>);
			
			#region AttachBoxCollider
			prepareDelegate += delegate(){
				return true;
			};
			BoxCollider col = gameObject.AddComponent<BoxCollider>();
			col.center = new Vector3(0, 0, 0);
			col.size = new Vector3(2272f, 1536f, 1f);
			#endregion
			// Read in Prepare, so the menu screen must store the dish before this container is
			// toggled in.
			_menu = Pav08Storage.Instance.Maindish;
			
			#region LoadResource
			_matImgNames = Pav08Storage.GetMixMatImgNames();
			_addMatVoice = Pav08Storage.GetMixMatVoice();
			_bowlContentImg = Pav08Storage.GetMixBowlContentImg();
			_bowlMixImg = Pav08Storage.GetMixBowlMixImg();
			_bowlContentAtlas = Pav08Storage.GetMixBowlContentAtlas();	
			_bowlMixImgAtlas = Pav08Storage.GetMixBowlMixImgAtlas();	
			// Only the selected dish's four atlases are added; any other value adds none.
			switch(_menu)
			{
			case Pav08Storage.MainDishEnum.Karaage: 
				_startUpAtlas.Add("Pavilion08/Mix/MixKaraageBowl"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixKaraageMix1"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixKaraageMix2"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixKaraageMix3"); 
				break;
			case Pav08Storage.MainDishEnum.Croquette: 
				_startUpAtlas.Add("Pavilion08/Mix/MixCroquetteBowl"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixCroquetteMix1"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixCroquetteMix2"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixCroquetteMix3"); 
				break;
			case Pav08Storage.MainDishEnum.MeatBall:
				_startUpAtlas.Add("Pavilion08/Mix/MixMeatballBowl"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixMeatballMix1"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixMeatballMix2"); 
				_startUpAtlas.Add("Pavilion08/Mix/MixMeatballMix3"); 
				break;
			default: break;

			}
			#endregion
			
			base.Prepare();
		}
		
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine (base.Perform ());
			
			#region SetupObject
			Pav08Util.PrepareForStart();
			while(!Pav08Util.IsReadyAtlas (_startUpAtlas))	yield return 0;
			while(!Pav08Util.IsReadyTexture (_startUpTexture))	yield return 0;
			
			_background = this.Instantiate<Pav08Texture>();
			_background.Setup("Background/bg_ck_counter", 0, 0, (int)OrderEnum.Background);	
			
			_bowl = this.Instantiate<Pav08Sprite>();
			_bowl.Setup("img_ck_bowl", "Pavilion08/Mix/MixCommon", 0, -154f, (int)OrderEnum.Bowl);
			_bowl.SetOnEndOfLoadImageDelegate (delegate() {
				// The up callback is assigned first, which drops any earlier handler, so
				// DidFingerUpBowl runs before DidFingerUpGhostDelete clears the held index.
				_bowl.SetCollision(1500f, 1500f);
				_bowl.DidFingerMoveCallback += this.DidFingerMoveMix;
				_bowl.DidFingerMoveCallback += this.DidFingerMoveGhost;
				_bowl.DidFingerUpCallback = this.DidFingerUpBowl;
				_bowl.DidFingerUpCallback += this.DidFingerUpGhostDelete;
			});
			
			_bowlMask = this.Instantiate<Pav08Sprite>();
			_bowlMask.Setup("img_ck_bowl_msk", "Pavilion08/Mix/MixCommon", 0, -345f, (int)OrderEnum.BowlMask);
			// One slot per ingredient, indexed by _matCount; MixAnimation later replaces slot 0.
			_bowlContent.Add(this.Instantiate<Pav08Sprite>());
			_bowlContent.Add(this.Instantiate<Pav08Sprite>());
			_bowlContent.Add(this.Instantiate<Pav08Sprite>());
			_bowlContent.Add(this.Instantiate<Pav08Sprite>());

			_matBase = this.Instantiate<Pav08Sprite>(ZennoVik.Component.Anchor.Side.MiddleLeft);
			_matBase.Setup("img_ck_icn_area", "Pavilion08/Mix/MixCommon", 195f, 0, (int)OrderEnum.MatBase);

			SetupMixMat();
			Pav08Util.ReadyForStart();
			#endregion
			
			#region PlayMama
			Pav08Sound.PlayVoice("VO_00_mix");
			#endregion
			performed = true;
			// AddMat moves on to mixing only if the step is MatIn.
			yield return new WaitForSeconds(2.5f);
			_step = StepEnum.MatIn;
		}
		
		private void SetupMixMat()
		{
			// Icon y = 453 - 304 * i, giving 453, 149, -155 and -459.
			Vector2 baseMatPosition = new Vector2(195f, 453f);
			Vector2 matPositionOffset = new Vector2(0, - 304f);
			for (int i = 0 ; i < 4 ; i++)
			{
				// Copied so each closure keeps its own value, since the for variable is shared by
				// all iterations.
				int index = i;
				Pav08Sprite mat = this.Instantiate<Pav08Sprite>(ZennoVik.Component.Anchor.Side.MiddleLeft);
				
				mat.Setup( _matImgNames[i], "Pavilion08/Mix/MixMat", baseMatPosition.x + matPositionOffset.x * i, baseMatPosition.y + matPositionOffset.y * i, (int)OrderEnum.Mat + i);
				
				mat.SetOnEndOfLoadImageDelegate(delegate() {
					mat.SetCollision(200f, 200f);
					mat.DidFingerDownCallback += delegate(FingerDownEvent ev, Pav08Sprite self){
						_currentImageName = _matImgNames[index];
						_currentMatIndex = index;
						CreateGhost();
					};
					mat.DidFingerMoveCallback += this.DidFingerMoveGhost;
					mat.DidFingerUpCallback += this.DidFingerUpGhostDelete;
				});
				_matSprList.Add(mat);
			}
		}
		
		
		// Sequence
		public IEnumerator AddMat()
		{
			Pav08Sound.PlaySE("SE_00_OK");
			yield return new WaitForSeconds(0.1f);
			
			_bowlContent[_matCount].Setup( _bowlContentImg[_matCount], _bowlContentAtlas, 0, -154f, (int)OrderEnum.BowlContent);
			
			// For Karaage, the second and third ingredients reset the previous layer to alpha 1
			// and give it a CAAlpha toward 0; the first and fourth leave it.
			if (_menu == Pav08Storage.MainDishEnum.Karaage && _matCount != 3 && _matCount != 0)
			{
				_bowlContent[_matCount - 1].alpha = 1;
				_bowlContent[_matCount - 1].ExecAction(new CAAlpha(0, 1));
			}
			
			_bowlContent[_matCount].alpha = 0;
			_bowlContent[_matCount].ExecAction(new CAAlpha(1, 1));
			// Layers are pushed by 0, 1, 2 and 3, so later ingredients get a higher depth.
			_bowlContent[_matCount].depth += _matCount;
			
			// Removing the icon prevents a second drop; the increment makes the next index the
			// expected one.
			_matSprList[_matCount].Delete();
			_matCount++;
			
			if (_matCount == 2)
			{
				Pav08Sound.PlayVoice(_addMatVoice[0]);
				yield return new WaitForSeconds(3);
			}
			
			// Fourth ingredient: the panel moves 1000 left over 0.5 s, then Mix starts after 1 s.
			if (_matCount == 4 && _step == StepEnum.MatIn)
			{
				_step = StepEnum.MixWait;
				_matBase.ExecAction(new CAMoveTo(_matBase.PosX - 1000.0f
				                                 , _matBase.PosY, 0.5f));
				Pav08Sound.PlayVoice(_addMatVoice[1]);
				
				yield return new WaitForSeconds(1);
				base.StartCoroutine("Mix");
			}
			
		}
		
		
		public IEnumerator Mix()
		{	
			_finger = this.Instantiate<Pav08Sprite>();
			_finger.Setup("icn_ck_finger", "Pavilion08/Mix/MixCommon", 300f, 0, (int)OrderEnum.Ghost);
			
			// _step becomes Mix only after the finger image loads; until then DidFingerMoveMix
			// ignores moves.
			_finger.SetOnEndOfLoadImageDelegate (delegate() {
				_step = StepEnum.Mix;
				base.StartCoroutine("FingerMove");
			});
			yield return new WaitForSeconds(1.5f);
		}
		
		public IEnumerator FingerMove()
		{
			// A 300-radius circle at 120 degrees per second, one lap every 3 s, from (300, 0) to
			// (0, -300) after 0.75 s.
			float r = 300f;
			float degPerSec = 120;
			float currentDeg = 0;
			
			
			// Any yielded value other than the special wait objects just waits one frame.
			while(_finger == null){
				yield return 0.25f;
			}
			
			while(true)
			{
				// The loop ends once the step leaves Mix, as NextScene does.
				if( _step == StepEnum.Mix )
				{
					currentDeg += degPerSec * Time.deltaTime;
					if( currentDeg > 360 )
						currentDeg -= 360;
					
					float rad = Mathf.PI / 180.0f * currentDeg;
					Vector2 pos;
					pos.x = r * Mathf.Cos( rad );
					pos.y = r * -Mathf.Sin( rad );
					
					_finger.gameObject.transform.localPosition = new Vector3( pos.x, pos.y, _finger.gameObject.transform.localPosition.z );
					yield return 0;
				}
				else
					break;
				
			}
			yield return 0;
		}
		
		public IEnumerator NextScene()
		{
			// Set first, which stops FingerMove and makes DidFingerMoveMix return early.
			_step = StepEnum.NextScene;
			if( null != _finger )
				_finger.Delete();
			Pav08Sound.PlayVoice(_addMatVoice[2]);
			yield return new WaitForSeconds(2.5f);
			
			Pav08Util.BeforeSceneChange();
			this.Root().ToggleContainer<Controller.Pavilion08.S06_Deepfry.Container,Container>();
		}
		
		public void CreateGhost()
		{
			// Only one ghost exists at a time. It starts at x -10000 until the first move places
			// it.
			if(!string.IsNullOrEmpty(_currentImageName) && _ghost == null)
			{
				_ghost = this.Instantiate<Pav08Sprite>();
				_ghost.Setup(_currentImageName, "Pavilion08/Mix/MixMat", -10000, 0, (int)OrderEnum.Ghost);
				_ghost.alpha = 0.5f;
			}
		}
		public void DeleteGhost()
		{
			if(null != _ghost)
			{
				_ghost.Delete();
				_currentImageName = null;
			}
		}
		public void DidFingerMoveGhost(FingerMotionEvent ev, Pav08Sprite self)
		{
			if(_ghost)
			{
				// Converts the screen point through the camera at Root/Camera into this
				// container's local space.
				_ghost.position = this.gameObject.transform.InverseTransformPoint( GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position) );
			}
		}
		public void DidFingerUpGhostDelete(FingerEvent ev, Pav08Sprite self)
		{
			DeleteGhost();
			// 離したマットの番号を忘れる（ボウルでは DidFingerUpBowl の後に呼ばれる）
			_currentMatIndex = -1;
		}
		public void DidFingerUpBowl(FingerUpEvent ev, Pav08Sprite self)
		{
			if (_currentMatIndex == -1)
			{
				return;
			}
			
			// Only the next ingredient in order is accepted: with two already added, only icon 2
			// is accepted.
			if (_currentMatIndex == _matCount)
			{
				this.StartCoroutine("AddMat");
			}
			else
			{
				Pav08Sound.PlaySE("SE_00_NG");
			}
			
			_currentMatIndex = -1;
		}

		private bool _currentMixPositionLeft = true;
		public void DidFingerMoveMix(FingerMotionEvent ev, Pav08Sprite self)
		{
			Vector3 position = this.gameObject.transform.InverseTransformPoint( GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position) );
			
			if (_step != StepEnum.Mix)
			{
				return;
			}

			// Counts a crossing of local x = 0, expecting the right side first; left, right, left
			// makes two.
			if ( (_currentMixPositionLeft == true && position.x > 0) || (_currentMixPositionLeft == false && position.x <= 0) )
			{
				MixAnimation();
				_currentMixPositionLeft = !_currentMixPositionLeft;
			}
		}
		
		private void MixAnimation()
		{
			// Slots 1 to 3 are removed on every call; slot 0 is kept for the swap.
			for(int i = 1; i < 4; i++){
				if(null != _bowlContent[i]){
					_bowlContent[i].Delete();
				}
			}
			int threshold = 2;
			// Computed before the increment: counts 0, 2, 4, 6 and 8 load images 0 to 4. Count 10
			// gives index 5, loads image 5 and starts NextScene, so each list needs an entry at 5.
			int index = _mixCount / 2;
			
			if (_mixCount % threshold == 0)
			{
				Pav08Sprite spr = this.Instantiate<Pav08Sprite> ();
				spr.Setup( _bowlMixImg[index] , _bowlMixImgAtlas[index] , 0, -154f, (int)OrderEnum.BowlContent);
				//読み込みが終わったら実行する
				spr.SetOnEndOfLoadImageDelegate (delegate() {
					_bowlContent[0].Delete();
					_bowlContent[0] = spr;
				});
			}
			
			_mixCount++;
			Pav08Sound.PlaySE("SE_00_mix2");
			
			if (index == 5)
			{
				// NextScene changes the step before its first yield, so further crossings are
				// ignored.
				this.StartCoroutine ("NextScene");
			}
		}
		
		public void DidFingerMoveInternal(FingerMotionEvent ev)
		{
			if(_ghost)
			{
				_ghost.position = this.gameObject.transform.InverseTransformPoint( GameObject.Find("Root/Camera").GetComponent<Camera>().ScreenToWorldPoint(ev.Position) );
			}
		}
		
		public void DidFingerUpInternal(FingerUpEvent ev)
		{
			DeleteGhost();
		}

		bool isFailSafeActive = false;

		/// <summary>
		/// Holding the button with a ghost arms the flag; on the first frame without it, the ghost
		/// is deleted even if no finger-up handler ran.
		/// </summary>
		void Update()
		{
			if(Input.GetMouseButton (0)){

				if(_ghost && !isFailSafeActive)
				{
					isFailSafeActive = true;
				}
				
			}else	if(_ghost && isFailSafeActive)
			{
				isFailSafeActive = false;
				DeleteGhost();
			}
		}
	}
}
