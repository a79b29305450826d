/*
 * Holds build and delivery options as a Unity ScriptableObject: a revision string, an asset bundle
 * version, production and development URLs in CDN and raw forms, build and push switches, export
 * directories and paths to command-line tools. Each property pairs a serialized private field with
 * an accessor whose setter stores the new value and calls SetDirty(instance) only when it differs
 * from the current one, so assigning the same value does nothing. Callers reach every value
 * through the lazily loaded static instance.
 */
using UnityEngine;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class BuildSetting : SettingAbstract
	{
		/// <summary>
		/// String fields start as string.Empty rather than null, so a freshly created instance
		/// returns "" from every path and URL getter.
		/// </summary>
		[SerializeField] private string _appBuildRevision = string.Empty;
		/// <summary>
		/// String != compares contents, so assigning an equal but separately built string does not
		/// count as a change and SetDirty is not called.
		/// </summary>
		public string appBuildRevision { get { return _appBuildRevision; } set { if( _appBuildRevision != value) { _appBuildRevision = value; SetDirty( instance); } } }
	
		/// <summary>
		/// A freshly created instance holds 0 here; a loaded asset replaces it with its serialized
		/// value.
		/// </summary>
		[SerializeField] private int _assetBundleVersion = 0;
		public int assetBundleVersion { get { return _assetBundleVersion; } set { if( _assetBundleVersion != value) { _assetBundleVersion = value; SetDirty( instance); } } }

		[SerializeField] private string _URLProductionCDN = string.Empty;
		public string URLProductionCDN { get { return _URLProductionCDN; } set { if( _URLProductionCDN != value) { _URLProductionCDN = value; SetDirty( instance); } } }

		[SerializeField] private string _URLProductionRaw = string.Empty;
		public string URLProductionRaw { get { return _URLProductionRaw; } set { if( _URLProductionRaw != value) { _URLProductionRaw = value; SetDirty( instance); } } }

		[SerializeField] private string _URLDevelopmentCDN = string.Empty;
		public string URLDevelopmentCDN { get { return _URLDevelopmentCDN; } set { if( _URLDevelopmentCDN != value) { _URLDevelopmentCDN = value; SetDirty( instance); } } }

		[SerializeField] private string _URLDevelopmentRaw = string.Empty;
		public string URLDevelopmentRaw { get { return _URLDevelopmentRaw; } set { if( _URLDevelopmentRaw != value) { _URLDevelopmentRaw = value; SetDirty( instance); } } }
		
		[SerializeField] private bool _assetBundleUseCDN = false;
		public bool assetBundleUseCDN { get { return _assetBundleUseCDN; } set { if( _assetBundleUseCDN != value) { _assetBundleUseCDN = value; SetDirty( instance); } } }

		[SerializeField] private bool _developmentBuild = false;
		public bool developmentBuild { get { return _developmentBuild; } set { if( _developmentBuild != value) { _developmentBuild = value; SetDirty( instance); } } }

		[SerializeField] private bool _executeBuild = false;
		public bool executeBuild { get { return _executeBuild; } set { if( _executeBuild != value) { _executeBuild = value; SetDirty( instance); } } }

		[SerializeField] private bool _executePush = false;
		public bool executePush { get { return _executePush; } set { if( _executePush != value) { _executePush = value; SetDirty( instance); } } }

		[SerializeField] private string _pathToDirectoryExportXcodeProject = string.Empty;
		public string pathToDirectoryExportXcodeProject { get { return _pathToDirectoryExportXcodeProject; } set { if( _pathToDirectoryExportXcodeProject != value) { _pathToDirectoryExportXcodeProject = value; SetDirty( instance); } } }
		
		[SerializeField] private string _pathToDirectoryExportAndroidProject = string.Empty;
		public string pathToDirectoryExportAndroidProject { get { return _pathToDirectoryExportAndroidProject; } set { if( _pathToDirectoryExportAndroidProject != value) { _pathToDirectoryExportAndroidProject = value; SetDirty( instance); } } }

		[SerializeField] private string _pathToDirectoryAndroidHome = string.Empty;
		public string pathToDirectoryAndroidHome { get { return _pathToDirectoryAndroidHome; } set { if( _pathToDirectoryAndroidHome != value) { _pathToDirectoryAndroidHome = value; SetDirty( instance); } } }
	
		[SerializeField] private string _pathToCommandGradle = string.Empty;
		public string pathToCommandGradle { get { return _pathToCommandGradle; } set { if( _pathToCommandGradle != value) { _pathToCommandGradle = value; SetDirty( instance); } } }
	
		[SerializeField] private string _pathToCommandXcodebuild = string.Empty;
		public string pathToCommandXcodebuild { get { return _pathToCommandXcodebuild; } set { if( _pathToCommandXcodebuild != value) { _pathToCommandXcodebuild = value; SetDirty( instance); } } }
	
		[SerializeField] private string _pathToCommandXcrun = string.Empty;
		public string pathToCommandXcrun { get { return _pathToCommandXcrun; } set { if( _pathToCommandXcrun != value) { _pathToCommandXcrun = value; SetDirty( instance); } } }

		[SerializeField] private string _pathToCommandDgate = string.Empty;
		public string pathToCommandDgate { get { return _pathToCommandDgate; } set { if( _pathToCommandDgate != value) { _pathToCommandDgate = value; SetDirty( instance); } } }

		/// <summary>
		/// Cached singleton shared by every caller and by the setters, which pass it to SetDirty.
		/// </summary>
		private static BuildSetting _instance = null;
		public static BuildSetting instance
		{
			get
			{
				// UnityEngine.Object overloads ==, so a destroyed instance also counts as null
				// here and triggers a fresh load.
				if( null == _instance)
				{
					// Looks up "Settings/BuildSetting" in a Resources folder; Resources.Load takes
					// the path without an extension, hence CreateFileName(false). The as cast
					// yields null if the asset found is not a BuildSetting.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<BuildSetting>( false)) as BuildSetting;
					if( null == _instance)
					{
						// Falls back to an in-memory instance with the field defaults. It is
						// cached, so the asset is not looked up again while this reference stays
						// alive.
						_instance = ScriptableObject.CreateInstance<BuildSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
