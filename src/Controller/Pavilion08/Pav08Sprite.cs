/*
 * Extends a sprite with layout, action running, colliders and gesture forwarding. Setup and
 * LoadImage record OrigScale, which SetScaleRate multiplies, and Setup puts z at order times -10.
 * ExecAction runs each CABase action in its own coroutine, pairing two actions in a CASequence
 * when given two. Gesture handlers pass events to optional delegates, and downFlag mutes them
 * after a down inside ContainerS07_Lunchbox until the finger leaves.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using System.Collections.Generic;	// C#3.0
using ZennoVik;

namespace Controller.Pavilion08 {
	
	/// <summary>
	/// スプライト情報をまとめたクラスです。<br/> 
	/// 色んなところから呼べるようにPav08Wardrobeは使いません。<br/>
	/// </summary>
	public class Pav08Sprite : ZennoVik.Component.Sprite, IBase {
        /// <summary>
        /// Until Setup or LoadImage runs this is Vector3 zero, so SetScaleRate would then set the x
        /// and y scale to 0.
        /// </summary>
        public Vector3 OrigScale { get; set; }

        public delegate void DidTapDelegate( TapGesture gesture, Pav08Sprite self );
        public delegate void DidFingerDownDelegate( FingerDownEvent ev, Pav08Sprite self );
        public delegate void DidFingerUpDelegate( FingerUpEvent ev, Pav08Sprite self );
        public delegate void DidFingerHoverDelegate( FingerHoverEvent ev, Pav08Sprite self );
        public delegate void DidFingerMoveDelegate( FingerMotionEvent ev, Pav08Sprite self );
        public delegate void OnEndOfLoadImageDelegate();
        public DidTapDelegate DidTapCallback { get; set; }
        public DidFingerDownDelegate DidFingerDownCallback { get; set; }
        public DidFingerHoverDelegate DidFingerHoverCallback { get; set; }
        public DidFingerMoveDelegate DidFingerMoveCallback { get; set; }
        public DidFingerUpDelegate DidFingerUpCallback { get; set; }
        private OnEndOfLoadImageDelegate _onEndOfLoadImageDelegate;
		
		// スプライトのZ軸の奥行き矯正用
		readonly float ORDER_RATE = -10.0f;
		
		// アクションのリスト
		List<CABase> _execActionList = new List<CABase>();
		
	    public float PosX {
	        get { return this.transform.localPosition.x; }
	    }
	
	    public float PosY {
	        get { return this.transform.localPosition.y; }
	    }
		
		public bool Visible {
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
		
		/// <summary>
		/// isDestroy makes a second Delete call do nothing.
		/// </summary>
		private bool isDestroy;
		
		private bool downFlag;
		
		private Object thisLock = new Object();
	
		public override System.Collections.IEnumerator Perform() {
	        yield return StartCoroutine(base.Perform());
	        this.performed = true;
	    }
		
		public void Delete() {
			if (!isDestroy) {
				SetAlpha(0);
				GameObject.Destroy(gameObject);
				isDestroy = true;
			}
		}
		
		public void DeleteAfterFadeOut(float duration) {
			// The fade runs first and then the destroy, as one CASequence, so AbortAllActions
			// aborts that sequence as a whole.
			this.ExecAction(new CAFadeOut(duration), new CADestroy());
		}
		
		public void ExecAction(CABase action) {
			_execActionList.Add(action);
			StartCoroutine("_ExecAction", action);
		}		

		public void ExecAction(CABase action1, CABase action2) {
			CASequence action = new CASequence();
			action.Add(action1);
			action.Add(action2);
			_execActionList.Add(action);
			StartCoroutine("_ExecAction", action);
		}
		
		private IEnumerator _ExecAction(object arg) {
			CABase action = arg as CABase;
			
			if (action != null) {
				while (true) {
					
					if (!action.IsStarted) {
						action.ProcInit(this.gameObject);
					}
					
					if (!action.ProcDo(this.gameObject)) {
						// The CADestroy test applies only to the top-level action. A CASequence
						// that ends in CADestroy, as from DeleteAfterFadeOut, still gets ProcEnd.
						if (!(action is CADestroy)) {
							action.ProcEnd(this.gameObject);							
						}
						break;
					}
					
					yield return 0;
				}
				
				_execActionList.Remove(action);				
			}
		}
		
		public void AbortAllActions() {
			foreach (CABase action in _execActionList) {
				action.Abort(this.gameObject);
			}
			
			// Unlike Pav08Panel, this also stops iTween tweens on the object.
			iTween.Stop(gameObject);
		}
		
		public void Setup (string spriteName, string atlasName, float x, float y, int order) {			
			this.name = spriteName;
			this.depth = order;
			this.imageName = spriteName;
			this.atlasName = atlasName;
	        // Example: order 4 gives depth 4 and z -40. OrigScale is the scale at this moment.
	        SetPos(x, y, order * ORDER_RATE);
			this.OrigScale = this.scale;
		}
	
		// アトラスの切り替えにも対応した業
		public void LoadImage(string spriteName, string atlasName) {
			this.imageName = spriteName;
			this.atlasName = atlasName;
			LoadImage();
			this.OrigScale = this.scale;
		}
		
	    public void SetPos(float x, float y) {
	        // Keeps the current z, so a move does not undo the order-based z.
	        SetPos(x, y, this.transform.localPosition.z);
	    }
	
	    public void SetPos(float x, float y, float z) {
	        this.position = new Vector3(x, y, z);
	    }
		
		public void SetOrder(int order) {
			this.depth = order;
			// Updates both the wrapper's depth and the inner sprite's depth, but leaves z as Setup
			// set it.
			this.sprite.depth = order;
		}
	
		public void SetScale(float x, float y) {
	        scale = new Vector3(x, y, scale.z);
	    }
		
		public void SetScaleRate(float rateX, float rateY) {
	        // Example: OrigScale (100, 50, 1) with rates 2 and 0.5 gives (200, 25) and keeps the
	        // current z.
	        scale = new Vector3(OrigScale.x * rateX, OrigScale.y * rateY, scale.z);
	    }
		
		public void SetAlpha(float alpha) {
	        this.alpha = alpha;
			if ( this.sprite != null) {
				// When sprite is null only the stored alpha changes, and GetAlpha then returns 0.
				this.sprite.alpha = alpha;
			}
	    }
		
		public float GetAlpha() {
			if ( this.sprite != null) {
				return this.sprite.alpha;
			}
			return 0.0f;
		}
		
	    public void SetRotate(float rotZ) {
	        this.rotation = new Vector3(this.rotation.x, this.rotation.y, rotZ);
	    }
		
		public void SetAnimation(string namePrefix, bool loop, int framesPerSecond) {
			UISpriteAnimation animation = this.gameObject.AddComponent<UISpriteAnimation>();
			animation.namePrefix = namePrefix;
			animation.loop = loop;
			animation.framesPerSecond = framesPerSecond;
		}
		
		public void StopAnimation() {
			this.gameObject.RemoveComponent<UISpriteAnimation>();
		}
		
		private IEnumerator SetCollisionCoroutine(Vector2 size) {
			// Waits one frame, and one more if the sprite is not yet performed. There is no loop,
			// so the collider is added after at most two frames.
			yield return 0;
			if (!this.performed) {
				yield return 0;
			}
			
			var box = AddBoxCollider2D();
			
			// If the size is (0,0), do not set it. That's because the user might
			// have already set size with the Unity interface.
			if (box != null && size != Vector2.zero) {
				box.size = size;
			}
			box.isTrigger = colliderIsTrigger;
			yield return 0;
		}
		
		public void SetCollision() {
			StartCoroutine("SetCollisionCoroutine", Vector2.zero);
		}

		public void SetCollision(Vector2 size) {
			StartCoroutine("SetCollisionCoroutine", size);
		}

		public void SetCollisionFull() {
			
			// Unlike the other SetCollision forms, this adds the collider at once, at zero offset
			// and a fixed size. Unity converts the Vector3 values to Vector2, dropping z.
			BoxCollider2D box = AddBoxCollider2D();
			box.offset = new Vector3(0,0,0);
			box.size = new Vector3(2272,1536,1);
		}
		
		public void SetCollision(float x, float y) {
			StartCoroutine("SetCollisionCoroutine", new Vector2(x, y));
		}
		
		public void RemoveCollision() {
			this.RemoveAllCollider();
		}
		
		public bool HitTest(Vector2 vPosTest) {
			Vector3 posCenter = this.transform.localPosition;
			Vector3 vSize = new Vector3(sprite.width, sprite.height, 0);
			
			// Bounds are centred on the local position and the comparisons are strict. With centre
			// (0, 0) and a 100 by 60 sprite, (49, 0) hits but (50, 0) misses.
			if (posCenter.x - vSize.x / 2 < vPosTest.x && vPosTest.x < posCenter.x + vSize.x / 2 && 
				posCenter.y - vSize.y / 2 < vPosTest.y && vPosTest.y < posCenter.y + vSize.y / 2) {
				return true;
			}
			return false;			
		}
		

		public void DidTap( TapGesture gesture ) {
			if (DidTapCallback != null) {
				DidTapCallback( gesture, this );
			}
		}

		public void DidFingerDown( FingerDownEvent ev ) {
			if (DidFingerDownCallback != null) {
				// Inside the lunchbox container, the sprite's own callbacks are dropped while the
				// finger is on it; the hover exit clears downFlag.
				if(!downFlag){
					DidFingerDownCallback.Invoke( ev, this );
				}
				// The flag is set after the callback, so the first down still fires. This line
				// needs a parent transform whenever a down callback is set.
				if(transform.parent.gameObject.name.Equals("ContainerS07_Lunchbox")){
					downFlag = true;
				}
			}
		}

		public void DidFingerUp( FingerUpEvent ev ) {
			if (DidFingerUpCallback != null) {
				if(!downFlag){
					DidFingerUpCallback( ev, this );
				}
			}
		}

		public void DidFingerHover( FingerHoverEvent ev ) {
			if (DidFingerHoverCallback != null) {
				if(!downFlag){
					DidFingerHoverCallback( ev, this );
				}
			}
			// 指がスプライトから離れたら（指を上げた時も）押下フラグを戻す
			if (ev.Phase == FingerHoverPhase.Exit) {
				// Exit clears the flag even when no hover callback is set. In order: the down
				// fires and sets the flag, moves and up are skipped, the exit clears it, and the
				// next down fires again.
				downFlag = false;
			}
		}

		public void DidFingerMove( FingerMotionEvent ev ) {
			if (DidFingerMoveCallback != null) {
				if(!downFlag){
					DidFingerMoveCallback( ev, this );
				}
			}
		}
		
		public void SetOnEndOfLoadImageDelegate(OnEndOfLoadImageDelegate onEndOfLoadImageDelegate) {
			_onEndOfLoadImageDelegate = onEndOfLoadImageDelegate;
			// Each call starts another polling coroutine, and all of them read the same field. Two
			// calls before loading ends therefore invoke the latest delegate twice.
			StartCoroutine("CheckEndOfLoadImage");
		}
		
		IEnumerator CheckEndOfLoadImage() {
			// Checks hasLoadImage once per frame. Unity stops the coroutine if the object is
			// destroyed first.
			while (!this.hasLoadImage) {
				yield return 0;
			}
			
			if (_onEndOfLoadImageDelegate != null) {
				_onEndOfLoadImageDelegate();
			}
		} 
	}
}
