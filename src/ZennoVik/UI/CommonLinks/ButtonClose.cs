/*
 * Closes the links screen: it hides the container's main part, slides the container to y -1536
 * over 0.5 s, waits and then hides the container.
 */
using System.Collections;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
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

		// MARK - Touch Handler

		public void DidFingerDown(FingerDownEvent ev)
		{
			// A Close sequence left from an earlier tap is stopped and removed first, so a
			// repeated tap starts a fresh sequence.
			if (true == sequence.Exists("Close"))
			{
				sequence.Load("Close").StopImmediately();
				sequence.Remove("Close");
			}

			// The 1 s wait covers the 0.5 s slide before the container is hidden.
			sequence.InitOrLoad("Close")
					.Add(() =>
					{
						this.Container().main.Hide();
						this.Container().MoveToY(-1536f, 0.5f);
					})
					.Wait(1)
					.Add(() => this.Root().HideContainer<Container>())
					.Run();
		}
	}
}
