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
	/// Content sprite of the timer dialog. Preparation always succeeds because it needs no data.
	/// </summary>
	public class Content : ZennoVik.Component.Sprite, IBase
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
