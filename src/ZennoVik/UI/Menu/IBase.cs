/*
 * Marker interface whose extensions let menu components reach the scene Root, the menu Container
 * at a fixed scene path, and their enclosing Item, looking each up on every call.
 */
using UnityEngine;

namespace ZennoVik.UI.Menu
{
    public interface IBase
    {
    }

    public static class IBaseExtensions
    {
        public static ZennoVik.Component.Root Root(this ZennoVik.UI.Menu.IBase self)
        {
            return GameObject.Find("Root").GetComponent<ZennoVik.Component.Root>();
        }

        public static Container Container(this ZennoVik.UI.Menu.IBase self)
        {
            return GameObject.Find("Root/Camera/ContainerMenu").GetComponent<Container>();
        }

        public static Item item(this ZennoVik.UI.Menu.IBase self)
        {
            var mono = (MonoBehaviour)self;
            return mono.gameObject.GetComponentInParents<Item>();
        }
    }
}
