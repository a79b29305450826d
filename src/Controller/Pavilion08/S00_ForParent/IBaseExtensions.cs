/*
 * Extension methods that resolve the scene Root and the parents' page Container by fixed
 * GameObject paths with GameObject.Find on every call.
 */
using Controller;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_ForParent {
	public static class IBaseExtensions {
		/// <summary>
		/// Rootを取得します。
		/// </summary>
		/// <returns>Root</returns>
		public static Root Root(this IBase self) {
			return UnityEngine.GameObject.Find("Root").GetComponent<Root>();
		}

		/// <summary>
		/// Containerを取得します。
		/// </summary>
		/// <returns>Container</returns>
		public static Container Container(this IBase self) {
			return UnityEngine.GameObject.Find("Root/Camera/ContainerS00_ForParent").GetComponent<Container>();
		}
	}
}
