/*
 * Extension lookups that give every IBase in this scene its Root and its scene container, each
 * found by scene path on every call.
 */
using UnityEngine;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Advertise {
  public static class IBaseExtensions {
    public static Controller.Pavilion08.Root Root(this IBase self) {
      return GameObject.Find("Root").GetComponent<global::Controller.Pavilion08.Root>();
    }
    public static Container Container(this IBase self) {
      return GameObject.Find("Root/Camera/ContainerS00_Advertise").GetComponent<Container>();
    }
  }
}
