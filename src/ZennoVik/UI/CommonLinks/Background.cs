/*
 * Texture background of the links screen. Its preparation always succeeds and its tap, finger-down
 * and finger-up handlers have empty bodies.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
	public class Background : ZennoVik.Component.Texture, IBase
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

		// MARK - Touch Handler

		public void DidSingleTap(TapGesture tap)
		{
		}

		public void DidFingerDown(FingerDownEvent ev)
		{
		}

		public void DidFingerUp(FingerUpEvent ev)
		{
		}
	}
}
