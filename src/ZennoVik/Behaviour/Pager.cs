/*
 * Turns a component into a swipe pager that drags a set of page components together and snaps them
 * to a page on release. Start hooks the component's finger callbacks: down records the touch
 * point, each move shifts every page by the allowed delta and adds it to totalMoveDistance, and up
 * compares that total with the thresholds to call MoveNext, MovePrevious or MoveCancel. Those run
 * a named sequence that tweens each PagerContent, updates currentIndex, waits out the tween and
 * then clears moving. While set, moving blocks overlapping transitions, and the final step tells
 * the attached PageControl which pointer to light.
 */
using UnityEngine;
using System.Collections.Generic;

using ZennoVik.Component;
using ZennoVik.Tween;
using ZennoVik.Utility;

namespace ZennoVik.Behaviour
{
	public class Pager : Behaviour.Base
	{
		public enum Axis {
			Horizontal,
			Vertical,
			Both
		}

		/// <summary>
		/// Positive is a drag toward larger coordinates, which leads back to the previous page.
		/// Negative leads to the next page. Canceled is reported for snap-backs and whenever no
		/// direction applies.
		/// </summary>
		public enum Vector {
			Negative = 1,
			Positive,
			Canceled
		}
		
		/// <summary>
		/// Selects which move delegate InvokeMoveDelegate may fire: Before during the drag, After
		/// on release.
		/// </summary>
		private enum Phase {
			Before = 1,
			After
		}

		/// <summary>
		/// Transition delegates bracket an animated page change, while the move delegates below
		/// bracket the finger drag itself.
		/// </summary>
		public delegate void OnBeforeTransitionDelegate(Pager.Axis axis, Pager.Vector vector);
		public delegate void OnAfterTransitionDelegate(Pager.Axis axis, Pager.Vector vector);

		public delegate void OnBeforeMoveDelegate(Pager.Axis axis, Pager.Vector vector);
        public delegate void OnAfterMoveDelegate(Pager.Axis axis, Pager.Vector vector);

		public OnBeforeTransitionDelegate onBeforeTransitionDelegate = null;
		public OnAfterTransitionDelegate onAfterTransitionDelegate = null;

		public OnBeforeMoveDelegate onBeforeMoveDelegate = null;
		public OnAfterMoveDelegate onAfterMoveDelegate = null;
		
		/// <summary>
		/// Both lets a drag move pages on both axes and runs both release checks, but the page
		/// tweens in PagerContent act only on Horizontal or Vertical.
		/// </summary>
		public Pager.Axis axis;
		/// <summary>
		/// Distance between neighbouring pages; AddNext and AddPrevious offset by it, and each
		/// transition moves pages by it times the page count.
		/// </summary>
		public Vector2 pageSize;
		/// <summary>
		/// Pages in display order; currentIndex counts from the first node.
		/// </summary>
		public LinkedList<Pager.PagerContent> pageList = new LinkedList<Pager.PagerContent>();
		public PageControl pageControl;
		/// <summary>
		/// True from the start of a transition until its sequence finishes; while set, Move,
		/// MoveNext, MovePrevious and MoveCancel return at once.
		/// </summary>
		private bool _moving = false;
        /// <summary>
        /// Caller-set drag limits; DidFingerMoveCallback copies them and may clear the copies at
        /// either end of the list.
        /// </summary>
        private bool _canMovePositive = true;
        private bool _canMoveNegative = true;
		/// <summary>
		/// When false, the drag cannot pull past the first or last page.
		/// </summary>
		private bool _allowProtrudeMove;
		private float _togglePageThresholdX = 300;
		private float _togglePageThresholdY = 200;
		private float _togglePageDuration = 0.5f;
		/// <summary>
		/// Accumulated drag on either axis, in local units, needed before onBeforeMoveDelegate
		/// fires.
		/// </summary>
		private float _detectMoveThreshold = 10;
		private Vector3 currentPosition = Vector3.zero;
		private Vector3 previousPosition = Vector3.zero;
		/// <summary>
		/// Drag accumulated since the last transition began; it is zeroed inside the transition
		/// sequences, not on finger down.
		/// </summary>
		private Vector2 totalMoveDistance = Vector2.zero;
		private EaseType _togglePageEasing = EaseType.easeOutSine;
		private int _currentIndex = 0;
		/// <summary>
		/// Per-touch guards so each move delegate fires at most once per touch; both are reset in
		/// DidFingerDownCallback.
		/// </summary>
		public bool hasInvokedOnBeforeMoveDelegate = false;
		public bool hasInvokedOnAfterMoveDelegate = false;
		
