using UnityEngine;

namespace ZennoVik.Behaviour {
	/// <summary>
	/// Turns a component into a button whose press effect starts when a finger goes down on it and
	/// plays on hover enter and exit.
	/// </summary>
	public class Button : Base {

		/// <summary>
		/// Specifies button effect in any action.
		/// </summary>
		public enum EffectType
		{
			/// <summary>
			/// Numbering starts at 1, so a serialized zero matches no effect and the switches below
			/// do nothing.
			/// </summary>
			Swell = 1,
			Scale,
			ChangeImage
		}


		/// <summary>
		/// Stores an effect type.
		/// </summary>
		[SerializeField]
		private EffectType _effectType;

		/// <summary>
		/// Component's transform to indicate a scale. Swell and scale actions are applied to this object.
		/// </summary>
		public ZennoVik.Component.Base scaleTarget;

		/// <summary>
		/// Used for effect judgment.
		/// </summary>
		private bool canEffect = false;


		/// <summary>
		/// Adds it to any component as a button behaviour.
		/// Scale effect is used in default when it is clicked.
		/// In addition, component itself is applied for scale animation.
		/// </summary>
		/// <param name="component">A component to add button behaviour.</param>
		/// <returns>The button behaviour itself.</returns>
		public static Button AddComponentTo(ZennoVik.Component.Base component) {
			return AddComponentTo(component, EffectType.Scale);
		}

		/// <summary>
		/// Adds it to any component as a button behaviour with specified effect type.
		/// In addition, component itself is applied for scale animation.
		/// </summary>
		/// <param name="component">A component to add button behaviour.</param>
		/// <param name="effectType">The type of button effect.</param>
		/// <returns>The button behaviour itself.</returns>
		public static Button AddComponentTo(ZennoVik.Component.Base component, EffectType effectType) {
			// With no scale target given, the component itself is the one that swells or scales.
			return AddComponentTo(component, effectType, component);
		}

		/// <summary>
		/// Adds it to any component as a button behaviour with specified scale target.
		/// Scale effect is used in default when it is clicked.
		/// </summary>
		/// <param name="component">A component to add button behaviour.</param>
		/// <param name="scaleTarget">Specified scale target</param>
		/// <returns>The button behaviour itself.</returns>
		public static Button AddComponentTo(ZennoVik.Component.Base component, ZennoVik.Component.Base scaleTarget) {
			return AddComponentTo(component, EffectType.Scale, scaleTarget);
		}

		/// <summary>
		/// Adds it to any component as a button behaviour with specified effect type and scale target.
		/// </summary>
		/// <param name="component">A component to add button behaviour.</param>
		/// <param name="effectType">The type of button effect.</param>
		/// <param name="scaleTarget">Specified scale target</param>
		/// <returns>The button behaviour itself.</returns>
		public static Button AddComponentTo(ZennoVik.Component.Base component, EffectType effectType, ZennoVik.Component.Base scaleTarget) {

			// This adds a new Button every call, so calling it twice on one component stacks two
			// buttons that both react to the same finger.
			Button button = component.gameObject.AddComponent<Button>();
			button.component = component;
			button.effectType = effectType;
			button.scaleTarget = scaleTarget;

			return button;
		}


		/// <summary>
		/// Gets or sets a button effect type
		/// </summary>
		/// <value>The type of effect.</value>
		public EffectType effectType {
			set {
				this._effectType = value;
			}
			get {
				return _effectType;
			}
		}


		/// <summary>
		/// Creates an instance of a script.
		/// </summary>
		public void Start() {

			// Only objects carrying a ZennoVik component get a collider, and without a collider no
			// finger events reach this script.
			if(gameObject.HasComponent<ZennoVik.Component.Base>()) {

				// Creates a box collider automatically.
				if(gameObject.GetComponent<ZennoVik.Component.Base>().dimensionMode == ZennoVik.Component.DimensionMode.Unity2D) {
					gameObject.GetComponent<ZennoVik.Component.Base>().AddBoxCollider2D();
				}
				// Automatic mode is treated like 3D and gets a 3D box collider.
				if(gameObject.GetComponent<ZennoVik.Component.Base>().dimensionMode == ZennoVik.Component.DimensionMode.Unity3D || gameObject.GetComponent<ZennoVik.Component.Base>().dimensionMode == ZennoVik.Component.DimensionMode.Automatic) {
					gameObject.GetComponent<ZennoVik.Component.Base>().AddBoxCollider();
				}

			}

		}


