/*
 * Banner texture for a menu item: once an item is bound, Prepare has the container load the item's
 * URLImageBanner into this texture, and a tap on the centered item either opens a URL or loads a
 * scene. OpenURL clears the shared _succeedOpenURL flag and tries the scheme URL.
 * OnApplicationPause sets the flag when the app is paused. After half a second OpenURL checks the
 * flag to decide whether to fall back to the market URL.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik.UI.Menu
{
	/// バナー画像
	public class ItemBannerImage : ZennoVik.Component.Texture, IBase
	{
		/// <summary>
		/// Set by OnApplicationPause and cleared at the start of OpenURL; it is read once, after
		/// the 0.5 second wait.
		/// </summary>
		private bool _succeedOpenURL;
		
		/// 準備
		public override void Prepare()
		{
			this.prepareDelegate += () => {
				// Reports not ready until an item is bound, so no load is requested without item
				// data.
				if (null == this.item()) {
					return false;
				}
				this.Container().LoadImageToTexture(this.item().data.applicationMenuId, this.item().data.URLImageBanner, this);
				return true;
			};
			
			base.Prepare();
		}

		/// 開始
		public override IEnumerator Perform()
		{
			yield return base.StartCoroutine(base.Perform());
		}

		/// アプリケーションのポーズ状態が変更されたときに呼ばれる
		public void OnApplicationPause(bool pauseState)
		{
			if (pauseState) {
				this._succeedOpenURL = true;
			}
		}
		
		/// 指での接触開始を検知したとき
		public void DidFingerDown(FingerDownEvent ev)
		{
			// Only the centered item reacts. The tap sound plays before the type switch, so an
			// item whose type is not App, Bundle or Pavilion only plays the sound.
			if (this.item().relativePosition != Item.RelativePosition.Center) {
				return;
			}
			ResourceLoader.instance.PlaySE("ZennoVikMenu/tap_item");

			switch (this.item().data.type) {
			case Item.Type.App:
			case Item.Type.Bundle:
				ZennoVik.Utility.UI.ChildLock(
					delegate() {
						this.StartCoroutine(this.OpenURL());
					}
				);
				break;
			case Item.Type.Pavilion:
				// For a pavilion item, the item's code is used as the scene name.
				Application.LoadLevel(this.item().data.code);
				break;
			}
		}
		
		/// URLを開く
		private IEnumerator OpenURL()
		{
			// スキーム
			this._succeedOpenURL = false;
			Application.OpenURL(this.item().data.URLScheme);
			// The wait gives the app time to be paused if the scheme opened another app; if that
			// happens, OnApplicationPause has already set the flag.
			yield return new WaitForSeconds(0.5f);
			
			// スキームに失敗したら、マーケット（スキームに成功していたら、ポーズでリセット済みなので、失敗したときだけ、行われる）
			if (!this._succeedOpenURL) {
				Application.OpenURL(this.item().data.URLMarket);
			}
		}
	}
}
