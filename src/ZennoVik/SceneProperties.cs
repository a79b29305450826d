/*
 * Keeps one dictionary of named values that survives scene loads, so one scene can leave data for
 * the next. The instance lives on a GameObject under Permanent; Install creates it, and the
 * instance property finds it again by path. Awake renames it and marks it DontDestroyOnLoad. Typed
 * setters store values as strings and typed getters parse them back. The overloads that take a
 * default write that default when the key is absent, so later plain reads of the key succeed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZennoVik
{
	/// <summary>
	/// 画面間で受け渡すオブジェクト
	/// </summary>
	public class SceneProperties : MonoBehaviour
	{
		/// <summary>
		/// Stays null until the instance property is first read, which then caches the component.
		/// </summary>
		private static SceneProperties _instance;

		/// <summary>
		/// Typed setters store strings here, but Set can store any object. The typed getters cast
		/// the stored value to string, so a non-string value makes them throw.
		/// </summary>
		Dictionary<string, object> properties = new Dictionary<string, object>();

		// 唯一のインスタンスを参照するプロパティを返す
		public static SceneProperties instance {
			get {
				if (null == _instance) {
					// Install creates the object only when the path lookup fails, so the Find
					// below then succeeds.
					Install();
					_instance = GameObject.Find ("Permanent/SceneProperties").GetComponent<SceneProperties>();
				}
				return _instance;
			}
		}

		public static void Install()
		{
			if (null == GameObject.Find ("Permanent/SceneProperties")) {
				GameObject properties = new GameObject("SceneProperties");
				properties.AddComponent<SceneProperties>();
				// Parenting under Permanent.instance is what makes the path
				// Permanent/SceneProperties valid for Find.
				properties.transform.parent = Permanent.instance.transform;
			}
		}

		//
		// MonoBehaviour methods
		//

		public void Awake()
		{
			this.name = "SceneProperties";
			DontDestroyOnLoad(this.gameObject);
		}

		//
		// public methods
		//

		public bool Has(string key)
		{
			return (properties.ContainsKey(key));
		}

		public object Get(string key)
		{
			// A missing key yields null rather than throwing; the typed parsers then throw on that
			// null.
			if (!properties.ContainsKey(key)) return null;
			return properties[key];
		}

		public bool GetBool(string key)
		{
			return (bool.Parse(GetString(key)));
		}

		public bool GetBool(string key, bool defaultValue)
		{
			// Example: with no "sound" key, GetBool("sound", true) stores "True" and returns true,
			// and a later GetBool("sound") parses it back.
			if (Has(key)) return GetBool(key);
			SetBool(key,defaultValue);
			return defaultValue;
		}

		public int GetInt(string key)
		{
			return (int.Parse(GetString(key)));
		}

		public int GetInt(string key, int defaultValue)
		{
			if (Has(key)) return GetInt(key);
			SetInt(key,defaultValue);
			return defaultValue;
		}

		public long GetLong(string key)
		{
			return (long.Parse(GetString(key)));
		}

		public long GetLong(string key, long defaultValue)
		{
			if (Has(key)) return GetLong(key);
			SetLong(key,defaultValue);
			return defaultValue;
		}

		public float GetFloat(string key)
		{
			return (float.Parse(GetString(key)));
		}

		public float GetFloat(string key, float defaultValue)
		{
			if (Has(key)) return GetFloat(key);
			SetFloat(key,defaultValue);
			return defaultValue;
		}

		public string GetString(string key)
		{
			return ((string)Get(key));
		}

		public string GetString(string key, string defaultValue)
		{
			if (Has(key)) return GetString(key);
			SetString(key,defaultValue);
			return defaultValue;
		}

		public T GetEnum<T>(string key) where T : struct
		{
			return ((T)System.Enum.Parse(typeof(T), GetString(key)));
		}

		public T GetEnum<T>(string key, T defaultValue) where T : struct
		{
			if (Has(key)) return GetEnum<T>(key);
			SetEnum<T>(key,defaultValue);
			return defaultValue;
		}

		public void Set(string key, object value)
		{
			properties[key] = value;
		}

		public void SetBool(string key, bool value)
		{
			Set(key, value.ToString());
		}
		
		public void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public void SetLong(string key, long value)
		{
			Set(key, value.ToString());
		}

		public void SetFloat(string key, float value)
		{
			Set(key, value.ToString());
		}

		public void SetString(string key, string value)
		{
			Set(key, value);
		}

		public void SetEnum<T>(string key, T value) where T : struct
		{
			Set(key, value.ToString());
		}
		
		public void IncrementInt(string key)
		{
			// A missing key throws here, so the counter must be set first, for example with
			// GetInt(key, 0).
			int tmp = GetInt(key);
			tmp++;
			SetInt(key, tmp);
		}
		
		public void DecrementInt(string key)
		{
			int tmp = GetInt(key);
			tmp--;
			SetInt(key, tmp);
		}
	}
}
