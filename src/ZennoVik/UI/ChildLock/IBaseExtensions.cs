/*
 * Lets child-lock components reach the root component and the child-lock container by scene path
 * lookup. Each call searches the scene again.
 */
using UnityEngine;

namespace ZennoVik.UI.ChildLock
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
			return GameObject.Find("Root/Camera/ContainerChildLock").GetComponent<Container>();
		}
	}
}