		#region Property

		public bool moving {
			get {
				return this._moving;
			}
			
			set {
				if(this._moving != value) {
					this._moving = value;
				}
			}
		}

		public bool canMovePositive {
			get {
				return this._canMovePositive;
			}
			
			set {
				if(this._canMovePositive != value) {
					this._canMovePositive = value;
				}
			}
		}

		public bool canMoveNegative {
			get {
				return this._canMoveNegative;
			}
			
			set {
				if(this._canMoveNegative != value) {
					this._canMoveNegative = value;
				}
			}
		}

		public bool allowProtrudeMove {
			get {
				return this._allowProtrudeMove;
			}
			
			set {
				if(this._allowProtrudeMove != value) {
					this._allowProtrudeMove = value;
				}
			}
		}

		public float togglePageThresholdX {
			get {
				return this._togglePageThresholdX;
			}
			
			set {
				if(this._togglePageThresholdX != value) {
					this._togglePageThresholdX = value;
				}
			}
		}

		public float togglePageThresholdY {
			get {
				return this._togglePageThresholdY;
			}
			
			set {
				if(this._togglePageThresholdY != value) {
					this._togglePageThresholdY = value;
				}
			}
		}
		
		public float togglePageDuration {
			get {
				return this._togglePageDuration;
			}
			
			set {
				if(this._togglePageDuration != value) {
					this._togglePageDuration = value;
				}
			}
		}

		public float detectMoveThreshold {
			get {
				return this._detectMoveThreshold;
			}
			
			set {
				if(this._detectMoveThreshold != value) {
					this._detectMoveThreshold = value;
				}
			}
		}

		public EaseType togglePageEasing {
			get {
				return this._togglePageEasing;
			}
			
			set {
				if(this._togglePageEasing != value) {
					this._togglePageEasing = value;
				}
			}
		}

		public int currentIndex {
			get {
				return this._currentIndex;
			}
			
			set {
				if(this._currentIndex != value) {
					this._currentIndex = value;
				}
			}
		}
		
		#endregion
		
		#region Public Method
		
		/// <summary>
		/// Defaults allowProtrudeMove to true, so the drag may pull past the first and last page.
		/// </summary>
		public static Pager AddComponentTo(ZennoVik.Component.Base component, Pager.Axis axis, Vector2 pageSize) {
			return Pager.AddComponentTo(component, axis, pageSize, true);
		}
		
		public static Pager AddComponentTo(ZennoVik.Component.Base component, Pager.Axis axis, Vector2 pageSize, bool allowProtrudeMove) {
			Pager pager = component.gameObject.AddComponent<Pager>();
			pager.component = component;
			pager.axis = axis;
			pager.pageSize = pageSize;
			pager.allowProtrudeMove = allowProtrudeMove;
			return pager;
		}
		
		/// <summary>
		/// Hooks the finger callbacks here, after AddComponentTo has set component; OnDestroy
		/// removes the same three.
		/// </summary>
		public void Start() {
			this.component.didFingerMoveDelegate += this.DidFingerMoveCallback;
			this.component.didFingerDownDelegate += this.DidFingerDownCallback;
			this.component.didFingerUpDelegate += this.DidFingerUpCallback;
		}

		public void OnDestroy() {
			this.component.didFingerMoveDelegate -= this.DidFingerMoveCallback;
			this.component.didFingerDownDelegate -= this.DidFingerDownCallback;
			this.component.didFingerUpDelegate -= this.DidFingerUpCallback;
		}
		
