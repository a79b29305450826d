/*
 * Static title sprite of the child-lock panel; its preparation always succeeds and Perform only
 * runs the base behaviour.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.ChildLock
{
	public class ContentTitle : ZennoVik.Component.Sprite, IBase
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
