/*
 * Keeps per-platform tracking credentials in a settings asset. Each setter stores a value only
 * when it differs and then calls SetDirty on the shared instance. The static instance property
 * loads that asset once from Resources and caches it for every later call.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	/// <summary>
	/// Tracking app ids and API keys, kept separately per platform.
	/// </summary>
	public class PartytrackSetting : SettingAbstract
	{
		[SerializeField] private string _appId_iOS = string.Empty;
		/// <summary>
		/// Strings compare by value, so assigning an equal string leaves the store clean.
		/// </summary>
		public string appId_iOS { get { return _appId_iOS; } set { if( _appId_iOS != value) { _appId_iOS = value; SetDirty( instance); } } }
	
		[SerializeField] private string _apiKey_iOS = string.Empty;
		public string apiKey_iOS { get { return _apiKey_iOS; } set { if( _apiKey_iOS != value) { _apiKey_iOS = value; SetDirty( instance); } } }
	
		[SerializeField] private string _appId_Android = string.Empty;
		public string appId_Android { get { return _appId_Android; } set { if( _appId_Android != value) { _appId_Android = value; SetDirty( instance); } } }
	
		[SerializeField] private string _apiKey_Android = string.Empty;
		public string apiKey_Android { get { return _apiKey_Android; } set { if( _apiKey_Android != value) { _apiKey_Android = value; SetDirty( instance); } } }
	

		private static PartytrackSetting _instance = null;
		public static PartytrackSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Loads "Settings/PartytrackSetting", or an empty instance when it is absent.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<PartytrackSetting>( false)) as PartytrackSetting;
					// The empty fallback holds empty strings for all four values and is cached, so
					// the load is not retried.
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<PartytrackSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
