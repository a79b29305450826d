using System.Collections;
using jp.galnebex.tagon;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.System;
using ZennoVik.Utility;
using UnityEngine;
using ChooseType = ZennoVik.Utility.Math.Roulette.ChooseType;

namespace ZennoVik.UI.ChildTimer
{
	/// <summary>
	/// Close button sprite of the timer dialog. It has no touch handler of its own.
	/// </summary>
	public class ButtonClose : ZennoVik.Component.Sprite, IBase
	{
		// MARK - Initialization

		public override void Prepare()
		{
			prepareDelegate	+= () => true;

			base.Prepare();
		}

		public override IEnumerator Perform()
		{
			yield return StartCoroutine(base.Perform());
		}
	}
}
