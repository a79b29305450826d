/*
 * Wraps an NGUI UITexture whose image can come from five sources, chosen in fixed priority: data
 * URI, URL, Texture2D, raw bytes, then image name. Prepare hides the texture and reports false
 * only when all five are empty, unless loading is delayed. LoadImage sizes the widget, requests
 * the image, applies color and alpha and sets hasLoadImage. After that, assigning a different
 * value to any source setter calls ChangeImage, which repeats only the source choice. On destroy,
 * materials are released according to a static usage count shared by every Texture.
 */
using UnityEngine;
using System.Collections.Generic;
using ZennoVik;
using System;
using System.Text.RegularExpressions;
using ZennoVik.Component;

namespace ZennoVik.Component {
	public class Texture : Image {
		public Texture () : base() {}

		/// <summary>
		/// Keyed by material instance ID and shared across all instances; this class only
		/// decrements entries.
		/// </summary>
		public static Dictionary<int, int> materialUsageCountMap = new Dictionary<int, int>();

		[SerializeField]
		private bool _isFullScreen = false;
		public bool isFullScreen {
			get { return _isFullScreen; }
			set { _isFullScreen = value; }
		}

		[HideInInspector]
		private string _dataURI = string.Empty;
		public string dataURI {
			get { return _dataURI; }
			set {
				if (value != _dataURI) {
					_dataURI = value;
					// Change detection compares by reference for the byte array and Texture2D
					// setters, so changing the contents of the same array does not trigger a
					// reload.
					if (hasLoadImage) { ChangeImage (); }
				}
			}
		}

		[HideInInspector]
		private byte[] _dataBinary;
		public byte[] dataBinary {
			get {
				return _dataBinary;
			}
			set {
				if (_dataBinary != value) {
					_dataBinary = value;
					if (hasLoadImage) { ChangeImage (); }
				}
			}
		}

		private string _imageURL = string.Empty;
		public string imageURL {
			get {
				return _imageURL;
			}
			set {
				if (_imageURL != value) {
					_imageURL = value;
					if (hasLoadImage) { ChangeImage (); }
				}
			}
		}

		private Texture2D _texture2D;
		public Texture2D texture2D {
			get {
				return _texture2D;
			}
			set {
				if (_texture2D != value) {
					_texture2D = value;
					if (hasLoadImage) { ChangeImage (); }
				}
			}
		}

		/// <summary>
		/// The default of one means a 1 by 1 widget unless a size is set or isFullScreen is true.
		/// </summary>
		public Vector2 textureSize = Vector2.one;

		[SerializeField]
		private bool _delayLoadImage = false;
		public bool delayLoadImage {
			get { return _delayLoadImage; }
			set { _delayLoadImage = value; }
		}

		[SerializeField]
		private bool _colorOverrideLuminance = false;
		public bool colorOverrideLuminance {
			get { return _colorOverrideLuminance; }
			set { _colorOverrideLuminance = value; }
		}

		private UITexture _texture;
		public UITexture texture {
			get {
				if (null == _texture) { _texture = gameObject.AddComponentOnce<UITexture>(); }
				return _texture;
			}
			private set {}
		}

		public override void Prepare () {
			prepareDelegate += () => {
				texture.alpha = 0f;
				if (delayLoadImage) { return true; }
				// A single non-empty source is enough to load.
				if (
					string.IsNullOrEmpty(imageName) &&
					string.IsNullOrEmpty(dataURI) &&
					string.IsNullOrEmpty(imageURL) &&
					dataBinary == null &&
					texture2D == null
				) {
					return false;
				}
				LoadImage ();
				return true;
			};
			base.Prepare ();
		}

		public void LoadImage() {
			texture.depth = CalculateDepth(depth);

			// Size is set before the image is requested, and screen size wins over textureSize.
			if (isFullScreen) {
				var screenSize = GameObject.Find("Root").GetComponent<Root>().GetScreenDimension();
				texture.width = (int) screenSize.x;
				texture.height = (int) screenSize.y;
			} else {
				texture.width = (int) textureSize.x;
				texture.height = (int) textureSize.y;
			}

			if (!string.IsNullOrEmpty(dataURI)) {
				// Strips only a png, jpg or jpeg data prefix, for example
				// "data:image/jpeg;base64,<payload>" becomes "<payload>"; any other prefix stays
				// and FromBase64String throws FormatException.
				byte[] byteArray = Convert.FromBase64String(Regex.Replace(dataURI, "^data:image/(png|jpe?g);base64,", string.Empty));
				ResourceLoader.instance.LoadImage(gameObject, byteArray);
			} else if (!string.IsNullOrEmpty(imageURL)) {
				ResourceLoader.instance.LoadImageFromURL(gameObject, imageURL);
			} else if (texture2D != null) {
				ResourceLoader.instance.LoadImageFromTexture2D(gameObject, texture2D);
			} else if (dataBinary != null) {
				ResourceLoader.instance.LoadImage(gameObject, dataBinary);
			} else if (!string.IsNullOrEmpty(imageName)) {
				ResourceLoader.instance.LoadImage(gameObject, imageName);
			}

			texture.color = color;
			texture.alpha = CalculateAlpha(alpha);
			// Setting this here makes later source changes go through ChangeImage.
			hasLoadImage = true;
			updateSorting = true;
		}

		/// <summary>
		/// Uses the same priority as LoadImage but leaves size, color and alpha as they are.
		/// </summary>
		protected override void ChangeImage() {
			if (!string.IsNullOrEmpty(dataURI)) {
				byte[] byteArray = Convert.FromBase64String(Regex.Replace(dataURI, "^data:image/(png|jpe?g);base64,", string.Empty));
				ResourceLoader.instance.LoadImage(gameObject, byteArray);
			} else if (!string.IsNullOrEmpty(imageURL)) {
				ResourceLoader.instance.LoadImageFromURL(gameObject, imageURL);
			} else if (texture2D != null) {
				ResourceLoader.instance.LoadImageFromTexture2D(gameObject, texture2D);
			} else if (dataBinary != null) {
				ResourceLoader.instance.LoadImage(gameObject, dataBinary);
			} else if (!string.IsNullOrEmpty(imageName)) {
				ResourceLoader.instance.LoadImage(gameObject, imageName);
			}
		}

		public override void OnDestroy () {
			// Unlike Sprite, the base teardown runs before the texture is released.
			base.OnDestroy ();
			if (null != texture) {
				// Shader側で作成されるインスタンスを削除
				if (null != texture.material) {
					if (materialUsageCountMap.ContainsKey(texture.material.GetInstanceID()) ) {
						materialUsageCountMap [texture.material.GetInstanceID()]--;
					}

					// A count of 1 drops to 0 and the material is kept; a count of 0 drops to -1,
					// or a missing entry, and the material is destroyed.
					if (!materialUsageCountMap.ContainsKey(texture.material.GetInstanceID()) || materialUsageCountMap [texture.material.GetInstanceID()] < 0 ) {
						if (null != texture.material.mainTexture) {
							texture.material.mainTexture = null;
						}

						if (texture.material.HasProperty("_MaskTex") && null != texture.material.GetTexture("_MaskTex")) {
							// マスク画像がアタッチされている場合、テクスチャの参照を解放しておく
							texture.material.SetTexture("_MaskTex", null);
						}

						UnityEngine.Object.Destroy (texture.material);
					}
					// The reference is cleared whether or not the material was destroyed.
					texture.material = null;
				}

				if (null != texture.mainTexture) {
					texture.mainTexture = null;
				}

				Destroy (texture);
				texture = null;
			}
		}
	}

}
