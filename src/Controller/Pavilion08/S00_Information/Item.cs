/*
 * One announcement page in the horizontal strip. index and announcement are set by Items right
 * after Instantiate. The prepare step reports false while index is still -1 and otherwise places
 * the item at x = 1200 × index, so index 2 sits at 2400. Perform creates the background and
 * content and gives the content a back-reference to this item. The content's own prepare step
 * reports false until that reference is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	/// <summary>
	/// isFirst and isLast are not read by any code here.
	/// </summary>
	public class Item : ZennoVik.Component.Rect, IBase {
		//==================================================
		// Value
		//==================================================
		public int index = -1;
		public bool isFirst = false;
		public bool isLast = false;
		public ItemBackground itemBackground;
		public ItemContent itemContent;
		public IDictionary announcement;
		
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				if (-1 == index) {
					return false;
				}
				position = new Vector3(1200 * index, 0, 0);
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
			itemBackground = this.Instantiate<ItemBackground>();
			itemContent = this.Instantiate<ItemContent>();
			itemContent.item = this;
		}
	}
}
