/*
 * Holds miscellaneous defaults: a DimensionMode and the review dialog's display-cycle mode, count
 * and hour values. It uses the shared pattern of change-checked setters and a lazily loaded static
 * instance.
 */
using UnityEngine;

using ZennoVik;
using ZennoVik.Component;
using static ZennoVik.UI.Review.Container;

namespace ZennoVik.Setting
{
	public class MiscSetting : SettingAbstract
	{
		[SerializeField] private DimensionMode _defaultDimensionMode = DimensionMode.Automatic;
		public DimensionMode defaultDimensionMode { get { return _defaultDimensionMode; } set { if( _defaultDimensionMode != value) { _defaultDimensionMode = value; SetDirty( instance); } } }

		[SerializeField] private DisplayCycleMode _reviewDialogDisplayCycleMode = DisplayCycleMode.Count;
		public DisplayCycleMode reviewDialogDisplayCycleMode { get { return _reviewDialogDisplayCycleMode; } set { if( _reviewDialogDisplayCycleMode != value) { _reviewDialogDisplayCycleMode = value; SetDirty( instance); } } }
	
		/// <summary>
		/// 3 and 72 are the values a freshly created instance carries; a loaded asset replaces them
		/// with its serialized ones. Nothing here checks that these values are positive.
		/// </summary>
		[SerializeField] private int _reviewDialogDisplayCycleCount = 3;
		public int reviewDialogDisplayCycleCount { get { return _reviewDialogDisplayCycleCount; } set { if( _reviewDialogDisplayCycleCount != value) { _reviewDialogDisplayCycleCount = value; SetDirty( instance); } } }
	
		[SerializeField] private int _reviewDialogDisplayCycleHour = 72;
		public int reviewDialogDisplayCycleHour { get { return _reviewDialogDisplayCycleHour; } set { if( _reviewDialogDisplayCycleHour != value) { _reviewDialogDisplayCycleHour = value; SetDirty( instance); } } }

		private static MiscSetting _instance = null;
		public static MiscSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Loads "Settings/MiscSetting". Without that asset, callers get Automatic,
					// Count, 3 and 72.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<MiscSetting>( false)) as MiscSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<MiscSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
