/*
 * Label that picks its Japanese heading from the child-timer container's mode. In Lock mode it
 * tells the child time is up and to hand the device to a parent. In Setting mode it titles the
 * play-time setting.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildTimer
{
	public class Title : ZennoVik.Component.Label, IBase
	{
		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () =>
							   {
									// As in Message, an unset or unknown mode keeps the current
									// text and still returns true.
									switch (this.Container().mode)
									{
										case Container.Mode.Lock:
										{
											this.text			= "じかんだよ。パパ・ママにわたしてね！";
											break;
										}

										case Container.Mode.Setting:
										{
											this.text			= "連続プレイ時間を設定";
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
