/*
 * Second background layer for the parents' page. Its prepare delegate, registered before
 * base.Prepare, sizes the sprite to Root's screen dimension. Perform adds nothing beyond the base
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_ForParent {
	public class Background02 : ZennoVik.Component.Sprite, IBase {
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				spriteSize = this.Root().GetScreenDimension();
				return true;
			};
			base.Prepare();
		}
		
		//==================================================
		// Behaviour
		//==================================================
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
		}
	}
}
