/*
 * Loads announcements from the server and shows them as a page strip with navigation buttons.
 * Perform starts GetAnnouncement. That coroutine creates every child and stores it in a field,
 * because Items and the buttons reach one another through Container(). If HTTP reports a
 * connection, it requests the announcements; otherwise it calls the failure path at once. A usable
 * response fills Items and shows the buttons. An empty or failed response shows a message and
 * closes the screen after 5 s. Escape hides the container directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using ZennoVik;
using ZennoVik.Utility;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class Container : ZennoVik.Component.Container, IBase {
		//==================================================
		// Container components
		//==================================================
		public Background background;
		public Items items;
		public Message message;
		public ButtonClose buttonClose;
		public ButtonMoveLeft buttonMoveLeft;
		public ButtonMoveRight buttonMoveRight;
		
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			//
			this.Root().keyEventManager.RegisterKeyUpEvent(this, KeyCode.Escape, delegate() {
				this.Root().HideContainer<Container>();
				return true;
			});

			//
			prepareDelegate += delegate() {
				return true;
			};
			base.Prepare();
		}
		
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
			StartCoroutine(GetAnnouncement());
		}
		
		//==================================================
		// Communication
		//==================================================
		public IEnumerator GetAnnouncement() {
			// These fields must be assigned before either callback runs, because the callbacks and
			// Items.ShowButtons read them.
			items = this.Instantiate<Items>();
			background = this.Instantiate<Background>();
			message = this.Instantiate<Message>();
			buttonClose = this.Instantiate<ButtonClose>();
			buttonMoveLeft = this.Instantiate<ButtonMoveLeft>();
			buttonMoveRight = this.Instantiate<ButtonMoveRight>();

			APIBase.OnSuccessLoadAnnouncement successDelegate = delegate(IDictionary json) {
				// The tests run in order, so json is checked for null before it is indexed. The
				// (long) unboxing needs found_count to arrive as a boxed long.
				if(null == json
					|| null == json["found_count"]
					|| 0 == (long)json["found_count"]
					|| null == json["announcement_list"]
				) {
					message.SetNotfoundMessage();
					StartCoroutine(CloseContainer());
					return;
				}
				
				// JSON解析開始
				IList announcementList = (IList)json["announcement_list"];
				// The page count comes from the list's length, not from found_count. MoveRight and
				// ShowButtons are bounded by it.
				items.totalCount = announcementList.Count;
				
				// 基本情報
				items.LoadItems(announcementList);
				items.ShowButtons();
                return;
			};
			
			APIBase.OnFailureLoadAnnouncement failureDelegate = delegate() {
				message.SetErrorMessage();
				StartCoroutine(CloseContainer());
                return;
			};
			
			// Offline, no request is made and the error message path runs immediately.
			if(true == HTTP.isConnected) {
				APIBase.GetAnnouncement(successDelegate, failureDelegate);
			} else {
				failureDelegate();
			}
			yield break;
		}
	
		//==================================================
		// Behaviour
		//==================================================
		public IEnumerator CloseContainer() {
			// Leaves the not-found or error message visible for 5 s before closing.
			yield return new WaitForSeconds(5);
			if (null != this.gameObject) {
				this.Root().HideContainer<Container>();
			}
		}
	}
}