		public void ActivateCollider() {
			this.ChangeColliderStatus(true);
		}
		
		public void DeactivateCollider() {
			this.ChangeColliderStatus(false);
		}
		
		/// <summary>
		/// Wraps one page component with its rest position. Drags change component.position but
		/// leave originalPosition alone, so MoveCancel can tween back to it. MoveNext and
		/// MovePrevious compute their targets from it and store the reached target as the new rest
		/// position.
		/// </summary>
		public class PagerContent {
			public ZennoVik.Component.Base component;
			public Vector3 originalPosition;
			public Pager pager;
			
			public PagerContent(Pager pager, ZennoVik.Component.Base component) : this(pager, component, 0, 0) {
			}
			
			/// <summary>
			/// Places the component at x, y keeping its z, and records that as the rest position;
			/// the two-argument form uses 0, 0.
			/// </summary>
			public PagerContent(Pager pager, ZennoVik.Component.Base component, float x, float y) {
				this.pager = pager;
				this.component = component;
				this.component.position = new Vector3(x, y, this.component.position.z);
				this.originalPosition = this.component.position;
			}
			
			/// <summary>
			/// Adds a drag delta to the current position and leaves the rest position unchanged.
			/// </summary>
			public void UpdatePosition(float x, float y) {
				this.component.position = this.component.position + new Vector3(x, y, 0);
			}
			
			public void MoveCancel(Pager.Axis axis) {
				switch(axis) {
					case Axis.Horizontal:
						this.component.MoveToX(originalPosition.x, pager.togglePageDuration, pager.togglePageEasing);
						break;
					case Axis.Vertical:
						this.component.MoveToY(originalPosition.y, pager.togglePageDuration, pager.togglePageEasing);
						break;
				}
			}
			
			public void MoveNext(Pager.Axis axis) {
				this.MoveNext(axis, 1);
			}
			
			/// <summary>
			/// Target is the rest position minus pageSize times amount: rest x 0, pageSize.x 640
			/// and amount 2 give -1280. The other axis keeps the value read when the call began.
			/// The rest position is replaced only in the step after WaitForFinishTween.
			/// </summary>
			public void MoveNext(Pager.Axis axis, int amount) {
				float x = this.component.position.x;
				float y = this.component.position.y;
				this.component.sequence.InitOrLoad("MoveNext").Add(() => {
					switch(axis) {
						case Axis.Horizontal:
							x = originalPosition.x - pager.pageSize.x * amount;
							this.component.MoveToX(x, pager.togglePageDuration, pager.togglePageEasing);
							break;
						case Axis.Vertical:
							y = originalPosition.y - pager.pageSize.y * amount;
							this.component.MoveToY(y, pager.togglePageDuration, pager.togglePageEasing);
							break;
					}
				}).WaitForFinishTween().Add(() => {
					originalPosition = new Vector3(x, y, this.component.position.z);
				}).Run();
			}
			
			public void MovePrevious(Pager.Axis axis) {
				this.MovePrevious(axis, 1);
			}
			
			/// <summary>
			/// Mirror of MoveNext that adds pageSize times amount, e.g. rest y -400 with pageSize.y
			/// 400 and amount 1 goes to 0.
			/// </summary>
			public void MovePrevious(Pager.Axis axis, int amount) {
				float x = this.component.position.x;
				float y = this.component.position.y;
				this.component.sequence.InitOrLoad("MovePrevious").Add(() => {
					switch(axis) {
						case Axis.Horizontal:
							x = originalPosition.x + pager.pageSize.x * amount;
							this.component.MoveToX(x, pager.togglePageDuration, pager.togglePageEasing);
							break;
						case Axis.Vertical:
							y = originalPosition.y + pager.pageSize.y * amount;
							this.component.MoveToY(y, pager.togglePageDuration, pager.togglePageEasing);
							break;
					}
				}).WaitForFinishTween().Add(() => {
					originalPosition = new Vector3(x, y, this.component.position.z);
				}).Run();
			}
		}		
		
		public void Add(ZennoVik.Component.Base page) {
			pageList.AddLast(new PagerContent(this, page));
		}
		
