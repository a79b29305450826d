/*
 * IBase is an empty marker interface, and its extension methods ignore self and find their objects
 * by scene path on every call. A missing object or component shows up at the caller as null or a
 * null reference.
 */
using UnityEngine;

namespace ZennoVik.UI.CommonLinks
{
    public interface IBase
    {
    }

    public static class IBaseExtensions
    {
        public static global::ZennoVik.Component.Root Root(this IBase self)
        {
            return GameObject.Find("Root").GetComponent<global::ZennoVik.Component.Root>();
        }

        public static Container Container(this IBase self)
        {
            return GameObject.Find("Root/Camera/ContainerCommonLinks").GetComponent<Container>();
        }
    }
}
