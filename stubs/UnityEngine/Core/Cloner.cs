// Stand-in for the engine's Instantiate: a deep clone of a GameObject with its children and components,
// copying public and [SerializeField] fields and re-pointing references inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (component != null)
            {
                go = component.gameObject;
            }
            if (go == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.buildingScene;
            Engine.buildingScene = true;
            GameObject clone;
            try
            {
                clone = CloneTree(go, null, map);
                clone.name = go.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.buildingScene = wasBuilding;
            }
            if (!wasBuilding && clone.activeInHierarchy)
            {
                Engine.Activated(clone);
            }
            return component != null ? map[component] : clone;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = copy.AddComponent(c.GetType());
                map[c] = cc;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                    {
                        continue;
                    }
                    f.SetValue(target, Repoint(f.GetValue(source), map));
                }
            }
        }

        static object Repoint(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Repoint(copy.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Repoint(item, map));
                }
                return copy;
            }
            // Any other value is copied as it stands, unlike Unity's Instantiate. An instance of a
            // [Serializable] class or struct keeps its references to the original's objects, and a
            // class instance is shared by original and clone, where Unity gives the clone its own
            // copy with references inside the clone re-pointed. A field of a type Unity does not
            // serialize, such as a Dictionary, is copied here, where Unity leaves it at the
            // clone's own initial value.
            return value;
        }
    }
}