		/// <summary>
		/// The new page goes after the last one at its own position plus the last page's position
		/// plus pageSize on each active axis. For example, a page at x 0 after a last page at 640
		/// with pageSize.x 640 lands at 1280. An empty list falls back to Add, which places it at
		/// 0, 0.
		/// </summary>
		public void AddNext(ZennoVik.Component.Base page) {
			if(pageList.Count == 0) {
				this.Add(page);
				return;
			}

			float position_x = page.position.x;
			float position_y = page.position.y;
			switch(axis) {
				case Axis.Horizontal:
					position_x = position_x + this.pageList.Last.Value.component.position.x + this.pageSize.x;
					break;
				case Axis.Vertical:
					position_y = position_y + this.pageList.Last.Value.component.position.y + this.pageSize.y;
					break;
				case Axis.Both:
					position_x = position_x + this.pageList.Last.Value.component.position.x + this.pageSize.x;
					position_y = position_y + this.pageList.Last.Value.component.position.y + this.pageSize.y;
					break;
			}
			pageList.AddLast(new PagerContent(this, page, position_x, position_y));
		}
		
		/// <summary>
		/// Uses the given coordinates as they are; on an empty list they are ignored and Add places
		/// the page at 0, 0.
		/// </summary>
		public void AddNext(ZennoVik.Component.Base page, float x, float y) {
			if(pageList.Count == 0) {
				this.Add(page);
				return;
			}
			pageList.AddLast(new PagerContent(this, page, x, y));
		}
		
		/// <summary>
		/// Like AddNext, but relative to the first page, subtracting pageSize, and inserting at the
		/// front.
		/// </summary>
		public void AddPrevious(ZennoVik.Component.Base page) {
			if(pageList.Count == 0) {
				this.Add(page);
				return;
			}

			float position_x = page.position.x;
			float position_y = page.position.y;
			switch(axis) {
				case Axis.Horizontal:
					position_x = position_x + this.pageList.First.Value.component.position.x - this.pageSize.x;
					break;
				case Axis.Vertical:
					position_y = position_y + this.pageList.First.Value.component.position.y - this.pageSize.y;
					break;
				case Axis.Both:
					position_x = position_x + this.pageList.First.Value.component.position.x - this.pageSize.x;
					position_y = position_y + this.pageList.First.Value.component.position.y - this.pageSize.y;
					break;
			}
			pageList.AddFirst(new PagerContent(this, page, position_x, position_y));
		}

		public void AddPrevious(ZennoVik.Component.Base page, float x, float y) {
			if(pageList.Count == 0) {
				this.Add(page);
				return;
			}
			pageList.AddFirst(new PagerContent(this, page, x, y));
		}

		/// <summary>
		/// Jumps by the index difference in one transition: from index 1 to 4 it calls MoveNext
		/// with amount 3, and from 4 to 1 MovePrevious with amount 3. Out-of-range indexes are
		/// logged and ignored.
		/// </summary>
		public void Move(int pageIndex) {
			if(this.moving) {
				return;
			}
			if(this.currentIndex == pageIndex) {
				return;
			}
			if(0 > pageIndex || pageIndex >= this.pageList.Count) {
				Debug.LogError("Cannot move to page \"{0}\" (Number of pages: {1})".Sprintf(new object[] { pageIndex, pageList.Count }));
				return;
			}
			if(pageIndex < this.currentIndex) {
				this.MovePrevious(this.axis, this.currentIndex - pageIndex);
			} else if(pageIndex > this.currentIndex) {
				this.MoveNext(this.axis, pageIndex - this.currentIndex);
			}
		}

		public void MoveNext(Pager.Axis axis) {
			this.MoveNext(axis, 1);
		}
		

