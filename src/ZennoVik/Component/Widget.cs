/*
 * Base for widget components that holds a color and collider size and forwards them to the
 * UISprite or UITexture of Sprite and Texture subclasses.
 */
using UnityEngine;

namespace ZennoVik.Component {
	public class Widget : Rect, IInstantiatableInPanel {
		private UIWidget _widget;
		public UIWidget widget {
			get {
				// Uses GetComponent, not an add, so this stays null when no UIWidget is attached.
				if (null == _widget) { _widget = gameObject.GetComponent<UIWidget>(); }
				return _widget;
			}
			private set {}
		}

		[SerializeField]
		private Color _color = Color.white;

		public Color color {
			get { return _color; }
			set {
				_color = value;
				if (this is Sprite) { gameObject.AddComponentOnce<UISprite>().color = value; }
				if (this is Texture) { gameObject.AddComponentOnce<UITexture>().color = value; }
			}
		}

		public override Vector3 boxColliderSize {
			get { return base.boxColliderSize; }
			set {
				// Unchanged, zero and unit vectors are ignored; otherwise automatic collider
				// resizing is switched off so the explicit size is kept.
				if (base.boxColliderSize != value && value != Vector3.zero && value != Vector3.one) { 
					base.boxColliderSize = value;
					if (this is Sprite) { ((Sprite)this).sprite.autoResizeBoxCollider = false; }
					if (this is Texture) { ((Texture)this).texture.autoResizeBoxCollider = false; }
				}
			}
		}
	}
}
