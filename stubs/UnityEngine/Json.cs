// Stand-in for the engine's JsonUtility: FromJson fills the serialized fields (public ones and [SerializeField]
// private ones) of a new object, nested [Serializable] classes, arrays and lists included; unknown keys are
// ignored and absent keys keep the field's initial value. Built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Objects are read through their serialized fields only, never through properties.
        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    FieldInfo f = field;
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    property.Get = obj => f.GetValue(obj);
                    property.Set = (obj, value) => f.SetValue(obj, value);
                    info.Properties.Add(property);
                }
            }
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsNotSerialized)
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        // Primitives, strings, enums, the engine's value types, [Serializable] classes and structs, and
        // arrays or lists of these. Dictionaries and other collections are not serialized.
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            return t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
        }
    }
}
