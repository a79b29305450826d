/*
 * Holds two id and hash pairs: ksApplicationId with ksApplicationHash, and ksfwApplicationId with
 * ksfwApplicationHash. Each is exposed through a setter that calls SetDirty(instance) only when
 * the value changes.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class ZennoVikSetting : SettingAbstract
	{
		/// <summary>
		/// On a fallback instance the ids are 0 and the hashes are string.Empty, so callers see
		/// those values whenever the settings asset is absent.
		/// </summary>
		[SerializeField] private int _ksApplicationId = 0;
		public int ksApplicationId { get { return _ksApplicationId; } set { if( _ksApplicationId != value) { _ksApplicationId = value; SetDirty( instance); } } }
	
		[SerializeField] private string _ksApplicationHash = string.Empty;
		/// <summary>
		/// String != compares contents, so an equal hash assigned again leaves the instance
		/// unmarked.
		/// </summary>
		public string ksApplicationHash { get { return _ksApplicationHash; } set { if( _ksApplicationHash != value) { _ksApplicationHash = value; SetDirty( instance); } } }
	
		[SerializeField] private int _ksfwApplicationId = 0;
		public int ksfwApplicationId { get { return _ksfwApplicationId; } set { if( _ksfwApplicationId != value) { _ksfwApplicationId = value; SetDirty( instance); } } }

		[SerializeField] private string _ksfwApplicationHash = string.Empty;
		public string ksfwApplicationHash { get { return _ksfwApplicationHash; } set { if( _ksfwApplicationHash != value) { _ksfwApplicationHash = value; SetDirty( instance); } } }

		private static ZennoVikSetting _instance = null;
		public static ZennoVikSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Loads "Settings/ZennoVikSetting". If it is missing, an empty instance is
					// created and kept for the rest of the session.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<ZennoVikSetting>( false)) as ZennoVikSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<ZennoVikSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
