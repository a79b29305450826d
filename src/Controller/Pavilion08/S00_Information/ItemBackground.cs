using UnityEngine;
using ZennoVik;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
	public class ItemBackground : ZennoVik.Component.Sprite, IBase {
	}
}
