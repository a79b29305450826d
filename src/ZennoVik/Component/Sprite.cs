/*
 * Wraps an NGUI UISprite that is created on demand and loaded from a named atlas through
 * ResourceLoader. Prepare registers a readiness check: until a load has happened or been
 * requested, it keeps the sprite invisible, reports false while the atlas name, image name or
 * panel is missing, and then calls LoadImage. LoadImage sets the type and depth, stores a
 * completion callback that applies color, alpha and size, and then requests the image. The
 * obsolete SpriteAnimation subclass reuses this path with a name prefix and a UISpriteAnimation.
 */
using UnityEngine;
using System;

namespace ZennoVik.Component {
	public class Sprite : Image {
		public Sprite () : base() {}

		[SerializeField]
		private string _atlasName = string.Empty;
		public string atlasName {
			get { return _atlasName; }
			set {
				if (value != _atlasName) {
					_atlasName = value;
				}
			}
		}

		[SerializeField]
		private bool _isFullScreen = false;
		public bool isFullScreen {
			get { return _isFullScreen; }
			set { _isFullScreen = value; }
		}

		public UIBasicSprite.Type spriteType;
		/// <summary>
		/// Used as the width and height for Filled, Sliced and Tiled sprites that are not full
		/// screen; the cast truncates toward zero, so a size of (200.7, 50) gives 200 by 50.
		/// </summary>
		public Vector2 spriteSize = new Vector2 (-1, -1);

		[SerializeField]
		private bool _delayLoadImage = false;
		public bool delayLoadImage {
			get { return _delayLoadImage; }
			set { _delayLoadImage = value; }
		}

		private UISprite _sprite;
		public UISprite sprite {
			get {
				if (null == _sprite) { _sprite = gameObject.AddComponentOnce<UISprite>(); }
				return _sprite;
			}
			private set {}
		}

		public override void Prepare () {
			prepareDelegate += () => {
				// hasInvokedLoadImage stops a second load request when this check runs again
				// before the load has finished.
				if (!hasLoadImage && !hasInvokedLoadImage) {
					sprite.alpha = 0f;
					// Delayed sprites count as ready but stay hidden until LoadImage is called
					// explicitly.
					if (delayLoadImage) { return true; }
					if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(imageName)) { return false; }
					if (null == sprite.panel) { return false; }
					LoadImage ();
				}
				return true;
			};
			base.Prepare ();
		}

		public virtual void LoadImage () {
			sprite.type = spriteType;
			sprite.depth = CalculateDepth(depth);
			// Assigned before the loader request, so the callback is already in place whenever
			// completion is signalled.
			onCompleteLoadImage = () => {
				sprite.color = color;
				sprite.alpha = CalculateAlpha(alpha);
				// Simple sprites take their native pixel size, and the other types take an
				// explicit size.
				switch (spriteType) {
				case UIBasicSprite.Type.Simple:
					sprite.MakePixelPerfect ();
					break;
				case UIBasicSprite.Type.Filled:
				case UIBasicSprite.Type.Sliced:
				case UIBasicSprite.Type.Tiled:
					if (isFullScreen) {
						// Looks up the GameObject named "Root" on every load; without it, the
						// GetComponent call throws.
						var screenSize = GameObject.Find("Root").GetComponent<Root>().GetScreenDimension();
						sprite.width = (int) screenSize.x;
						sprite.height = (int) screenSize.y;
					} else {
						sprite.width = (int) spriteSize.x;
						sprite.height = (int) spriteSize.y;
					}
					break;
				}
			};
			ResourceLoader.instance.LoadImage (gameObject, imageName, atlasName);
			hasInvokedLoadImage = true;
			updateSorting = true;
		}

		protected override void ChangeImage () {
			ResourceLoader.instance.LoadImage (gameObject, imageName, atlasName);
			if (spriteType == UIBasicSprite.Type.Simple) { sprite.MakePixelPerfect (); }
		}

		public override void OnDestroy () {
			if (null != sprite) {
				// Detaches the atlas before the component is destroyed, and unused assets are
				// unloaded only after the base teardown.
				if (null != sprite.atlas) { sprite.atlas = null; }
				Destroy (sprite);
				sprite = null;
			}
			base.OnDestroy ();
			Resources.UnloadUnusedAssets ();
		}

	}

	[Obsolete("Instead of `ZennoVik.Behaviour.SpriteAnimation`.")]
	public class SpriteAnimation : Sprite {

	[SerializeField]
	private string _imageNamePrefix = string.Empty;
	public string imageNamePrefix {
		get { return _imageNamePrefix; }
		set {
			if (value != _imageNamePrefix) {
					_imageNamePrefix = value;
					// Once loaded, a new prefix reloads immediately; before that, Prepare uses it.
					if (hasLoadImage) { ChangeImage (); }
			}
		}
	}

	[SerializeField]
	private int _framePerSecond = 2;
	public int framePerSecond {
		get { return _framePerSecond; }
			set {
				if (value != _framePerSecond) {
					_framePerSecond = value;
					// Before loading, the value is only stored; LoadImage copies it into the
					// animation.
					if (hasLoadImage) { spriteAnimation.framesPerSecond = _framePerSecond; }
				}
			}
		}

		private UISpriteAnimation _spriteAnimation;
		public UISpriteAnimation spriteAnimation {
			get {
				if (null == _spriteAnimation) { _spriteAnimation = gameObject.AddComponentOnce<UISpriteAnimation>(); }
				return _spriteAnimation;
			}
			private set {}
		}

		public override void Prepare () {
			// base.Prepare also adds Sprite's own check, which loads only while
			// hasInvokedLoadImage is still false.
			prepareDelegate += () => {
				sprite.alpha = 0f;
				if (string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(imageNamePrefix)) { return false; }
				if (null == sprite.panel) { return false; }
				LoadImage ();
				return true;
			};
			base.Prepare ();
		}

		/// <summary>
		/// Applies color and plain alpha right after the request rather than through
		/// onCompleteLoadImage, and always uses pixel-perfect size.
		/// </summary>
		public override void LoadImage () {
			spriteAnimation.framesPerSecond = framePerSecond;
			sprite.depth = CalculateDepth(depth);
			ResourceLoader.instance.LoadImage (gameObject, imageNamePrefix, atlasName);
			sprite.color = color;
			sprite.alpha = alpha;
			sprite.MakePixelPerfect ();
			hasInvokedLoadImage = true;
		}

	}

}
