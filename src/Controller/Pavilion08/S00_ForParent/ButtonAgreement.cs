/*
 * Button on the parents' page that opens an agreement web page. A tap passes a delegate to
 * UI.ChildLock. When that delegate runs, it builds the address from the protocol and base-domain
 * constants plus a fixed path and hands it to the utility OpenURL. Preparation and Perform add
 * nothing beyond the base behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_ForParent {
	public class ButtonAgreement : ZennoVik.Component.Sprite, IBase {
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
		}

		//==================================================
		// Input event
		//==================================================
		/// <summary>
		/// タップを感知。
		/// </summary>
		/// <param name="gesture">GestureBase</param>
		public void DidSingleTap(TapGesture gesture) {
			ZennoVik.Utility.UI.ChildLock(delegate() {
				// Joined in the form protocol, "://", domain, then path, with no separator between
				// domain and path.
				string url = ZennoVik.StringExtension.Sprintf("{0}://{1}{2}", ConstantBase.WEBPAGE_PROTOCOL, ConstantBase.WEBPAGE_BASE_DOMAIN, "/ja/app/code0017/agreement/Android");
				ZennoVik.Utility.Application.OpenURL(url);
				return;
			});
		}
	}
}
