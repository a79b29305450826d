/*
 * Holds the localization configuration: a default language, the list of supported languages, and
 * four key lists for string, int, float and bool values. None of the helpers edits a stored array
 * in place. Each Add, Set or Remove copies the array into a collection, changes the copy and
 * assigns a new array through the property. Arrays compare by reference, so that new array always
 * passes the setter's != test and triggers SetDirty(instance).
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using ZennoVik;
using ZennoVik.Component;

namespace ZennoVik.Setting
{
	public class LocalizationSetting : SettingAbstract
	{
		/// <summary>
		/// SystemLanguage.Unknown remains the default until an asset or a caller sets a language.
		/// </summary>
		[SerializeField] private SystemLanguage _defaultLanguage = SystemLanguage.Unknown;
		public SystemLanguage defaultLanguage { get { return _defaultLanguage; } set { if( _defaultLanguage != value) { _defaultLanguage = value; SetDirty( instance); } } }
	
		[SerializeField] private SystemLanguage[] _languageList = new SystemLanguage[]{};
		public SystemLanguage[] languageList { get { return _languageList; } set { if( _languageList != value) { _languageList = value; SetDirty( instance); } } }

		/// <summary>
		/// Appends without checking for duplicates, so the same language can appear twice; check
		/// with HasLanguage first if that matters. Example: [English] plus Japanese becomes
		/// [English, Japanese].
		/// </summary>
		public void AddLanguage( SystemLanguage language)
		{
			var list = new LinkedList<SystemLanguage>( languageList);
			list.AddLast( language);
			languageList = list.ToArray();
		}

		/// <summary>
		/// The index must be in 0..Length-1. Otherwise List.RemoveAt throws
		/// ArgumentOutOfRangeException before the property is assigned, and the stored array stays
		/// unchanged.
		/// </summary>
		public void RemoveLanguageAtIndex( int index)
		{
			var list = new List<SystemLanguage>( languageList);
			list.RemoveAt( index);
			languageList = list.ToArray();
		}

		/// <summary>
		/// Linear search with LINQ Contains over the current array; on the fallback instance's
		/// empty array it returns false for every language.
		/// </summary>
		public bool HasLanguage( SystemLanguage language)
		{
			return languageList.Contains( language);
		}

		/// <summary>
		/// Keys keep their insertion order; the indexes passed to the Set and Remove helpers are
		/// positions in this array.
		/// </summary>
		[SerializeField] private string[] _localizeStringKeyList = new string[]{};
		public string[] localizeStringKeyList { get { return _localizeStringKeyList; } set { if( _localizeStringKeyList != value) { _localizeStringKeyList = value; SetDirty( instance); } } }

		public void AddLocalizeStringKey( string key)
		{
			var list = new LinkedList<string>( localizeStringKeyList);
			list.AddLast( key);
			localizeStringKeyList = list.ToArray();
		}

		/// <summary>
		/// Always assigns a new array, even when the key is unchanged, so the asset is marked dirty
		/// every time. An index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public void SetLocalizeStringKey( int index, string key)
		{
			var list = new List<string>( localizeStringKeyList);
			list[index] = key;
			localizeStringKeyList = list.ToArray();
		}

		public void RemoveLocalizeStringKeyAtIndex( int index)
		{
			var list = new List<string>( localizeStringKeyList);
			list.RemoveAt( index);
			localizeStringKeyList = list.ToArray();
		}

		[SerializeField] private string[] _localizeIntKeyList = new string[]{};
		public string[] localizeIntKeyList { get { return _localizeIntKeyList; } set { if( _localizeIntKeyList != value) { _localizeIntKeyList = value; SetDirty( instance); } } }

		/// <summary>
		/// Follows the same copy-and-reassign pattern as the string key list; none of these helpers
		/// rejects duplicate or empty keys.
		/// </summary>
		public void AddLocalizeIntKey( string key)
		{
			var list = new LinkedList<string>( localizeIntKeyList);
			list.AddLast( key);
			localizeIntKeyList = list.ToArray();
		}

		public void SetLocalizeIntKey( int index, string key)
		{
			var list = new List<string>( localizeIntKeyList);
			list[index] = key;
			localizeIntKeyList = list.ToArray();
		}

		public void RemoveLocalizeIntKeyAtIndex( int index)
		{
			var list = new List<string>( localizeIntKeyList);
			list.RemoveAt( index);
			localizeIntKeyList = list.ToArray();
		}

		[SerializeField] private string[] _localizeFloatKeyList = new string[]{};
		public string[] localizeFloatKeyList { get { return _localizeFloatKeyList; } set { if( _localizeFloatKeyList != value) { _localizeFloatKeyList = value; SetDirty( instance); } } }

		public void AddLocalizeFloatKey( string key)
		{
			var list = new LinkedList<string>( localizeFloatKeyList);
			list.AddLast( key);
			localizeFloatKeyList = list.ToArray();
		}

		public void SetLocalizeFloatKey( int index, string key)
		{
			var list = new List<string>( localizeFloatKeyList);
			list[index] = key;
			localizeFloatKeyList = list.ToArray();
		}

		public void RemoveLocalizeFloatKeyAtIndex( int index)
		{
			var list = new List<string>( localizeFloatKeyList);
			list.RemoveAt( index);
			localizeFloatKeyList = list.ToArray();
		}

		[SerializeField] private string[] _localizeBoolKeyList = new string[]{};
		public string[] localizeBoolKeyList { get { return _localizeBoolKeyList; } set { if( _localizeBoolKeyList != value) { _localizeBoolKeyList = value; SetDirty( instance); } } }

		public void AddLocalizeBoolKey( string key)
		{
			var list = new LinkedList<string>( localizeBoolKeyList);
			list.AddLast( key);
			localizeBoolKeyList = list.ToArray();
		}

		public void SetLocalizeBoolKey( int index, string key)
		{
			var list = new List<string>( localizeBoolKeyList);
			list[index] = key;
			localizeBoolKeyList = list.ToArray();
		}

		public void RemoveLocalizeBoolKeyAtIndex( int index)
		{
			var list = new List<string>( localizeBoolKeyList);
			list.RemoveAt( index);
			localizeBoolKeyList = list.ToArray();
		}

		private static LocalizationSetting _instance = null;
		public static LocalizationSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Loads "Settings/LocalizationSetting". When it is absent, the fallback has
					// Unknown as its default language and empty arrays in all five lists.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<LocalizationSetting>( false)) as LocalizationSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<LocalizationSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
