using UnityEngine;

namespace ZennoVik
{
    public static class GameObjectExtension
    {
        public static bool HasComponent<T>(this GameObject self) where T : UnityEngine.Component
        {
            return null != self.GetComponent<T>();
        }

        /// <summary>
        /// The T already on the object, or a new one when there is none.
        /// </summary>
        public static T AddComponentOnce<T>(this GameObject self) where T : UnityEngine.Component
        {
            T component = self.GetComponent<T>();
            if (null == component)
            {
                component = self.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// Removes every T at once, not at the end of the frame, so a T added right after is a
        /// fresh one and HasComponent is false in between.
        /// </summary>
        public static void RemoveComponent<T>(this GameObject self) where T : UnityEngine.Component
        {
            foreach (T component in self.GetComponents<T>())
            {
                UnityEngine.Object.DestroyImmediate(component);
            }
        }

        /// <summary>
        /// The nearest T on this object or one of its parents, or null.
        /// </summary>
        public static T GetComponentInParents<T>(this GameObject self) where T : UnityEngine.Component
        {
            for (Transform current = self.transform; null != current; current = current.parent)
            {
                T component = current.GetComponent<T>();
                if (null != component)
                {
                    return component;
                }
            }
            return null;
        }

        public static ZennoVik.Component.Container GetContainerInParents(this GameObject self)
        {
            return self.GetComponentInParents<ZennoVik.Component.Container>();
        }

        public static bool HasBehaviour<T>(this GameObject self) where T : ZennoVik.Behaviour.Base
        {
            return self.HasComponent<T>();
        }
    }
}
