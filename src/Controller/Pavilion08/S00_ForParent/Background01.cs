/*
 * Full-screen texture for the parents' page. Its prepare delegate, added before base.Prepare runs,
 * sets the texture size to the screen dimension reported by Root. Perform only runs the base
 * coroutine, and DidSingleTap is empty, so taps on the background do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_ForParent {
	public class Background01 : ZennoVik.Component.Texture, IBase {
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				textureSize = this.Root().GetScreenDimension();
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

		//==================================================
		// Input event
		//==================================================
		/// <summary>
		/// タップを感知。
		/// </summary>
		/// <param name="tap">TapGesture</param>
		public void DidSingleTap(TapGesture tap) {

		}
	}
}
