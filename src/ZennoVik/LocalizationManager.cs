/*
 * Looks up localized strings, ints, floats and bools by key name for the current language. Key
 * names come from LocalizationSetting arrays, where a key's position becomes its index; values
 * come from one text resource per type, "Localizations/<language>.<type>", read line by line and
 * appended in order, so the Nth line supplies the value for the Nth key. Reload rebuilds
 * everything, first clearing with Reset, then loading keys, then values; the instance property
 * runs it once on first use. Getters return an empty string, 0, 0f or false for an unknown key.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

namespace ZennoVik
{
	public class LocalizationManager
	{
		/// <summary>
		/// 多言語化用のキーリスト
		/// </summary>
		/// <remarks>
		/// キーはキー名でアクセスし(KEY**********)、値はジェネリックリスト内のインデックスである。
		/// キーは10桁固定で、1行1キーである事を前提とする。
		/// </remarks>
		private Dictionary<Type, Dictionary<string, int>> localizeKeyListMap;

		/// <summary>
		/// 多言語化用の文字列を格納しておくジェネリックリスト
		/// </summary>
		private List<string> localizeStringList;

		/// <summary>
		/// 多言語化用の整数を格納しておくジェネリックリスト
		/// </summary>
		private List<int> localizeIntList;

		/// <summary>
		/// 多言語化用の少数を格納しておくジェネリックリスト
		/// </summary>
		private List<float> localizeFloatList;

		/// <summary>
		/// 多言語化用の真偽値を格納しておくジェネリックリスト
		/// </summary>
		private List<bool> localizeBoolList;

		private static LocalizationManager _instance;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LocalizationManager ()
		{
			// The map holds just the four types string, int, float and bool, so any other T in
			// CheckKey or GetIndex throws KeyNotFoundException.
			Dictionary<Type, Dictionary<string, int>> localizeKeyListMap = new Dictionary<Type, Dictionary<string, int>> ();
			localizeKeyListMap.Add (typeof(string), new Dictionary<string, int> ());
			localizeKeyListMap.Add (typeof(int), new Dictionary<string, int> ());
			localizeKeyListMap.Add (typeof(float), new Dictionary<string, int> ());
			localizeKeyListMap.Add (typeof(bool), new Dictionary<string, int> ());
			this.localizeKeyListMap = localizeKeyListMap;

			localizeStringList = new List<string> ();
			localizeIntList = new List<int> ();
			localizeFloatList = new List<float> ();
			localizeBoolList = new List<bool> ();
		}

		/// <summary>
		/// シングルトンインスタンス
		/// </summary>
		public static LocalizationManager instance {
			get {
				// Loads values for the language current at first access; a later language change
				// needs an explicit Reload.
				if (_instance == null) {
					_instance = new LocalizationManager ();
					_instance.Initialize ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// マネージャを作成する
		/// </summary>
		/// <remarks>
		/// メインシーンが呼ばれた際に、このメソッドを用いて、一度のみ呼ぶ。
		/// この中で、各種コンテンツを予め読み込む。
		/// </remarks>
		private void Initialize ()
		{
			// 言語ファイルを読み込む
			Reload ();
		}

		public void Reload ()
		{
			// Keys must load before values, because a missing value file clears that type's keys;
			// loading keys afterwards would bring them back with no values behind them.
			Reset ();
			LoadAllLocalizeKeyList ();
			LoadAllLocalizeValueList ();
		}

		public void Reset ()
		{
			localizeKeyListMap = new Dictionary<Type, Dictionary<string, int>> {
				{ typeof(string), new Dictionary<string, int> () },
				{ typeof(int), new Dictionary<string, int> () },
				{ typeof(float), new Dictionary<string, int> () },
				{ typeof(bool), new Dictionary<string, int> () }
			};
			localizeStringList = new List<string> ();
			localizeIntList = new List<int> ();
			localizeFloatList = new List<float> ();
			localizeBoolList = new List<bool> ();
		}

		/// <summary>
		/// キーが存在するかをチェックする
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>存在するかどうか</returns>
		public bool CheckKey<T> (string key)
		{
			if (!localizeKeyListMap [typeof(T)].ContainsKey (key)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// インデックスを取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>指定したキーの値が格納されている箇所</returns>
		public int GetIndex<T> (string key)
		{
			// Throws KeyNotFoundException for an absent key, so the getters below call CheckKey
			// first.
			return localizeKeyListMap [typeof(T)] [key];
		}

		/// <summary>
		/// 文字列を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>指定したキーの値</returns>
		public string GetString (string key)
		{
			if (!CheckKey<string> (key)) {
				return string.Empty;
			}
			// The key's array position is used directly in the value list, which relies on the
			// value file having a line at that position.
			return localizeStringList [GetIndex<string> (key)];
		}

		/// <summary>
		/// 整数を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>指定したキーの値</returns>
		public int GetInt (string key)
		{
			if (!CheckKey<int> (key)) {
				return 0;
			}
			return localizeIntList [GetIndex<int> (key)];
		}

		/// <summary>
		/// 少数を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>指定したキーの値</returns>
		public float GetFloat (string key)
		{
			if (!CheckKey<float> (key)) {
				return 0f;
			}
			return localizeFloatList [GetIndex<float> (key)];
		}

		/// <summary>
		/// 真偽値を取得する
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>指定したキーの値</returns>
		public bool GetBool (string key)
		{
			if (!CheckKey<bool> (key)) {
				return false;
			}
			return localizeBoolList [GetIndex<bool> (key)];
		}

		/// <summary>
		/// 全てのローカライズキーリストを読み込む
		/// </summary>
		private void LoadAllLocalizeKeyList ()
		{
			LoadLocalizeKeyList<string> (ZennoVik.Setting.LocalizationSetting.instance.localizeStringKeyList);
			LoadLocalizeKeyList<int> (ZennoVik.Setting.LocalizationSetting.instance.localizeIntKeyList);
			LoadLocalizeKeyList<float> (ZennoVik.Setting.LocalizationSetting.instance.localizeFloatKeyList);
			LoadLocalizeKeyList<bool> (ZennoVik.Setting.LocalizationSetting.instance.localizeBoolKeyList);
		}

		/// <summary>
		/// 指定した型のローカライズキーリストを読み込む
		/// </summary>
		private void LoadLocalizeKeyList<T> (string[] localizeKeyList)
		{
			int index = 0;
			foreach (string key in localizeKeyList) {
				// Each key gets its array position; a name listed twice keeps the later position.
				// Example: [KEY0000000001, KEY0000000002] maps to 0 and 1.
				localizeKeyListMap [typeof(T)] [key] = index++;
			}
		}

		/// <summary>
		/// 全てのローカライズの値を読み込む
		/// </summary>
		private void LoadAllLocalizeValueList ()
		{
			LoadLocalizeValueList<string> ();
			LoadLocalizeValueList<int> ();
			LoadLocalizeValueList<float> ();
			LoadLocalizeValueList<bool> ();
		}

		/// <summary>
		/// 指定した型のローカライズの値を読み込む
		/// </summary>
		private void LoadLocalizeValueList<T> ()
		{
			string typeName = string.Empty;
			// Maps the runtime type name to the file suffix, so GetInt values come from
			// "Localizations/<language>.int".
			switch (typeof(T).ToString ()) {
			case "System.String":
				typeName = "string";
				break;
			case "System.Int32":
				typeName = "int";
				break;
			case "System.Single":
				typeName = "float";
				break;
			case "System.Boolean":
				typeName = "bool";
				break;
			default:
				break;
			}

			TextAsset localizeContent =
				Resources.Load<TextAsset> ("Localizations/" + I18N.currentLanguage.ToString () + "." + typeName);
			// With no file or an empty one, that type's keys are cleared, so every getter for it
			// returns its default.
			if (null == localizeContent || string.IsNullOrEmpty (localizeContent.text)) {
				localizeKeyListMap [typeof(T)].Clear ();
				return;
			}

			// Text ending in a newline leaves a final empty entry, which still adds one value at
			// the end.
			string[] lines = localizeContent.text.Split (new string[] { "\n" }, StringSplitOptions.None);
			foreach (string line in lines) {
				// The ten digits in the line are not used; only the line's position counts. A line
				// that does not match still adds an entry, since Groups[2].Value is then empty,
				// giving "", 0, 0f or false, which keeps later lines in step with their indices.
				Match match = Regex.Match (line, @"^KEY([0-9]{10}) = (.*)$");
				string value = match.Groups [2].Value;
				switch (typeof(T).ToString ()) {
				case "System.String":
					// A backslash followed by n in the file becomes a real line break, so
					// Hello\nWorld is shown on two lines.
					localizeStringList.Add (Regex.Replace (value, "\\\\n", "\n"));
					break;
				case "System.Int32":
					int intValue = 0;
					// A failed parse gives 0, 0f or false instead of throwing; floats are written
					// with a dot, so they are parsed without the device's culture.
					int.TryParse (value, out intValue);
					localizeIntList.Add (intValue);
					break;
				case "System.Single":
					float floatValue = 0;
					float.TryParse (value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatValue);
					localizeFloatList.Add (floatValue);
					break;
				case "System.Boolean":
					bool boolValue = false;
					bool.TryParse (value, out boolValue);
					localizeBoolList.Add (boolValue);
					break;
				default:
					break;
				}
			}
		}
	}
}
