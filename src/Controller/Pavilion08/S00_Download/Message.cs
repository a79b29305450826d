/*
 * Label shown on the download screen; it adds no behaviour.
 */
using UnityEngine;
using ZennoVik;
using ZennoVik.Component;
using ZennoVik.Tween;

namespace Controller.Pavilion08.S00_Download {
	public class Message : ZennoVik.Component.Label, IBase {
	}
}
