using UnityEngine;

namespace ZennoVik
{
	/// <summary>
	/// PlayerPrefsのラッパークラス
	/// </summary>
	public class PlayerPrefs
	{
		/// <summary>
		/// 指定したキーに格納されている値が存在するかを取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キーのステータス(true = 存在する, false = 存在しない)</returns>
		public static bool HasKey (string key)
		{
			// Every method forwards to PreviewLabs.PlayerPrefs, so its storage format and its save
			// timing apply here too.
			return PreviewLabs.PlayerPrefs.HasKey (key);
		}

		/// <summary>
		/// 文字列を格納する
		/// </summary>
		/// <param name="key">格納するキーの名称</param>
		/// <param name="value">格納する文字列</param>
		public static void SetString (string key, string value)
		{
			PreviewLabs.PlayerPrefs.SetString (key, value);
		}

		/// <summary>
		/// 数値を格納する
		/// </summary>
		/// <param name="key">格納するキーの名称</param>
		/// <param name="value">格納する数値</param>
		public static void SetInt (string key, int value)
		{
			PreviewLabs.PlayerPrefs.SetInt (key, value);
		}

		/// <summary>
		/// 浮動小数点数を格納する
		/// </summary>
		/// <param name="key">格納するキーの名称</param>
		/// <param name="value">格納する浮動小数点数</param>
		public static void SetFloat (string key, float value)
		{
			PreviewLabs.PlayerPrefs.SetFloat (key, value);
		}

		/// <summary>
		/// 論理値を格納する
		/// </summary>
		/// <param name="key">格納するキーの名称</param>
		/// <param name="value">格納する論理値</param>
		public static void SetBool (string key, bool value)
		{
			PreviewLabs.PlayerPrefs.SetBool (key, value);
		}

		/// <summary>
		/// enum型を格納する
		/// </summary>
		/// <param name="key">格納するキーの名称</param>
		/// <param name="value">格納するenum型の値</param>
		public static void SetEnum<T> (string key, T value)
		{
			// Boxing and unboxing to int only works for enums whose underlying type is int; any
			// other T throws InvalidCastException.
			PreviewLabs.PlayerPrefs.SetInt (key, (int)(object)value);
		}

		/// <summary>
		/// 文字列を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値(キーが存在しない場合は空白)</returns>
		public static string GetString (string key)
		{
			return PreviewLabs.PlayerPrefs.GetString (key);
		}

		/// <summary>
		/// 文字列を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <param name="defaultValue">キーが存在しない場合に返す値</param>
		/// <returns>キー値</returns>
		public static string GetString (string key, string defaultValue)
		{
			return PreviewLabs.PlayerPrefs.GetString (key, defaultValue);
		}

		/// <summary>
		/// 数値を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値(キーが存在しない場合は0)</returns>
		public static int GetInt (string key)
		{
			return PreviewLabs.PlayerPrefs.GetInt (key);
		}

		/// <summary>
		/// 数値を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <param name="defaultValue">キーが存在しない場合に返す数値</param>
		/// <returns>キー値</returns>
		public static int GetInt (string key, int defaultValue)
		{
			return PreviewLabs.PlayerPrefs.GetInt (key, defaultValue);
		}

		/// <summary>
		/// 浮動小数点数を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値(キーが存在しない場合は0)</returns>
		public static float GetFloat (string key)
		{
			return PreviewLabs.PlayerPrefs.GetFloat (key);
		}

		/// <summary>
		/// 浮動小数点数を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <param name="defaultValue">キーが存在しない場合に返す浮動小数点数</param>
		/// <returns>キー値</returns>
		public static float GetFloat (string key, float defaultValue)
		{
			return PreviewLabs.PlayerPrefs.GetFloat (key, defaultValue);
		}

		/// <summary>
		/// 論理値を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値(キーが存在しない場合は偽)</returns>
		public static bool GetBool (string key)
		{
			return PreviewLabs.PlayerPrefs.GetBool (key);
		}

		/// <summary>
		/// 論理値を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <param name="defaultValue">キーが存在しない場合に返す論理値</param>
		/// <returns>キー値</returns>
		public static bool GetBool (string key, bool defaultValue)
		{
			return PreviewLabs.PlayerPrefs.GetBool (key, defaultValue);
		}

		/// <summary>
		/// ネイティブのenum型を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値</returns>
		public static T GetEnum<T> (string key)
		{
			// A missing key yields the enum value 0, even when the enum defines no member for 0.
			return (T)(object)PreviewLabs.PlayerPrefs.GetInt (key);
		}

		/// <summary>
		/// ネイティブのenum型を取得する
		/// </summary>
		/// <param name="key">格納されているキーの名前</param>
		/// <returns>キー値</returns>
		public static T GetEnum<T> (string key, T defaultValue)
		{
			return (T)(object)PreviewLabs.PlayerPrefs.GetInt (key, (int)(object)defaultValue);
		}

		/// <summary>
		/// 指定のキーを削除する
		/// </summary>
		/// <param name="key">削除するキー</param>
		public static void DeleteKey (string key)
		{
			PreviewLabs.PlayerPrefs.DeleteKey (key);
		}

		/// <summary>
		/// 保存済みのデータをすべて削除する(勝手に使わないでください)
		/// </summary>
		public static void DeleteAll ()
		{
			// Wipes every stored setting, not just those of this game.
			PreviewLabs.PlayerPrefs.DeleteAll ();
		}

		/// <summary>
		/// ストレージへの保存
		/// </summary>
		public static void Flush ()
		{
			// Values may stay in memory until Flush writes them to storage.
			PreviewLabs.PlayerPrefs.Flush ();
		}

		/// <summary>
		/// 型名と値からオブジェクトを取得する(リフレクション方式ではないので未対応の型はnullが返る)
		/// </summary>
		/// <param name="typeName">型名</param>
		/// <param name="value">文字列値</param>
		/// <returns></returns>
		public static object GetTypeValue (string typeName, string value)
		{
			return PreviewLabs.PlayerPrefs.GetTypeValue (typeName, value);
		}
	}
}
