/*
 * Background sprite that relies entirely on the base Sprite behaviour.
 */
using UnityEngine;
using ZennoVik.Component;
using ZennoVik.UI.Splash;

namespace Controller.Pavilion08.S00_Download {
  public class Background : ZennoVik.Component.Sprite, IBase {
  }
}