		public void MoveNext(Pager.Axis axis, int amount) {
			if(this.moving) {
				return;
			}
			// Set before the sequence runs, so a second call in the same frame is rejected.
			this.moving = true;
			this.component.sequence.InitOrLoad("MoveNext").Add(() => {
				if(this.onBeforeTransitionDelegate != null) {
					this.onBeforeTransitionDelegate(axis, Pager.Vector.Negative);
				}
				foreach(PagerContent pagerContent in this.pageList) {
					pagerContent.MoveNext(axis, amount);
				}
				this.totalMoveDistance = Vector2.zero;
				// currentIndex advances when the tweens start rather than when they end, so the
				// pointer switch and delegates in the last step see the new index.
				this.currentIndex = this.currentIndex + amount;
			}).Wait(this.togglePageDuration + 0.25f).Add(() => {
				// The wait is the page tween length plus 0.25 seconds. If other code cleared
				// moving during the wait, the after delegate and pointer update are skipped;
				// moving ends false either way.
				if (this.moving == true) {
					if(this.onAfterTransitionDelegate != null) {
						this.onAfterTransitionDelegate(axis, Pager.Vector.Negative);
					}
					if(null != this.pageControl) {
						this.pageControl.SwitchPointer(this.currentIndex);
					}
				}
				this.moving = false;
			}).Run();
		}
		
		public void MovePrevious(Pager.Axis axis) {
			this.MovePrevious(axis, 1);
		}
		
		/// <summary>
		/// Mirror of MoveNext that reports Positive and lowers currentIndex by amount.
		/// </summary>
		public void MovePrevious(Pager.Axis axis, int amount) {
			if(this.moving) {
				return;
			}
			this.moving = true;
			this.component.sequence.InitOrLoad("MovePrevious").Add(() => {
				if(this.onBeforeTransitionDelegate != null) {
					this.onBeforeTransitionDelegate(axis, Pager.Vector.Positive);
				}
				foreach(PagerContent pagerContent in this.pageList) {
					pagerContent.MovePrevious(axis, amount);
				}
				this.totalMoveDistance = Vector2.zero;
				this.currentIndex = this.currentIndex - amount;
			}).Wait(this.togglePageDuration + 0.25f).Add(() => {
				if (this.moving == true) {
					if(this.onAfterTransitionDelegate != null) {
						this.onAfterTransitionDelegate(axis, Pager.Vector.Positive);
					}
					if(null != this.pageControl) {
						this.pageControl.SwitchPointer(this.currentIndex);
					}
				}
				this.moving = false;
			}).Run();
		}
		
		/// <summary>
		/// Snaps every page back to its rest position without changing currentIndex; the pointer is
		/// still reset to currentIndex afterwards.
		/// </summary>
		public void MoveCancel(Pager.Axis axis) {
			if(this.moving) {
				return;
			}
			this.moving = true;
			// Any sequence already stored under the MoveCancel name is stopped and removed before
			// InitOrLoad is asked for one.
			if(this.component.sequence.Exists("MoveCancel")) {
				this.component.sequence.Load("MoveCancel").StopImmediately();
				this.component.sequence.Remove("MoveCancel");
			}
			this.component.sequence.InitOrLoad("MoveCancel").Add(() => {
				if(this.onBeforeTransitionDelegate != null) {
					this.onBeforeTransitionDelegate(axis, Pager.Vector.Canceled);
				}
				foreach(PagerContent pagerContent in this.pageList) {
					pagerContent.MoveCancel(axis);
				}
				this.totalMoveDistance = Vector2.zero;
			}).Wait(this.togglePageDuration + 0.25f).Add(() => {
				if (this.moving == true) {
					if(this.onAfterTransitionDelegate != null) {
						this.onAfterTransitionDelegate(axis, Pager.Vector.Canceled);
					}
					if(null != this.pageControl) {
						this.pageControl.SwitchPointer(this.currentIndex);
					}
				}
				this.moving = false;
			}).Run();
		}
		
		#endregion
		
		#region Private Method
		
