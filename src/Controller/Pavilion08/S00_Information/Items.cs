/*
 * Horizontal strip holding one Item per announcement, 1200 units apart. currentIndex is the
 * visible page. MoveLeft and MoveRight return at the ends. Otherwise they hide the buttons, wait
 * 0.25 s, slide the strip 1200 units with a one-second bounce, and only after the tween update
 * currentIndex and show the buttons again. Because the buttons lose their colliders while hidden,
 * no second move can start mid-slide. ShowButtons shows left only past the first page, right only
 * if another page follows, and close always.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class Items : ZennoVik.Component.Rect, IBase {
		//==================================================
		// Value
		//==================================================
		public int totalCount;
		public int currentIndex = 0;
		public List<Item> itemList = new List<Item>();
		
		//==================================================
		// Behaviour
		//==================================================
		public void LoadItems(IList announcementList) {
			// Each item gets its index and data right after Instantiate, before its prepare step
			// places it.
			for(int i = 0; i < announcementList.Count; i++) {
				Item item = this.Instantiate<Item>();
				item.index = i;
				item.announcement = (IDictionary)announcementList[i];
				itemList.Add(item);
			}
		}
		
		public void MoveLeft() {
			if (0 == currentIndex) {
				return;
			}
			HideButtons();

			sequence.InitOrLoad("MoveLeft")
				.Wait(0.25f)
				.Add(delegate() {
					// Items sit at +1200 × index, so the strip rests at -1200 × currentIndex.
					// Adding 1200 at index 1 moves the strip from -1200 to 0, showing page 0.
					MoveToX(position.x + 1200, 1, EaseType.easeOutBounce);
					return;
				})
				.WaitForFinishTween()
				.Add(delegate() {
					currentIndex--;
					ShowButtons();
					return;
				})
				.Run()
			;
		}
		
		public void MoveRight() {
			// With 3 pages and currentIndex 2, 3 <= 3 holds, so the last page cannot move further
			// right.
			if (totalCount <= (currentIndex + 1)) {
				return;
			}
			HideButtons();

			sequence.InitOrLoad("MoveRight")
				.Wait(0.25f)
				.Add(delegate() {
					// Subtracting 1200 at index 0 moves the strip from 0 to -1200, bringing page 1
					// into view.
					MoveToX(position.x - 1200, 1, EaseType.easeOutBounce);
					return;
				})
				.WaitForFinishTween()
				.Add(delegate() {
					currentIndex++;
					ShowButtons();
					return;
				})
				.Run()
			;
		}
			
		public void ShowButtons() {
			if(0 != currentIndex) {
				this.Container().buttonMoveLeft.Show();
			}
			if (totalCount > (currentIndex + 1)) {
				this.Container().buttonMoveRight.Show();
			}
			this.Container().buttonClose.Show();
		}
		
		public void HideButtons() {
			this.Container().buttonMoveLeft.Hide();
			this.Container().buttonMoveRight.Hide();
			this.Container().buttonClose.Hide();
		}
	}
}
