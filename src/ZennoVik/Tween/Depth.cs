/*
 * Animates a draw-order value as a float and applies it to this object and the UI components below
 * it. Awake records whether the object carries a UIWidget or a UIPanel and starts both endpoints
 * at its depth. Each update rounds the value into the object's Rect, sets the cached widget or
 * panel from the Rect's CalculateDepth, then recalculates every Panel, Sprite and Texture in the
 * subtree before firing the update callback. Completion writes the rounded target, repeats the
 * subtree pass and then hands off to the base completion.
 */
using UnityEngine;

namespace ZennoVik.Tween {
	/// <summary>
	/// Tweens draw order; when both a UIWidget and a UIPanel are present, the panel wins because it
	/// is checked second.
	/// </summary>
	[AddComponentMenu("ZennoVik/Tween/Depth")]
	public class Depth : Base {
		private enum ComponentType {
			UIWidget	= 1,
			UIPanel		= 2
		}
		/// <summary>
		/// Keeps its default of 0 when neither component exists; no member has that value, so the
		/// switch in the update matches nothing.
		/// </summary>
		ComponentType componentType;
		private MonoBehaviour component;
		private UIWidget widget;
		private UIPanel panel;

		/// <summary>
		/// Both endpoints live in the base class's float fields, which fits the Float value type
		/// chosen in Awake.
		/// </summary>
		public float from	{ get { return this.floatFrom; }	set { this.floatFrom	= value; } }
		public float to		{ get { return this.floatTo; }		set { this.floatTo		= value; } }

		public void Awake() {
			// The instance ID gives each Depth component its own ID string.
			this.ID				= this.GetInstanceID().ToString();
			this.valueType		= ValueType.Float;

			// Both depths start at the current depth, so with neither component present they stay
			// zero.
			if(null != this.gameObject.GetComponent<UIWidget>()) {
				this.component		= this.gameObject.GetComponent<UIWidget>();
				this.componentType	= ZennoVik.Tween.Depth.ComponentType.UIWidget;
				this.from			= ((UIWidget)this.component).depth;
				this.to				= ((UIWidget)this.component).depth;
			}
			if(null != this.gameObject.GetComponent<UIPanel>()) {
				this.component		= this.gameObject.GetComponent<UIPanel>();
				this.componentType	= ZennoVik.Tween.Depth.ComponentType.UIPanel;
				this.from			= ((UIPanel)this.component).depth;
				this.to				= ((UIPanel)this.component).depth;
			}
		}
		public void OnUpdateTweenDepth(float value) {
			if(this.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
				// Mathf.RoundToInt sends halves to the even integer, so 3.6 becomes 4 and 2.5
				// becomes 2.
				this.gameObject.GetComponent<ZennoVik.Component.Rect>().depth	= Mathf.RoundToInt(value);
				// The cached component takes the Rect's CalculateDepth result, not the raw rounded
				// value.
				switch(this.componentType) {
					case ZennoVik.Tween.Depth.ComponentType.UIWidget:
						((UIWidget)this.component).depth	= this.gameObject.GetComponent<ZennoVik.Component.Rect>().CalculateDepth();
						break;
					case ZennoVik.Tween.Depth.ComponentType.UIPanel:
						((UIPanel)this.component).depth	= this.gameObject.GetComponent<ZennoVik.Component.Rect>().CalculateDepth();
						break;
				}
			}
			// Includes this object, so every Panel, Sprite and Texture below it has its depth
			// recalculated on each update.
			foreach(ZennoVik.Component.Rect component in this.gameObject.GetComponentsInChildren<ZennoVik.Component.Rect>()) {
				if(component is ZennoVik.Component.Panel) {
					((ZennoVik.Component.Panel)component).panel.depth	= ((ZennoVik.Component.Panel)component).CalculateDepth();
				} else if(component is ZennoVik.Component.Sprite) {
					((ZennoVik.Component.Sprite)component).sprite.depth		= ((ZennoVik.Component.Sprite)component).CalculateDepth();
				} else if(component is ZennoVik.Component.Texture) {
					((ZennoVik.Component.Texture)component).texture.depth	= ((ZennoVik.Component.Texture)component).CalculateDepth();
				}
			}
			// Runs only after every depth in the subtree has been written.
			if(null != onUpdateCallback) {
				onUpdateCallback();
			}
		}
		public void OnCompleteTweenDepth() {
			if(this.gameObject.HasComponent<ZennoVik.Component.Rect>()) {
				// Sets the final depth once more in case no update arrived before completion.
				this.gameObject.GetComponent<ZennoVik.Component.Rect>().depth	= Mathf.RoundToInt(this.to);
			}
			// Unlike the update, this pass does not set the cached widget or panel; only the
			// Rect-derived Panel, Sprite and Texture components are recalculated.
			foreach(ZennoVik.Component.Rect component in this.gameObject.GetComponentsInChildren<ZennoVik.Component.Rect>()) {
				if(component is ZennoVik.Component.Panel) {
					((ZennoVik.Component.Panel)component).panel.depth	= ((ZennoVik.Component.Panel)component).CalculateDepth();
				} else if(component is ZennoVik.Component.Sprite) {
					((ZennoVik.Component.Sprite)component).sprite.depth		= ((ZennoVik.Component.Sprite)component).CalculateDepth();
				} else if(component is ZennoVik.Component.Texture) {
					((ZennoVik.Component.Texture)component).texture.depth	= ((ZennoVik.Component.Texture)component).CalculateDepth();
				}
			}
			// Base completion runs last, once all depths hold their final values.
			this.OnCompleteTween();
		}
	}
}
