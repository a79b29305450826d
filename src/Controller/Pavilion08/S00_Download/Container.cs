/*
 * Checks whether this pavilion's asset bundles must be downloaded for the current language and, if
 * so, shows a progress screen while it fetches them. It compares a version stored in PlayerPrefs
 * with the build's asset bundle version. Download filters the resource list and hands it to
 * DownloadAssetBundleAll. That coroutine reports bundles that are already cached as done at once
 * and starts a loader coroutine for each other bundle whenever the loader allows a parallel
 * download. Each completion advances the Progress counter, and the completion that empties it
 * calls OnFinishDownload, which records the version and moves on to the prologue and title
 * containers. A timeout or failure sets abortDownload and shows an alert.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;
using ZennoVik;
using ZennoVik.Setting;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Download {
	public class Container : ZennoVik.Component.Container, IBase {
		/// <summary>
		/// Must be set before preparation. It forms part of the PlayerPrefs version key and selects
		/// which resources Download fetches.
		/// </summary>
		public string pavilionName;

		//==================================================
		// Value
		//==================================================
		private Progress progress;
		/// <summary>
		/// Set by the timeout and failure delegates. It is checked only before each new package
		/// starts, so downloads already running keep going.
		/// </summary>
		private bool abortDownload;

		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			//
			this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, delegate() {
				this.Root().GetContainer<Controller.Pavilion08.S01_Title.Container>()
					.buttonStart.GetComponent<UnityEngine.Collider2D>().enabled = true;
				this.Root().HideContainer<Container>();
				ValraDex.AlvitroGlobal.ShowSDKUI(true);
				return true;
			});

			//
			prepareDelegate += delegate() {
				// Reports false for a null or empty name, because both the version key and the
				// resource filter depend on it.
				if (string.IsNullOrEmpty(pavilionName)) {
					return false;
				}
				return true;
			};
			base.Prepare();
		}

		/// <summary>
		/// 実行。
		/// </summary>
		/// <returns>実行コルーチン</returns>
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());

			// The key joins the pavilion name and the language. The default of -1 means "never
			// downloaded", so any non-negative build version forces a download. A stored 3 against
			// a build version of 4 downloads; a stored 4 skips.
			if (PreviewLabs.PlayerPrefs.GetInt(StringExtension.Sprintf("loadedAssetBundleVersion{0}{1}", pavilionName, I18N.currentLanguage), -1) < BuildSetting.instance.assetBundleVersion) {
				// ダウンロードが必要
				this.Instantiate<Background>();
				// Kept in a field because Download and DownloadAssetBundleAll both drive this
				// progress bar.
				progress = this.Instantiate<Progress>();
				this.Instantiate<Character>();
				this.Instantiate<NowLoading>();
				this.Instantiate<Message>();

				//
				yield return new WaitForSeconds(0.1f);
				Download();
			} else {
				// ダウンロードの必要なし
				this.Root()
					.ToggleContainer<Controller.Pavilion08.S02_Prologue.Container, Controller.Pavilion08.S01_Title.Container>();
				this.Root().HideContainer<Container>();
			}
			yield break;
		}

		public void Download() {
			// Resets the shared loader before a new batch is filtered and started.
			AssetBundleLoader.instance.Reset();
			List<ResourceInformation> list = ResourceInformationList.instance.Filter(ResourceInformation.LoadType.AssetBundle, pavilionName);
			// With nothing to fetch, it moves on without writing the version key, so the same
			// check runs again next time.
			if (list.Count == 0) {
				this.Root().ToggleContainer<Controller.Pavilion08.S02_Prologue.Container, Controller.Pavilion08.S01_Title.Container>();
				this.Root().HideContainer<Container>();
				return;
			}

			// The count equals the list length, so hasFinished turns true only after every entry
			// has been reported once.
			progress.InitializeCount(list.Count);
			StartCoroutine(DownloadAssetBundleAll(list));
		}
		
		/// <summary>
		/// The version is written only after all bundles have reported completion. Flush persists
		/// it, so an interrupted download is retried on the next run.
		/// </summary>
		public void OnFinishDownload() {
			PreviewLabs.PlayerPrefs.SetInt(StringExtension.Sprintf("loadedAssetBundleVersion{0}{1}", pavilionName, I18N.currentLanguage), BuildSetting.instance.assetBundleVersion);
			PreviewLabs.PlayerPrefs.Flush();
			
			this.Root().ToggleContainer<Controller.Pavilion08.S02_Prologue.Container, Controller.Pavilion08.S01_Title.Container>();
			this.Root().HideContainer<Container>();
		}

		private IEnumerator DownloadAssetBundleAll(List<ResourceInformation> list) {
			// Waits frame by frame until Progress, its mask and the foreground exist. They are
			// created in their own Perform coroutines, and Proceed needs the mask.
			while(null == progress || (null == progress.progressMask || null == progress.progressMask.progressForeground)) {
				yield return 0;
			}

			// Called once per entry, whether cached or downloaded. With 3 entries, the third call
			// drops countRemain to 0 and finishes.
			OnCompleteLoadAssetBundleDelegate onCompleteDelegate = delegate(ResourceInformation resourceInformation, GameObject go, AssetBundle assetBundle) {
				progress.Proceed();
				if(progress.hasFinished) {
					OnFinishDownload();
				}
                return;
			};

			// A timeout and an error are handled the same way: stop issuing new packages, show the
			// alert, and on OK re-enable the title start button and go back to the title.
			OnTimeoutLoadAssetBundleDelegate onTimeoutDelegate = delegate(ResourceInformation resourceInformation, GameObject go, string errorMessage) {
				abortDownload = true;
				ZennoVik.Utility.UI.Alert("网络异常", "当前网络信号异常，\n请在网络状态良好下重试。", "OK", delegate() {
					this.Root().GetContainer<Controller.Pavilion08.S01_Title.Container>()
						.buttonStart.GetComponent<UnityEngine.Collider2D>().enabled = true;
					this.Root().HideContainer<Container>();
					ValraDex.AlvitroGlobal.ShowSDKUI(true);
					return true;
				});
                return;
            };

			OnFailureLoadAssetBundleDelegate onErrorDelegate = delegate(ResourceInformation resourceInformation, GameObject go, string errorMessage) {
				abortDownload = true;
				ZennoVik.Utility.UI.Alert("网络异常", "当前网络信号异常，\n请在网络状态良好下重试。", "OK", delegate() {
					this.Root().GetContainer<Controller.Pavilion08.S01_Title.Container>()
						.buttonStart.GetComponent<UnityEngine.Collider2D>().enabled = true;
					this.Root().HideContainer<Container>();
					ValraDex.AlvitroGlobal.ShowSDKUI(true);
					return true;
				});
                return;
			};

			foreach (ResourceInformation ri in list) {
				// The abort is noticed only between items. Bundles already started may still
				// finish and call the completion delegate.
				if(abortDownload) {
					this.Root().HideContainer<Container>();
					break;
				}
				// A cached bundle is counted through the same completion delegate with null
				// arguments, which the delegate does not read.
				if(AssetBundleLoader.IsCached(ri)) {
					// ダウンロード済み
					onCompleteDelegate(null, null, null);
					continue;
				}
				// Holds off starting another download until the loader reports room for a parallel
				// download.
				while (!AssetBundleLoader.instance.canParallelDownload) {
					yield return 0;
				}
				// The load is started without being awaited, so several bundles can download at
				// once. The short wait below spaces out the starts.
				StartCoroutine(AssetBundleLoader.instance.LoadFromAssetBundle(ri, null, onCompleteDelegate, onErrorDelegate, onTimeoutDelegate));
				yield return new WaitForSeconds(0.001f);
			}
		}
	}
}
