/*
 * Sprite that, after its base Perform finishes, adds an Alpha tween through AddComponentOnce. The
 * tween fades from 1 to 0 over one second with an ease-in-out sine and a ping-pong loop, so the
 * indicator pulses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class NowLoading : ZennoVik.Component.Sprite, IBase {
		public override IEnumerator Perform() {
			yield return StartCoroutine(base.Perform());

			Alpha alpha = this.gameObject.AddComponentOnce<ZennoVik.Tween.Alpha>();
			alpha.from = 1;
			alpha.to = 0;
			alpha.duration = 1;
			alpha.easeType = EaseType.easeInOutSine;
			alpha.loopType = LoopType.pingPong;
			alpha.Run();
		}
	}
}
