/*
 * Extension methods returning the scene Root and the announcement Container by fixed
 * GameObject.Find paths, searched again on every call.
 */
using Controller;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Information {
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
			return UnityEngine.GameObject.Find("Root/Camera/ContainerS00_Information").GetComponent<Container>();
		}
	}
}
