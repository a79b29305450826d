using UnityEngine;

namespace ZennoVik.Behaviour {
	/// <summary>
	/// Adds up finger movement in the component's local space and calls delegates when the total
	/// passes a threshold.
	/// </summary>
	public class DeltaRecorder : Base {

		/// <summary>
		/// Delegate for positive x-axis beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdPositiveX = null;

		/// <summary>
		/// Delegate for positive y-axis beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdPositiveY = null;

		/// <summary>
		/// Delegate for negative x-axis beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdNegativeX = null;

		/// <summary>
		/// Delegate for negative y-axis beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdNegativeY = null;
		
		/// <summary>
		/// Delegate for x-axis absolute value beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdAbstractX = null;
		
		/// <summary>
		/// Delegate for y-axis absolute value beyond a threshold.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdAbstractY = null;
		
		/// <summary>
		/// A threshold value which triggers positive x-axis beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdPositive for general use.
		/// </remarks>
		public float? triggerDelegateThresholdPositiveX = null;

		/// <summary>
		/// A threshold value which triggers positive y-axis beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdPositive for general use.
		/// </remarks>
		public float? triggerDelegateThresholdPositiveY = null;
		
		/// <summary>
		/// A threshold value which triggers negative x-axis beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdNegative for general use.
		/// </remarks>
		public float? triggerDelegateThresholdNegativeX = null;
		
		/// <summary>
		/// A threshold value which triggers negative y-axis beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdNegative for general use.
		/// </remarks>
		public float? triggerDelegateThresholdNegativeY = null;
		
		/// <summary>
		/// A threshold value which triggers x-axis abstract value beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdAbstract for general use.
		/// </remarks>
		public float? triggerDelegateThresholdAbstractX = null;

		/// <summary>
		/// A threshold value which triggers y-axis abstract value beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary><remarks>
		/// Argument is nullable, please use triggerDelegateThresholdAbstract for general use.
		/// </remarks>
		public float? triggerDelegateThresholdAbstractY = null;

		/// <summary>
		/// A distance recorded on x-axis.
		/// </summary>
		public float x = 0.0F;

		/// <summary>
		/// A distance recorded on y-axis.
		/// </summary>
		public float y = 0.0F;

		/// <summary>
		/// Specify whether to initialize the value when it get the touch off event lastly.
		/// Default is true.
		/// </summary>
		private bool resetOnHover = true;

		/// <summary>
		/// Specify whether to initialize the value when it exceed any threshold.
		/// Default is true.
		/// </summary>
		private bool resetOnExceed = true;

		/// <summary>
		/// Position would be record for next frame.
		/// </summary>
		private Vector3 previousPosition = Vector3.zero;


		/// <summary>
		/// A threshold value between positive x-axis and y-axis which triggers beyond a threshold delegate.
		/// The delegates are valid if you set the value.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdPositive {
			// Setting this fills both the X and Y slots; it has no getter.
			set {
				onExceedThresholdPositiveX = value;
				onExceedThresholdPositiveY = value;
			}
		}

