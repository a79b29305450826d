/*
 * Builds an alert pop-up as a small tree of components. Container checks its texts and registers
 * Escape, then creates a Background and a Content; Content creates the title, the message and one
 * or two Buttons, and each Button creates its ButtonLabel. Every part reads the shared texts,
 * callbacks and layout helpers through the IBase extension methods, which look the Container up by
 * a fixed scene path. Sizes and positions all come from constants and from the message text, and a
 * button tap runs the matching callback before possibly hiding the container.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;
using ZennoVik.Behaviour;
using System;

namespace ZennoVik.UI.Alert {

	#region Background

	public class Background : ZennoVik.Component.Texture, IBase {
		public Background() : base() {}

		/// <summary>
		/// This delegate always reports ready; the source check and LoadImage call come from
		/// Texture.Prepare, which adds its own delegate when base.Prepare runs.
		/// </summary>
		public override void Prepare () {
			prepareDelegate += () => {
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
		}

	}

	#endregion

	#region Button

	public class Button : ZennoVik.Component.Sprite, IBase {
		public Button() : base() {}

		public enum ButtonType {Positive = 1, Negative = 2};
		public ButtonType buttonType;

		/// <summary>
		/// Every button gets the same 450×120 size, and its position depends on whether the
		/// container has negative-button text.
		/// </summary>
		public override void Prepare () {
			prepareDelegate += () => {
				// Zero is no enum member, so a button whose type was never assigned stays
				// unprepared.
				if (buttonType == 0) { return false; }
				spriteSize = Container.SIZE_BUTTON;
				position = this.Container().CalculatePositionButton(buttonType);
				return true;
			};
			base.Prepare ();
		}

		/// <summary>
		/// The label is created after base.Perform and copies this button's type, so it shows the
		/// positive or the negative text to match.
		/// </summary>
		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());

			var buttonLabel = this.Instantiate<ButtonLabel>();
			buttonLabel.buttonType = buttonType;

			Behaviour.Button.AddComponentTo (this, Behaviour.Button.EffectType.ChangeImage);
		}

		public void DidSingleTap (TapGesture gesture) {
			// The alert closes unless the matching callback returns false; with no callback it
			// always closes.
			var isClose = true;
			// A type outside both cases leaves isClose true, so the alert still hides.
			switch (buttonType) {
			case ButtonType.Positive:
				if (null != this.Container().onSingleTapButtonPositive) {
					isClose = this.Container().onSingleTapButtonPositive();
				}
				break;
			case ButtonType.Negative:
				if (null != this.Container().onSingleTapButtonNegative) {
					isClose = this.Container().onSingleTapButtonNegative();
				}
				break;
			}
			if (isClose) { this.Root().HideContainer<Container>(); }
		}
	}

	/// <summary>
	/// Shows the container's button text in grey, chosen by buttonType; an unset type keeps the
	/// label unprepared, like Button.
	/// </summary>
	public class ButtonLabel : Label, IBase {
		public Button.ButtonType buttonType;

		public override void Prepare () {
			prepareDelegate += () => {
				if (buttonType == 0) { return false; }
				switch (buttonType) {
				case Button.ButtonType.Positive:
					// NGUI colour markup: "[666666]" opens a grey run and "[-]" ends it.
					text = "[{1}]{0}[-]".Sprintf(this.Container().textButtonPositive, "666666");
					break;
				case Button.ButtonType.Negative:
					text = "[{1}]{0}[-]".Sprintf(this.Container().textButtonNegative, "666666");
					break;
				}
				fontSize = Container.FONT_SIZE_BUTTON;
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
		}

	}

	#endregion

	#region Container

	/// <summary>
	/// Alert pop-up; Prepare fails unless title, message and positive-button text are all
	/// non-empty. An empty negative text gives a single centred button.
	/// </summary>
	public class Container : ZennoVik.Component.Container, IBase {
		public string textMessage = string.Empty;
		public string textTitle = string.Empty;
		public string textButtonPositive = string.Empty;
		public string textButtonNegative = string.Empty;
		/// <summary>
		/// The return value decides whether the alert closes after the tap; see
		/// Button.DidSingleTap.
		/// </summary>
		public delegate bool OnSingleTapButtonDelegate ();

		/// <summary>
		/// Copied onto the Background in Perform; by default it is black with zero alpha.
		/// </summary>
		public Color backgroundColor = Color.black;
		public float backgroundAlpha = 0f;

		public OnSingleTapButtonDelegate onSingleTapButtonPositive;
		public OnSingleTapButtonDelegate onSingleTapButtonNegative;

		public const string DEFAULT_TEXT_BUTTON_POSITIVE = "OK";
		public const string DEFAULT_TEXT_BUTTON_NEGATIVE = "キャンセル";

		/// <summary>
		/// Two buttons at ±285 with a half-width of 225 span 1020, which fits inside the 1050
		/// two-button minimum.
		/// </summary>
		public const float MAX_WIDTH = 1600f;
		public const float MIN_WIDTH_SINGLE = 570f;
		public const float MIN_WIDTH_DOUBLE = 1050f;
		public const float MAX_HEIGHT = 600f;

		public const int MAX_CHAR_LENGTH = 30;
		/// <summary>
		/// Caps message height at 10 × 60 = 600, the same as MAX_HEIGHT; longer messages scroll in
		/// ContentMessage.
		/// </summary>
		public const int MAX_LINE_NUMBER = 10;

		public const int FONT_SIZE_TITLE = 75;
		public const int FONT_SIZE_MESSAGE = 60;
		public const int FONT_SIZE_BUTTON = 60;

		public static Vector2 MARGIN_TITLE = new Vector2 (60f, 30f);
		public static Vector2 MARGIN_MESSAGE = new Vector2 (0f, 30f);
		public static Vector2 MARGIN_BUTTON = new Vector2 (60f, 30f);
		public static Vector2 PADDING_CONTENT = new Vector2 (60f, 30f);
		public static Vector2 SIZE_BUTTON = new Vector2(450f, 120f);

		public Container () : base () {}

		/// <summary>
		/// Both stay null until Perform creates them.
		/// </summary>
		public Content content;
		public Background background;

		public override void Prepare () {

			// Escape closes the alert and resumes time, so a game paused behind it does not stay
			// frozen.
			this.Root().keyEventManager.RegisterKeyUpEvent (this, KeyCode.Escape, () => {
				this.Root ().HideContainer<Container>();
				// 一時ポーズを解除
				if (Time.timeScale != 1f) { Time.timeScale = 1f; }
				return true;
			});

			prepareDelegate += () => {
				// Negative text may be empty; that only drops the second button and narrows the
				// minimum width.
				if (string.IsNullOrEmpty(textTitle) || string.IsNullOrEmpty(textMessage) || string.IsNullOrEmpty(textButtonPositive)) {
					return false;
				}
				return true;
			};
			base.Prepare ();
		}

		/// <summary>
		/// The background is created before the content.
		/// </summary>
		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());

			background = this.Instantiate<Background>();
			background.color = backgroundColor;
			background.alpha = backgroundAlpha;

			content = this.Instantiate<Content>();
		}

		// ========== Calculate UI Size/Position ==========

		// コンテンツ（グレーの部分）の大きさ
		public Vector2 CalculateSizeContent () {
			// Example: a one-line message of 12 characters with two buttons gives a message size
			// of 1050×60, so width is 1050 + 0 + 120 = 1170 and height is 60 + 75 + 60 + 60 + 120
			// + 60 + 60 = 495.
			var sizeContentMessage = CalculateSizeContentMessage();

			var width = 0f;
			width += sizeContentMessage.x;
			width += MARGIN_MESSAGE.x * 2f;
			width += PADDING_CONTENT.x * 2f;

			var height = 0f;
			height += MARGIN_TITLE.y * 2f;
			height += FONT_SIZE_TITLE;
			height += sizeContentMessage.y;
			height += MARGIN_MESSAGE.y * 2f;
			height += SIZE_BUTTON.y;
			height += MARGIN_BUTTON.y * 2f;
			height += PADDING_CONTENT.y * 2f;

			return new Vector2(width, height);
		}

		// メッセージ領域の大きさ
		public Vector2 CalculateSizeContentMessage () {
			int maxCharCountOfLines = 0;
			// Line count is newline count plus one, so an empty message still counts as one line.
			int numOfLines = textMessage.Length - textMessage.Replace("\n", "").Length  + 1;

			// The longest line, in characters, sets the width; a "\r" left before a "\n" counts as
			// a character.
			foreach(var line in textMessage.Split('\n')) {
				maxCharCountOfLines = (line.Length <= maxCharCountOfLines) ? maxCharCountOfLines : line.Length;
			}

			// 幅を算出
			var width = 0f;
			// MARGIN_MESSAGE.x is zero, so the double subtraction here and below changes nothing
			// with the current values.
			var minWidth = (string.IsNullOrEmpty(textButtonNegative) ? MIN_WIDTH_SINGLE : MIN_WIDTH_DOUBLE) - MARGIN_MESSAGE.x * 2f;
			var maxWidth = MAX_WIDTH - MARGIN_MESSAGE.x * 2f;
			// FONT_SIZE_MESSAGE serves as the per-character width. Example: 12 characters
			// give 720, below 1050 with two buttons, so width becomes 1050.
			if (maxCharCountOfLines * FONT_SIZE_MESSAGE < minWidth) {
				width = minWidth - MARGIN_MESSAGE.x * 2f;
			} else if (maxCharCountOfLines * FONT_SIZE_MESSAGE > maxWidth) {
				// Example: 30 characters give 1800, above 1600, so width is clamped to 1600.
				width = maxWidth - MARGIN_MESSAGE.x * 2f;
			} else {
				// Example: 20 characters fall between the limits and give 20 × 60 = 1200.
				width = maxCharCountOfLines * FONT_SIZE_MESSAGE;
			}

			// 高さを算出
			var height = (MAX_LINE_NUMBER < numOfLines ? MAX_LINE_NUMBER : numOfLines) * FONT_SIZE_MESSAGE;

			return new Vector2(width, height);
		}

		public Vector3 CalculatePositionContentTitle () {
			float positionX = 0f;
			float positionY = 0f;
			float positionZ = 0f;

			// Measured down from the content's top edge; with a content height of 495 this gives
			// 247.5 − 30 − 37.5 − 30 = 150.
			positionY += CalculateSizeContent().y / 2f;
			positionY -= MARGIN_TITLE.y;
			positionY -= FONT_SIZE_TITLE / 2f;
			positionY -= PADDING_CONTENT.y;

			return new Vector3(positionX, positionY, positionZ);
		}

		/// <summary>
		/// Unlike the title and buttons, this offset does not depend on the message size or the
		/// content height.
		/// </summary>
		public Vector3 CalculatePositionContentMessage () {
			float positionX = 0f;
			float positionY = 0f;
			float positionZ = 0f;

			// Centres the message between the title band at the top and the button band at the
			// bottom; with current values it is (60+120-60-75)/2 = 22.5.
			positionY += MARGIN_BUTTON.y * 2f;
			positionY += SIZE_BUTTON.y;
			positionY -= MARGIN_TITLE.y * 2f;
			positionY -= FONT_SIZE_TITLE;
			positionY /= 2f;

			return new Vector3(positionX, positionY, positionZ);
		}

		public Vector3 CalculatePositionButton (Button.ButtonType buttonType) {
			float positionX = 0f;
			float positionY = 0f;
			float positionZ = 0f;

			if (!string.IsNullOrEmpty(textButtonNegative)) {
				positionX += SIZE_BUTTON.x / 2f;
				positionX += MARGIN_BUTTON.x;
				// With two buttons, positive sits right and negative left at ±(225+60) = ±285; one
				// button stays centred.
				positionX *= (buttonType == Button.ButtonType.Positive) ? 1f : -1f;
			}

			// Measured up from the content's bottom edge; with a content height of 495 this gives
			// −247.5 + 30 + 60 + 30 = −127.5.
			positionY -= CalculateSizeContent().y / 2f;
			positionY += MARGIN_BUTTON.y;
			positionY += SIZE_BUTTON.y / 2f;
			positionY += PADDING_CONTENT.y;

			// Pulled toward the camera so the buttons sit in front of the content and take taps
			// first.
			positionZ -= 20f;

			return new Vector3(positionX, positionY, positionZ);

		}
	}

	#endregion

	#region Content

	/// <summary>
	/// The grey panel is sized by Container.CalculateSizeContent, so its size follows the message
	/// length and the button count.
	/// </summary>
	public class Content : ZennoVik.Component.Sprite, IBase {

		public Content() : base() {}

		public override void Prepare () {
			prepareDelegate += () => {
				spriteSize = this.Container().CalculateSizeContent();
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());

			this.Instantiate<ContentTitle>();
			this.Instantiate<ContentMessage>();

			// A button is created only when its text is non-empty, so an empty negative text gives
			// one button, which CalculatePositionButton centres.
			if (!string.IsNullOrEmpty(this.Container().textButtonPositive)) {
				var buttonPositive = this.Instantiate<Button>();
				buttonPositive.buttonType = Button.ButtonType.Positive;
			}
			if (!string.IsNullOrEmpty(this.Container().textButtonNegative)) {
				var buttonNegative = this.Instantiate<Button>();
				buttonNegative.buttonType = Button.ButtonType.Negative;
			}
		}
	}

	#endregion

	#region ContentMessage

	/// <summary>
	/// Places the grey message text with Container.CalculatePositionContentMessage and wraps it in
	/// a vertical scroll area.
	/// </summary>
	public class ContentMessage : Label, IBase {

		public ContentMessage() : base() {}

		public override void Prepare () {
			prepareDelegate += () => {
				position = this.Container().CalculatePositionContentMessage ();
				text = "[{1}]{0}[-]".Sprintf(this.Container().textMessage, "666666");
				fontSize = Container.FONT_SIZE_MESSAGE;
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());

			// The visible area is the clamped message size, so messages over 10 lines scroll
			// vertically.
			Behaviour.ScrollableContent.AddComponentTo(this, Behaviour.ScrollableContent.ScrollAxis.Vertical, this.Container ().CalculateSizeContentMessage ());
		}

	}

	#endregion

	#region ContentTitle

	/// <summary>
	/// Grey title text at FONT_SIZE_TITLE, placed near the top edge of the content.
	/// </summary>
	public class ContentTitle : Label, IBase {
		public ContentTitle() : base() {}

		public override void Prepare () {
			prepareDelegate += () => {
				position = this.Container().CalculatePositionContentTitle();
				text = "[{1}]{0}[-]".Sprintf(this.Container().textTitle, "666666");
				fontSize = Container.FONT_SIZE_TITLE;
				return true;
			};
			base.Prepare ();
		}

		public override System.Collections.IEnumerator Perform () {
			yield return StartCoroutine (base.Perform ());
		}

	}

	#endregion

	/// <summary>
	/// Marker interface whose only role is to give the alert components the Root and Container
	/// extension methods.
	/// </summary>
	public interface IBase {
	}

	public static class IBaseExtensions {
		public static ZennoVik.Component.Root Root (this IBase self) {
			// The object named "Root" is searched for on every call, not cached.
			return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>();
		}

		public static Container Container (this IBase self) {
			// Resolves the alert container by its fixed path on every call; GameObject.Find
			// returns null when the object is missing or inactive, so the GetComponent call would
			// then throw.
			return GameObject.Find("Root/Camera/ContainerAlert").GetComponent<Container>();
		}
	}
}
