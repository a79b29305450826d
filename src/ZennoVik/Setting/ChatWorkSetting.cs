/*
 * Stores an API token and a room id for build messages, using the same pattern as the other
 * settings: setters that call SetDirty(instance) only on a real change, and a static instance
 * loaded lazily from Resources.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class ChatWorkSetting : SettingAbstract
	{
		[SerializeField] private string _apiToken = string.Empty;
		public string apiToken { get { return _apiToken; } set { if( _apiToken != value) { _apiToken = value; SetDirty( instance); } } }
	
		[SerializeField] private int _roomIdForBuild = 0;
		public int roomIdForBuild { get { return _roomIdForBuild; } set { if( _roomIdForBuild != value) { _roomIdForBuild = value; SetDirty( instance); } } }
	

		private static ChatWorkSetting _instance = null;
		public static ChatWorkSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// If "Settings/ChatWorkSetting" is missing, the fallback instance has an empty
					// apiToken and roomIdForBuild 0.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<ChatWorkSetting>( false)) as ChatWorkSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<ChatWorkSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
