/*
 * Sprite for the bar's fill, revealed through ProgressMask's clip region.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class ProgressForeground : ZennoVik.Component.Sprite, IBase {
	}
}
