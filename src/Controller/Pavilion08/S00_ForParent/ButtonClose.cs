/*
 * Close button for the parents' page. After the base Perform, it multiplies its box collider size
 * by 1.5, making the hit area larger than the sprite. A tap calls the page container's Hide, which
 * slides the page down before hiding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_ForParent {
	public class ButtonClose : ZennoVik.Component.Sprite, IBase {
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				return true;
			};
			base.Prepare();
		}
		
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
			boxColliderSize *= 1.5f;
		}

		//==================================================
		// Input event
		//==================================================
		/// <summary>
		/// タップを感知。
		/// </summary>
		public void DidSingleTap() {
			this.Container().Hide();
		}
	}
}
