/*
 * Texture drawn as the announcement screen's background; no behaviour.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Tween;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class Background : ZennoVik.Component.Texture, IBase {
	}
}