		/// <summary>
		/// Rerouting by finger down event.
		/// </summary>
		/// <param name="ev">The current finger down event.</param>
		public void DidFingerDown(FingerDownEvent ev) {
			// The effect is armed only by a finger that went down on this button, so a finger
			// sliding in from elsewhere does not trigger it.
			canEffect = true;
		}

		/// <summary>
		/// Rerouting by finger hover event.
		/// </summary>
		/// <param name="ev">The current finger hover event.</param>
		public void DidFingerHover(FingerHoverEvent ev) {
			switch(ev.Phase){
			case FingerHoverPhase.Enter:
				if(canEffect) this.EffectOnFingerEnter();
				break;
			case FingerHoverPhase.Exit:
				// The flag is cleared on exit, so a later enter without a new finger down shows no
				// effect.
				if(canEffect) {
					this.EffectOnFingerExit();
					canEffect = false;
				}
				break;
			}
		}


		#region Each effect execute from this.

		/// <summary>
		/// Triggered by a finger over event with respect to an effect.
		/// </summary>
		private void EffectOnFingerEnter() {

			// A running pump would fight the press effect over the scale, so it is stopped here
			// and restarted on exit.
			if(scaleTarget.gameObject.HasComponent<ZennoVik.Behaviour.Pump>()) {
				scaleTarget.gameObject.GetComponent<ZennoVik.Behaviour.Pump>().PumpStop();
			}

			switch(effectType) {
				// SWELL
				case EffectType.Swell:
					// Old scale tweens are removed first so the new swell is not overridden by one
					// still running.
					scaleTarget.gameObject.RemoveComponent<ZennoVik.Tween.Scale>();
					scaleTarget.gameObject.RemoveComponent<iTween>();
					if(scaleTarget.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
						// Grows to 1.1 times size over 0.1 seconds.
						scaleTarget.gameObject.GetComponent<ZennoVik.Component.Rect>().Swell(1.1F, 0.1F, ZennoVik.Tween.EaseType.linear);
					}
					break;

				// SCALE
				case EffectType.Scale:
					if(scaleTarget.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
						scaleTarget.gameObject.GetComponent<ZennoVik.Component.Rect>().scale = new Vector3(1.1F, 1.1F, 1.0F);
					}
					break;

				// ChangeImage
				case EffectType.ChangeImage:
					// Part of the method name that specifies a sprite switching
					// because it varies depending on usage.
					if (component.gameObject.HasComponent<ZennoVik.Component.Image>()) {
						ZennoVik.Component.Image componentImage;
						componentImage = this.component.gameObject.GetComponent<ZennoVik.Component.Image>();
						// Only a name ending in "_off" changes, for example "start_off" becomes
						// "start_on"; any other name stays as it is.
						componentImage.imageName = System.Text.RegularExpressions.Regex.Replace(componentImage.imageName, "_off$","_on");
					}
					break;
			}

		}

		/// <summary>
		/// Triggered by a finger exit event with respect to an effect.
		/// </summary>
		private void EffectOnFingerExit() {

			switch(effectType) {
				// SWELL
				case EffectType.Swell:
					scaleTarget.gameObject.RemoveComponent<ZennoVik.Tween.Scale>();
					scaleTarget.gameObject.RemoveComponent<iTween>();
					if(scaleTarget.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
						// Swells back to normal size, undoing the 1.1 growth from the enter
						// effect.
						scaleTarget.gameObject.GetComponent<ZennoVik.Component.Rect>().Swell(1.0F, 0.1F, ZennoVik.Tween.EaseType.linear);
					}
					break;

				// SCALE
				case EffectType.Scale:
					if (scaleTarget.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
						scaleTarget.gameObject.GetComponent<ZennoVik.Component.Rect>().scale = new Vector3(1.0F, 1.0F, 1.0F);
					}
					break;

				// ChangeImage
				case EffectType.ChangeImage:
					// 切り替えを指定するファイル名の部分
					if (component.gameObject.HasComponent<ZennoVik.Component.Image>()) {
						ZennoVik.Component.Image componentImage;
						componentImage = component.GetComponent<ZennoVik.Component.Image>();
						// The reverse of the enter swap: "start_on" becomes "start_off".
						componentImage.imageName = System.Text.RegularExpressions.Regex.Replace(componentImage.imageName, "_on$","_off");
					}
					break;
			}

			// Restarts the pump that the enter effect stopped, after the size has been reset.
			if(scaleTarget.gameObject.HasComponent<ZennoVik.Behaviour.Pump>()) {
				scaleTarget.gameObject.GetComponent<ZennoVik.Behaviour.Pump>().PumpStart();
			}
		}
		
		#endregion  // Each effect execute from this.

	}

}
