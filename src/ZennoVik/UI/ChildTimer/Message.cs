/*
 * Label that picks its Japanese text from the child-timer container's mode while it prepares. In
 * Lock mode it asks an adult to hold the button below for five seconds to allow further play. In
 * Setting mode it prompts for the continuous play time per session.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildTimer
{
	public class Message : ZennoVik.Component.Label, IBase
	{
		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () =>
							   {
									// A mode other than Lock or Setting leaves the text as it was,
									// and preparation still succeeds.
									switch (this.Container().mode)
									{
										case Container.Mode.Lock:
										{
											this.text			= "大人の方へ\n　引き続き利用を許可する場合には、\n　下のボタンを5秒間押し続けてください。";
											break;
										}

										case Container.Mode.Setting:
										{
											this.text			= "1回あたりの連続して遊べる時間を設定してください。";
											break;
										}
									}

									return true;
							   };

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());
		}
	}
}