		/// <summary>
		/// In Unity2D mode only the Collider2D is toggled, otherwise only the 3D Collider; a
		/// missing collider leaves nothing to change.
		/// </summary>
		private void ChangeColliderStatus(bool status) {
			if(ZennoVik.Component.DimensionMode.Unity2D == this.component.dimensionMode) {
				if(null != this.component.gameObject.GetComponent<Collider2D>()) {
					this.component.gameObject.GetComponent<Collider2D>().enabled = status;
				}
				return;
			}
			if(null != this.component.gameObject.GetComponent<Collider>()) {
				this.component.gameObject.GetComponent<Collider>().enabled = status;
			}
		}

		/// <summary>
		/// Starts the delta chain at the touch point, so the first move is measured from where the
		/// finger went down, and re-arms the once-per-touch move delegates.
		/// </summary>
		private void DidFingerDownCallback(FingerDownEvent ev) {
			previousPosition = component.WorldPointToLocalPoint(ev);
			hasInvokedOnBeforeMoveDelegate = false;
			hasInvokedOnAfterMoveDelegate = false;
		}
		
		private void DidFingerUpCallback(FingerUpEvent ev) {
			// Fired before the release checks, while totalMoveDistance still holds this drag; it
			// fires only if the drag passed detectMoveThreshold.
			this.InvokeMoveDelegate(Pager.Phase.After);
			// Axis Both runs both the horizontal and vertical checks, so one lift can start two
			// transitions; the vertical one reads the drag as it was on lift and is not held back
			// by the horizontal one having set moving.
			Vector2 moveDistance = this.totalMoveDistance;
			bool wasMoving = this.moving;
			if(Pager.Axis.Horizontal == this.axis || Pager.Axis.Both == this.axis) {
				// A drag shorter than the threshold springs back, e.g. with the 300 default a drag
				// of 250 is cancelled and one of 300 turns the page.
				if(this.togglePageThresholdX > Mathf.Abs(this.totalMoveDistance.x)) {
					this.MoveCancel(Pager.Axis.Horizontal);
				} else {
					// A positive drag turns back a page, but with currentIndex 0 and a drag of 350
					// there is no earlier page, so the pages snap back.
					if(0 < this.totalMoveDistance.x && this.togglePageThresholdX <= this.totalMoveDistance.x) {
						if(0 < this.currentIndex) {
							this.MovePrevious(Pager.Axis.Horizontal);
						} else {
							this.MoveCancel(Pager.Axis.Horizontal);
						}
					} else if(0 > this.totalMoveDistance.x && -1 * this.togglePageThresholdX >= this.totalMoveDistance.x) {
						// A negative drag reaching the negative threshold goes to the next page,
						// unless the pager is already on the last one.
						if(this.currentIndex < this.pageList.Count - 1) {
							this.MoveNext(Pager.Axis.Horizontal);
						} else {
							this.MoveCancel(Pager.Axis.Horizontal);
						}
					}
				}
			}
			if(Pager.Axis.Vertical == this.axis || Pager.Axis.Both == this.axis) {
				this.moving = wasMoving;
				// With the vertical default of 200, a drag of -180 springs back and one of -200
				// turns to the next page.
				if(this.togglePageThresholdY > Mathf.Abs(moveDistance.y)) {
					this.MoveCancel(Pager.Axis.Vertical);
				} else {
					if(0 < moveDistance.y && this.togglePageThresholdY <= moveDistance.y) {
						if(0 < this.currentIndex) {
							this.MovePrevious(Pager.Axis.Vertical);
						} else {
							this.MoveCancel(Pager.Axis.Vertical);
						}
					} else if(0 > moveDistance.y && -1 * this.togglePageThresholdY >= moveDistance.y) {
						if(this.currentIndex < this.pageList.Count - 1) {
							this.MoveNext(Pager.Axis.Vertical);
						} else {
							this.MoveCancel(Pager.Axis.Vertical);
						}
					}
				}
			}
		}

