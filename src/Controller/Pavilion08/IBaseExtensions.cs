/*
 * Lets any IBase type find the Root component on the scene object named Root.
 */
using UnityEngine;

namespace Controller.Pavilion08{
  public interface IBase {
  }

  public static class IBaseExtensions {
    public static Root Root(this IBase self) {
      return GameObject.Find("Root").GetComponent<Root>();
    }
  }
}
