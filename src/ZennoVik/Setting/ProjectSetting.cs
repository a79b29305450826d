/*
 * Holds store and Xcode project values: the app identifier, package name, store id, provisioning
 * profile, and two string arrays of file names and linker flags. The array helpers copy into a
 * List for Add and RemoveLast but write in place for Set. Each helper calls SetDirty(instance)
 * itself, because an in-place write is invisible to the property setters' reference check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZennoVik;

namespace ZennoVik.Setting
{
	public class ProjectSetting : SettingAbstract
	{
		[SerializeField] private string _appIdentifier = string.Empty;
		public string appIdentifier { get { return _appIdentifier; } set { if( _appIdentifier != value) { _appIdentifier = value; SetDirty( instance); } } }
	
		[SerializeField] private string _googlePlayPackageName = string.Empty;
		public string googlePlayPackageName { get { return _googlePlayPackageName; } set { if( _googlePlayPackageName != value) { _googlePlayPackageName = value; SetDirty( instance); } } }

		[SerializeField] private int _appStoreAppleId = 0;
		public int appStoreAppleId { get { return _appStoreAppleId; } set { if( _appStoreAppleId != value) { _appStoreAppleId = value; SetDirty( instance); } } }

		[SerializeField] private string _provisioningProfileIdentifier = string.Empty;
		public string provisioningProfileIdentifier { get { return _provisioningProfileIdentifier; } set { if( _provisioningProfileIdentifier != value) { _provisioningProfileIdentifier = value; SetDirty( instance); } } }

		[SerializeField] private string[] _appendObjcArcFlagFiles = new string[]{};
		public string[] appendObjcArcFlagFiles { get { return _appendObjcArcFlagFiles; } set { if( _appendObjcArcFlagFiles != value) { _appendObjcArcFlagFiles = value; SetDirty( instance); } } }

		[SerializeField] private string[] _appendOtherLinkerFlags = new string[]{};
		/// <summary>
		/// This setter only stores the array; the helpers below call SetDirty themselves after
		/// changing it.
		/// </summary>
		public string[] appendOtherLinkerFlags { get { return _appendOtherLinkerFlags; } set { if( _appendOtherLinkerFlags != value) { _appendOtherLinkerFlags = value; } } }

		/// <summary>
		/// Returns the text after the last dot of appIdentifier. Example: "com.studio.game" splits
		/// into ["com","studio","game"] and yields "game"; an identifier without a dot comes back
		/// whole. Empty entries are dropped, so "a.b." gives "b" rather than "".
		/// </summary>
		public string GetApplicationNamePhysical()
		{
			if( string.IsNullOrEmpty( appIdentifier))
			{
				return string.Empty;
			}

			string[] splitted = appIdentifier.Split( new string[]{"."}, StringSplitOptions.RemoveEmptyEntries);

			return splitted[splitted.Length-1];
		}

		/// <summary>
		/// Returns a copy, so editing the list leaves the stored array untouched; use the Set, Add
		/// and Remove helpers to change it.
		/// </summary>
		public List<string> GetAppendObjcArcFileList()
		{
			return new List<string>( appendObjcArcFlagFiles);
		}

		/// <summary>
		/// Writes into the existing array in place and ignores an index past the end. SetDirty runs
		/// only when the file name actually differs.
		/// </summary>
		public void SetAppendObjcArcFile( int index, string fileName)
		{
			if( index >= _appendObjcArcFlagFiles.Length)
			{
				return;
			}
			if( _appendObjcArcFlagFiles[index] != fileName)
			{
				_appendObjcArcFlagFiles[index] = fileName;
				SetDirty( instance);
			}
		}

		public void AddAppendObjcArcFlagFile( string fileName)
		{
			List<string> fileNameList = new List<string>( appendObjcArcFlagFiles);
			fileNameList.Add( fileName);
			appendObjcArcFlagFiles = fileNameList.ToArray();
			SetDirty( instance);
		}

		/// <summary>
		/// Rebuilds the array from every element except the last. Example: ["a","b","c"] becomes
		/// ["a","b"]. An empty array stays empty because the loop bound is -1, yet SetDirty is
		/// still called.
		/// </summary>
		public void RemoveLastAppendObjcArcFlagFile()
		{
			List<string> fileNameList = new List<string>();
			for( int index = 0 ; index < appendObjcArcFlagFiles.Length - 1 ; index ++)
			{
				fileNameList.Add( appendObjcArcFlagFiles[index]);
			}
			appendObjcArcFlagFiles = fileNameList.ToArray();
			SetDirty( instance);
		}

		public List<string> GetAppendOtherLinkerFlagList()
		{
			return new List<string>( appendOtherLinkerFlags);
		}

		public void SetAppendOtherLinkerFlag( int index, string flagName)
		{
			if( index >= _appendOtherLinkerFlags.Length)
			{
				return;
			}
			
			if( _appendOtherLinkerFlags[index] != flagName)
			{
				_appendOtherLinkerFlags[index] = flagName;
				SetDirty( instance);
			}
		}

		public void AddAppendOtherLinkerFlag( string flagName)
		{
			List<string> flagNameList = new List<string>( appendOtherLinkerFlags);
			flagNameList.Add( flagName);
			appendOtherLinkerFlags = flagNameList.ToArray();
			SetDirty( instance);
		}

		public void RemoveLastAppendOtherLinkerFlag()
		{
			List<string> flagNameList = new List<string>();
			for( int index = 0 ; index < appendOtherLinkerFlags.Length - 1 ; index ++)
			{
				flagNameList.Add( appendOtherLinkerFlags[index]);
			}
			appendOtherLinkerFlags = flagNameList.ToArray();
			SetDirty( instance);
		}

		private static ProjectSetting _instance = null;
		public static ProjectSetting instance
		{
			get
			{
				if( null == _instance)
				{
					// Loads "Settings/ProjectSetting". The fallback has empty strings, 0 and empty
					// arrays, so GetApplicationNamePhysical returns "" for it.
					_instance = UnityEngine.Resources.Load( SETTING_DIRECTORY + "/" + CreateFileName<ProjectSetting>( false)) as ProjectSetting;
					if( null == _instance)
					{
						_instance = ScriptableObject.CreateInstance<ProjectSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