		private void DidFingerMoveCallback(FingerMotionEvent ev) {
			currentPosition = component.WorldPointToLocalPoint(ev);
			// Delta since the previous event; the reference point then moves on, so
			// totalMoveDistance is the sum of accepted deltas rather than the net finger offset.
			Vector2 distance = new Vector2(currentPosition.x - previousPosition.x, currentPosition.y - previousPosition.y);
			previousPosition = currentPosition;
			
			bool canMoveNegative = this.canMoveNegative;
			bool canMovePositive = this.canMovePositive;
			
			// Without protrusion, the first page clears canMoveNegative and the last page clears
			// canMovePositive; with a single page both are cleared and no drag moves anything.
			if(false == this.allowProtrudeMove) {
				if(0 == this.currentIndex) {
					canMoveNegative = false;
				}
				if((this.pageList.Count - 1) == this.currentIndex) {
					canMovePositive = false;
				}
			}
			
			float validDistanceX = 0;
			float validDistanceY = 0;

			switch(this.axis) {
				case Pager.Axis.Horizontal:
					// A cleared canMoveNegative lets only deltas below zero through, and a cleared
					// canMovePositive only deltas above zero. At the first page a delta of +5
					// becomes 0 while -5 stays -5. A zero delta passes only while both flags are
					// set.
					if(canMoveNegative || 0 > distance.x) {
						if(canMovePositive || 0 < distance.x) {
							validDistanceX = distance.x;
						}
					}
					break;
				case Pager.Axis.Vertical:
					if(canMoveNegative || 0 > distance.y) {
						if(canMovePositive || 0 < distance.y) {
							validDistanceY = distance.y;
						}
					}
					break;
				case Pager.Axis.Both:
					if(canMoveNegative || 0 > distance.x) {
						if(canMovePositive || 0 < distance.x) {
							validDistanceX = distance.x;
						}
					}
					if(canMoveNegative || 0 > distance.y) {
						if(canMovePositive || 0 < distance.y) {
							validDistanceY = distance.y;
						}
					}
					break;
			}

			// Every page gets the same clamped delta, so their spacing is kept.
			foreach(PagerContent pagerContent in this.pageList) {
				pagerContent.UpdatePosition(validDistanceX, validDistanceY);
			}

			this.totalMoveDistance = this.totalMoveDistance + new Vector2(validDistanceX, validDistanceY);

			this.InvokeMoveDelegate(Pager.Phase.Before);
		}

		/// <summary>
		/// Direction comes from the sign of totalMoveDistance on the pager's axis; a zero total, or
		/// axis Both, reports Canceled.
		/// </summary>
		private void InvokeMoveDelegate (Pager.Phase phase) {
			Pager.Vector vector = Pager.Vector.Canceled;
			switch(this.axis) {
				case Pager.Axis.Horizontal:
					if(0 < this.totalMoveDistance.x) {
						vector = Pager.Vector.Positive;
					} else if(0 > this.totalMoveDistance.x) {
						vector = Pager.Vector.Negative;
					}
					break;
				case Pager.Axis.Vertical:
					if(0 < this.totalMoveDistance.y) {
						vector = Pager.Vector.Positive;
					} else if(0 > this.totalMoveDistance.y) {
						vector = Pager.Vector.Negative;
					}
					break;
				case Pager.Axis.Both:
					break;
			}
			
			switch(phase) {
				case Pager.Phase.Before:
					if(!this.hasInvokedOnBeforeMoveDelegate) {
						// Fires once per touch as soon as either axis total reaches
						// detectMoveThreshold, 10 by default.
						if(this.detectMoveThreshold <= Mathf.Abs(this.totalMoveDistance.x) || this.detectMoveThreshold <= Mathf.Abs(this.totalMoveDistance.y)) {
							if(this.onBeforeMoveDelegate != null) {
								this.onBeforeMoveDelegate(this.axis, vector);
							}
							this.hasInvokedOnBeforeMoveDelegate = true;
						}
					}
					break;
				case Pager.Phase.After:
					// After fires only when Before fired during this touch, so taps and tiny drags
					// report neither.
					if(!this.hasInvokedOnAfterMoveDelegate && this.hasInvokedOnBeforeMoveDelegate) {
						if(this.onAfterMoveDelegate != null) {
							this.onAfterMoveDelegate(this.axis, vector);
						}
						this.hasInvokedOnAfterMoveDelegate = true;
					}
					break;
			}
		}

		#endregion
	}
}
