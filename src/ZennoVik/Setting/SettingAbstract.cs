/*
 * Base class for the settings ScriptableObjects. It supplies the folder name and the file-name
 * helper that their instance getters use to build Resources load paths.
 */
using UnityEditor;
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
  public abstract class SettingAbstract : ScriptableObject
  {
    public const string SETTING_BASE_DIRECTORY = "Resources";
    public const string SETTING_DIRECTORY = "Settings";
    public const string SETTING_EXTENSION = ".asset";

    protected static void PrepareDirectory()
    {
    }

    protected static void CreateAsset<T>( T instance) where T : SettingAbstract
    {
    }

    protected static string CreateFileName<T>() where T : SettingAbstract
    {
      return CreateFileName<T>( true);
    }

    /// <summary>
    /// With false, returns the bare type name, such as "ProjectSetting", for Resources.Load; with
    /// true, it joins the name with ".asset".
    /// </summary>
    protected static string CreateFileName<T>( bool withExtension) where T : SettingAbstract
    {
      if ( withExtension) {
        return "{0}{1}".Sprintf (typeof (T).Name, SETTING_EXTENSION);
      } else {
        return typeof (T).Name;
      }
    }

    protected static void SetDirty( SettingAbstract instance)
    {
    }
  }
}