		/// <summary>
		/// A threshold value between negative x-axis and y-axis which triggers beyond a threshold delegate.
		/// The delegates are valid if you set the value.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdNegative {
			set {
				onExceedThresholdNegativeX = value;
				onExceedThresholdNegativeY = value;
			}
		}

		/// <summary>
		/// A threshold value between x-axis and y-axis's absolute value which triggers beyond a threshold delegate.
		/// The delegates are valid if you set the value.
		/// </summary>
		public DeltaRecorder.OnExceedThreshold onExceedThresholdAbstract {
			set {
				onExceedThresholdAbstractX = value;
				onExceedThresholdAbstractY = value;
			}
		}
		
		/// <summary>
		/// A threshold value between positive x-axis and y-axis which triggers beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary>
		public float triggerDelegateThresholdPositive {
			// Gives the X and Y thresholds the same value.
			set {
				triggerDelegateThresholdPositiveX = value;
				triggerDelegateThresholdPositiveY = value;
			}
		}

		/// <summary>
		/// A threshold value between negative x-axis and y-axis which triggers beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary>
		public float triggerDelegateThresholdNegative {
			set {
				triggerDelegateThresholdNegativeX = value;
				triggerDelegateThresholdNegativeY = value;
			}
		}
		
		/// <summary>
		/// A threshold value between x-axis and y-axis's absolute value which triggers beyond a threshold delegate.
		/// The only delegate is valid if you set the value.
		/// </summary>
		public float triggerDelegateThresholdAbstract {
			set {
				triggerDelegateThresholdAbstractX = value;
				triggerDelegateThresholdAbstractY = value;
			}
		}


		/// <summary>
		/// Adds it to any component as a delta recorder.
		/// </summary>
		/// <param name="component">A component to add delta recorder.</param>
		/// <returns>The delta recorder itself.</returns>
		public static DeltaRecorder AddComponentTo(ZennoVik.Component.Base component) {
			// By default the total resets both when hover begins or ends and after each threshold
			// is passed.
			return AddComponentTo(component, true);
		}

		/// <summary>
		/// Adds it to any component as a delta recorder with reset on hover option.
		/// </summary>
		/// <param name="component">A component to add delta recorder.</param>
		/// <returns>The delta recorder itself.</returns>
		public static DeltaRecorder AddComponentTo(ZennoVik.Component.Base component, bool resetOnHover) {
			return AddComponentTo(component, resetOnHover, true);
		}

		/// <summary>
		/// Adds it to any component as a delta recorder with reset on hover option and reset on exceed a threshold.
		/// If you set both options to true value, it is able to detect the hover lately once on a pair of hover motions how much the moving distance.
		/// </summary>
		/// <param name="component">A component to add delta recorder.</param>
		/// <returns>The delta recorder itself.</returns>
		public static DeltaRecorder AddComponentTo(ZennoVik.Component.Base component, bool resetOnHover, bool resetOnExceed) {

			DeltaRecorder deltaRecorder = component.gameObject.AddComponent<DeltaRecorder>();
			deltaRecorder.component = component;
			deltaRecorder.resetOnHover = resetOnHover;
			deltaRecorder.resetOnExceed = resetOnExceed;

			return deltaRecorder;
		}


		/// <summary>
		/// Use in own functions.
		/// </summary>
		public void Start() {

			// Set callback delegates
			this.component.didFingerHoverDelegate += DidFingerHoverCallback;
			// The callbacks are removed again in OnDestroy so the component keeps no reference to
			// a destroyed recorder.
			this.component.didFingerMoveDelegate += DidFingerMoveCallback;

		}

		
		#region Callback functions

		/// <summary>
		/// Set a base point to record the distance.
		/// </summary>
		/// <seealso cref="DeltaRecorder.DidFingerMoveCallback"/>
		/// <param name="ev">Finger hover event</param>
		private void DidFingerHoverCallback(FingerHoverEvent ev) {

			// Any hover phase except None moves the base point, so the distance counts from where
			// the finger entered; with reset on hover it also zeroes the total.
			if(FingerHoverPhase.None != ev.Phase) {
				if(this.resetOnHover) this.Reset();
			 	this.previousPosition = this.component.WorldPointToLocalPoint(ev);
			}

		}

		/// <summary>
		/// Record the distance by finger motion events.
		/// </summary>
		/// <seealso cref="DeltaRecorder.DidFingerHoverCallback"/>
		/// <param name="ev">Finger hover event</param>
		private void DidFingerMoveCallback(FingerMotionEvent ev) {

			// Calculate the distance
			Vector3 movedPosition = this.component.WorldPointToLocalPoint(ev);
			// Each move adds the step since the last event, so x and y hold the net distance, with
			// back and forth cancelling out.
			this.x += movedPosition.x - this.previousPosition.x;
			this.y += movedPosition.y - this.previousPosition.y;

			this.previousPosition = movedPosition;

			// Trigger delegates by the threshold
			if(this.triggerDelegateThresholdPositiveX != null && this.onExceedThresholdPositiveX != null) {
				// A check fires only when both its threshold and its delegate are set.
				if(this.triggerDelegateThresholdPositiveX != null && this.x >= (float)this.triggerDelegateThresholdPositiveX) {
					this.onExceedThresholdPositiveX();
					// With reset on, a later check in the same event sees zero and cannot fire as
					// well.
					if(resetOnExceed) this.Reset();
				}
			}
			if(this.triggerDelegateThresholdPositiveY != null && this.onExceedThresholdPositiveY != null) {
				if(this.triggerDelegateThresholdPositiveY != null && this.y >= (float)this.triggerDelegateThresholdPositiveY) {
					this.onExceedThresholdPositiveY();
					if(resetOnExceed) this.Reset();
				}
			}
			if(this.triggerDelegateThresholdNegativeX != null && this.onExceedThresholdNegativeX != null) {
				// The negative threshold is given as a positive amount, for example 50 fires at x
				// of -50 or less.
				if(this.triggerDelegateThresholdNegativeX != null && -this.x >= (float)this.triggerDelegateThresholdNegativeX) {
					this.onExceedThresholdNegativeX();
					if(resetOnExceed) this.Reset();
				}
			}
			if(this.triggerDelegateThresholdNegativeY != null && this.onExceedThresholdNegativeY != null) {
				if(this.triggerDelegateThresholdNegativeY != null && -this.y >= (float)this.triggerDelegateThresholdNegativeY) {
					this.onExceedThresholdNegativeY();
					if(resetOnExceed) this.Reset();
				}
			}
			if(this.triggerDelegateThresholdAbstractX != null && this.onExceedThresholdAbstractX != null) {
				// Fires for either direction, for example a threshold of 30 fires at x of 30 or
				// -30.
				if(this.triggerDelegateThresholdAbstractX != null && Mathf.Abs(this.x) >= (float)this.triggerDelegateThresholdAbstractX) {
					this.onExceedThresholdAbstractX();
					if(resetOnExceed) this.Reset();
				}
			}
			if(this.triggerDelegateThresholdAbstractY != null && this.onExceedThresholdAbstractY != null) {
				if(this.triggerDelegateThresholdAbstractY != null && Mathf.Abs(this.y) >= (float)this.triggerDelegateThresholdAbstractY) {
					this.onExceedThresholdAbstractY();
					if(resetOnExceed) this.Reset();
				}
			}

		}
		
		#endregion  // Callback functions
		
		/// <summary>
		/// Resets the movable distance.
		/// </summary>
		public void Reset() {
			this.x = 0.0F;
			this.y = 0.0F;
		}

		/// <summary>
		/// Clears the callback delegate before it is destroyed.
		/// </summary>
		public void OnDestroy() {
			// Must match the additions in Start, or the component would keep calling into a
			// destroyed script.
			this.component.didFingerHoverDelegate -= DidFingerHoverCallback;
			this.component.didFingerMoveDelegate -= DidFingerMoveCallback;
		}


		/// <summary>
		/// Delegate when it exceed the threshold value.
		/// </summary>
		public delegate void OnExceedThreshold();

	}

}
