/*
 * Marker interface plus lookup helpers: every IBase object can reach the scene's Root and the
 * overlay Container by fixed hierarchy paths, searched again on each call.
 */
using UnityEngine;
using ZennoVik.Tween;

namespace ZennoVik.UI.Overlay
{
	public interface IBase
	{
	}

	public static class IBaseExtensions
	{
		public static ZennoVik.Component.Root Root(this IBase self) { return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>(); }
		/// <summary>
		/// If the path is absent, GameObject.Find returns null and the GetComponent call then
		/// throws.
		/// </summary>
		public static Container Container(this IBase self) { return GameObject.Find("Root/Camera/ContainerOverlay").GetComponent<Container>(); }
	}
}
