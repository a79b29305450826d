/*
 * Keeps three per-device API key strings for iPhone, iPad and Android. Their setters call
 * SetDirty(instance) only on an actual change, and the static instance is loaded lazily from
 * Resources.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class FlurrySetting : SettingAbstract
	{
		[SerializeField] private string _apiKey_iPhone = string.Empty;
		public string apiKey_iPhone { get { return _apiKey_iPhone; } set { if( _apiKey_iPhone != value) { _apiKey_iPhone = value; SetDirty( instance); } } }
	
		[SerializeField] private string _apiKey_iPad = string.Empty;
		public string apiKey_iPad { get { return _apiKey_iPad; } set { if( _apiKey_iPad != value) { _apiKey_iPad = value; SetDirty( instance); } } }
	
		[SerializeField] private string _apiKey_Android = string.Empty;
		public string apiKey_Android { get { return _apiKey_Android; } set { if( _apiKey_Android != value) { _apiKey_Android = value; SetDirty( instance); } } }
	

		private static FlurrySetting _instance = null;
		public static FlurrySetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Looks up "Settings/FlurrySetting". If it is absent, the fallback instance
					// has all three keys as empty strings, so callers see "" rather than null.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<FlurrySetting>( false)) as FlurrySetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<FlurrySetting>();
					}
				}
				return _instance;
			}
		}
	}
}
