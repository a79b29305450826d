using UnityEngine;

namespace ZennoVik.UI.Review
{
	public interface IBase
	{
	}

	public static class IBaseExtensions
	{
		/// <summary>
		/// Both look up objects by hierarchy path on every call, so renaming Root or
		/// ContainerReview breaks every review part.
		/// </summary>
		public static ZennoVik.Component.Root Root(this IBase self) { return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>(); }
		public static Container Container(this IBase self) { return GameObject.Find("Root/Camera/ContainerReview").GetComponent<Container>(); }
	}
}
