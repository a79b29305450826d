using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Review
{
	/// <summary>
	/// Pop-up asking for a review: the background and the buttons Write, Lator and Never in one
	/// row. Each button callback returns whether the pop-up closes.
	/// </summary>
	public class Container : ZennoVik.Component.Container, IBase
	{
		/// 表示周期の種類
		public enum DisplayCycleMode
		{
			Count = 1, // 起動回数
			Hour = 2, // 経過時間
		}

		/// ボタン押下イベント
		public delegate bool OnButtonClickDelegate();

		public OnButtonClickDelegate onButtonClickWrite;
		public OnButtonClickDelegate onButtonClickLator;
		public OnButtonClickDelegate onButtonClickNever;

		/// ボタンの大きさ
		public static Vector2 SIZE_BUTTON = new Vector2(450f, 120f);

		/// ボタンの間隔
		private static Vector2 MARGIN_BUTTON = new Vector2(60f, 30f);

		/// ボタン列の高さ
		private const float POSITION_Y_BUTTON = -400f;

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());

			this.Instantiate<Background>();

			var buttonWrite = this.Instantiate<Button>();
			buttonWrite.buttonType = Button.ButtonType.Write;
			var buttonLator = this.Instantiate<Button>();
			buttonLator.buttonType = Button.ButtonType.Lator;
			var buttonNever = this.Instantiate<Button>();
			buttonNever.buttonType = Button.ButtonType.Never;
		}

		/// ボタンの位置
		public Vector3 CalculatePositionButton(Button.ButtonType buttonType)
		{
			// Write sits left, Lator in the centre and Never right, one button width plus margin
			// apart: ±(450+60) = ±510. Pulled toward the camera so the buttons sit in front of the
			// background and take taps first.
			float positionX = ((int)buttonType - (int)Button.ButtonType.Lator) * (SIZE_BUTTON.x + MARGIN_BUTTON.x);

			return new Vector3(positionX, POSITION_Y_BUTTON, -20f);
		}
	}
}
