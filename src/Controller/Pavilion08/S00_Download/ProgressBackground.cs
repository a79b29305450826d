/*
 * Sprite drawn behind the progress bar fill; no behaviour.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class ProgressBackground : ZennoVik.Component.Sprite, IBase {
	}
}
