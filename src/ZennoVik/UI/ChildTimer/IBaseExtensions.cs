/*
 * Lets child-timer components reach the root component and the child-timer container by scene path
 * lookup. Each call searches the scene again.
 */
using UnityEngine;

namespace ZennoVik.UI.ChildTimer
{
	public interface IBase
	{
	}

	public static class IBaseExtensions
	{
		public static ZennoVik.Component.Root Root(this IBase self)
		{
			return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>();
		}

		public static Container Container(this IBase self)
		{
			return GameObject.Find("Root/Camera/ContainerChildTimer").GetComponent<Container>();
		}
	}
}
