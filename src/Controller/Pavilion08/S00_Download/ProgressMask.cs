/*
 * Clipping panel that reveals the progress fill. Its prepare step sets a soft clip region whose x
 * starts at -867. Perform creates the foreground sprite inside it, and Proceed slides the clip x
 * toward 0 in proportion to the share of items finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class ProgressMask : ZennoVik.Component.Panel, IBase {
		public ProgressForeground progressForeground;
		
		//==================================================
		// MonoBehaviour lifecycle
		//==================================================
		public override void Prepare() {
			prepareDelegate += delegate() {
				//
				panel.baseClipRegion = new Vector4(-867, 0, 867, 55);
				panel.clipping = UIDrawCall.Clipping.SoftClip;

				//
				return true;
			};
			base.Prepare();
		}
		
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());
			
			progressForeground = this.Instantiate<ProgressForeground>();
		}

		public void Proceed(int remain, int total) {
			// x = -867 + 867 × (total − remain) / total. With total 4 and remain 1 that is -867 +
			// 650.25 = -216.75. A total of 0 never reaches here, because Download returns before
			// starting when the list is empty.
			panel.baseClipRegion = new Vector4(-867 + 867 * (((float)total - (float)remain) / total), 0, 867, 55);
		}
	}
}
