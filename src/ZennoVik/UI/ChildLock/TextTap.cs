/*
 * Tap-prompt sprite of the child-lock panel with no logic of its own; its preparation always
 * succeeds.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildLock
{
	public class TextTap : ZennoVik.Component.Sprite, IBase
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
