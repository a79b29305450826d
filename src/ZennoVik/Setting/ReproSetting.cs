/*
 * Stores one application token string behind a change-checked setter. The instance is loaded once
 * from "Settings/ReproSetting", or created empty when that resource is missing.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class ReproSetting : SettingAbstract
	{
		[SerializeField] private string _applicationToken = string.Empty;
		public string applicationToken { get { return _applicationToken; } set { if( _applicationToken != value) { _applicationToken = value; SetDirty( instance); } } }

		private static ReproSetting _instance = null;
		public static ReproSetting instance
		{
			get
			{
				if( null == _instance)
				{
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<ReproSetting>( false)) as ReproSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<ReproSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
