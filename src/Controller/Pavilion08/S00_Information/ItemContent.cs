/*
 * Texture showing one announcement's image that opens its link when tapped. The prepare step
 * reports false until item is set. It then reads url_app as the primary URL, url_web as the
 * fallback and image as the data URI. A tap clears successOpenURL and, through UI.ChildLock,
 * starts OpenURL. OpenURL passes both URLs to the utility OpenURL while the flag is still false.
 * OnApplicationPause sets the flag once the app is paused.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Utility;

namespace Controller.Pavilion08.S00_Information {
	public class ItemContent : ZennoVik.Component.Texture, IBase {
		//==================================================
		// Value
		//==================================================
		public Item item;
		/// <summary>
		/// Cleared on each tap and set by OnApplicationPause; OpenURL runs only while it is false.
		/// </summary>
		private bool successOpenURL = false;
		private string urlNormal;
		private string urlFailover;
		
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				if (null == item) {
					return false;
				}
				
				// URL
				urlNormal = (string)item.announcement["url_app"];
				urlFailover = (string)item.announcement["url_web"];
				
				// 画像
				dataURI = (string)item.announcement["image"];
				
				return true;
			};
			base.Prepare();
		}
		
		//==================================================
		// Input event
		//==================================================
		/// <summary>
		/// タップを感知。
		/// </summary>
		/// <param name="gesture">GestureBase</param>
		public void DidSingleTap(TapGesture gesture) {
			// URLを開く
			successOpenURL = false;
			
			UI.ChildLock(delegate() {
				// Started by string name, so the coroutine method must keep exactly the name
				// OpenURL.
				StartCoroutine("OpenURL");
				return;
			});
		}
		
		/// <summary>
		/// URLを開く。
		/// </summary>
		/// <returns></returns>
		private IEnumerator OpenURL() {
			// Skips opening when url_app was an empty string, or when a pause has already been
			// seen since the tap.
			if (string.Empty != urlNormal && false == successOpenURL) {
				ZennoVik.Utility.Application.OpenURL(urlNormal, urlFailover);
			}
			yield break;
		}
		
		//==================================================
		// Native callback
		//==================================================
		public void OnApplicationPause() {
			if(false == successOpenURL) {
				successOpenURL = true;
			}
		}
	}
}
