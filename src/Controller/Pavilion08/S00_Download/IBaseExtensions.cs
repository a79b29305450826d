/*
 * Extension methods that let each IBase component in the download namespace reach the scene Root
 * and the download Container. Each call looks up a fixed GameObject path with GameObject.Find.
 */
using Controller;
using ZennoVik.Component;

namespace Controller.Pavilion08.S00_Download {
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
			return UnityEngine.GameObject.Find("Root/Camera/ContainerDownload").GetComponent<Container>();
		}
	}
}
