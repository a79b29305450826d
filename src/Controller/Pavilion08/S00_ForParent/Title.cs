/*
 * Title sprite whose prepare check always passes and whose Perform adds no steps beyond the base.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_ForParent {
	/// <summary>
	/// Title sprite anchored at the top centre.
	/// </summary>
	public class Title : ZennoVik.Component.Sprite, IBase {
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			// The delegate returns true, so this part never blocks preparation.
			prepareDelegate += delegate() {
				return true;
			};
			base.Prepare();
		}
		
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
		}
	}
}
