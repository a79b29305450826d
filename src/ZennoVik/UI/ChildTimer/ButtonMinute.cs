/*
 * Minute-choice button sprite of the child-timer screen with no handler of its own; preparation
 * always succeeds and Perform defers to the base.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildTimer
{
	public class ButtonMinute : ZennoVik.Component.Sprite, IBase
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
