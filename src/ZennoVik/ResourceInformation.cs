/*
 * Describes one loadable asset, either an AssetBundle file or an item under a Resources folder,
 * and keeps a keyed list of them for lookup at run time. A ResourceInformation is filled in one of
 * three ways: from an asset path, from a tab-separated line, or from explicit values. Each way
 * ends in Initialize, which derives the base name, file name, relative path and absolute URL from
 * those values. ResourceInformationList is a lazily built singleton dictionary keyed by
 * GenerateKey. It is filled from a platform-specific list text asset, and Add settles which entry
 * wins when two share a key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ZennoVik
{
	public class ResourceInformation
	{
		/// <summary>
		/// The numeric values of these enums are written into keys and serialized lines, so
		/// changing them breaks stored lists; Find's key parser reads each type as a single digit.
		/// </summary>
		public enum LoadType {
			AssetBundle	= 1,
			Resource		= 2
		};
		public enum ResourceType
		{
			Atlas			= 1,
			Texture		= 2,
			AudioClip	= 3,
			Font			= 4,
			Particle		= 5,
			Animation		= 6
		};
		public enum AudioClipType
		{
			None	= 0,
			BGM		= 1,
			SE		= 2,
			Voice = 3,
			Custom = 4
		};

		/// <summary>
		/// Cached by baseAssetBundleURL on first read and never recomputed, so a later change to
		/// applicationId does not alter it.
		/// </summary>
		private string _baseAssetBundleURL = string.Empty;
		private string _localePatternString = string.Empty;

		public LoadType       loadType     {get; set;}
		public ResourceType   resourceType {get; set;}
		public AudioClipType  audioClipType {get; set;}
		public string         name         {get; set;}
		public int            version      {get; set;}
		public bool           localized    {get; set;}
		public bool						hasMask			 {get; set;}
		public I18N.Locale    locale       {get; set;}
		public string         baseName     {get; set;}
		public string         fileName     {get; set;}
		public string         relativePath {get; set;}
		public string         absolutePath {get; set;}
		public int            applicationId {get; set;}
		
		/// <summary>
		/// Locale and load type are not part of the key, so localized and unlocalized variants, or
		/// bundle and Resources copies, of one asset share a single list entry.
		/// </summary>
		public string key {
			get {
				return GenerateKey(resourceType, audioClipType, name, applicationId);
			}
		}
		/// <summary>
		/// In the editor, applicationId 0 points at the AssetBundleMaker project beside this one,
		/// and any other id points at this project's own bundle folder. In a player the base is a
		/// CDN or raw URL, chosen by debug build, with the id appended as four digits; for example,
		/// 12 becomes ".../0012".
		/// </summary>
		public string baseAssetBundleURL {
			get {
				if(string.IsNullOrEmpty(_baseAssetBundleURL)) {
					if(Application.isEditor) {
						if(applicationId == 0) {
							_baseAssetBundleURL = Application.dataPath + "/../../AssetBundleMaker/Assets/Supporting Files/AssetBundles/";
						}
						else {
							_baseAssetBundleURL = Application.dataPath + "/Supporting Files/AssetBundles/";
						}
					}
					else {
						if(Setting.BuildSetting.instance.assetBundleUseCDN) {
							if(Debug.isDebugBuild) {
								_baseAssetBundleURL = Setting.BuildSetting.instance.URLDevelopmentCDN;
							}
							else {
								_baseAssetBundleURL = Setting.BuildSetting.instance.URLProductionCDN;
							}
						}
						else {
							if(Debug.isDebugBuild) {
								_baseAssetBundleURL = Setting.BuildSetting.instance.URLDevelopmentRaw;
							}
							else {
								_baseAssetBundleURL = Setting.BuildSetting.instance.URLProductionRaw;
							}
						}
						_baseAssetBundleURL = Path.Combine(_baseAssetBundleURL, "{0:D4}".Sprintf(applicationId));
					}
				}
				return _baseAssetBundleURL;
			}
		}

		private string localePatternString {
			get {
				if(string.IsNullOrEmpty(string.Empty)) {
					_localePatternString = string.Join("|", I18N.localeList.ToArray());
				}
				return _localePatternString;
			}
		}

		/// <summary>
		/// Leaves every field at its default; Deserialize is expected to fill it afterwards.
		/// </summary>
		public ResourceInformation()
		{
		}

		public ResourceInformation(string assetPath)
		{
			this.InitializeByAssetPath(assetPath);
		}

		/// <summary>
		/// Uses the application id from the current settings.
		/// </summary>
		public ResourceInformation(LoadType loadType, ResourceType resourceType, AudioClipType audioClipType, string name, I18N.Locale locale, bool hasMask, int version) : this(loadType, resourceType, audioClipType, name, locale, hasMask, version, Setting.ZennoVikSetting.instance.ksApplicationId)
		{
		}

		public ResourceInformation(LoadType loadType, ResourceType resourceType, AudioClipType audioClipType, string name, I18N.Locale locale, bool hasMask, int version, int applicationId)
		{
			this.loadType      = loadType;
			this.resourceType  = resourceType;
			this.audioClipType = audioClipType;
			this.name          = name;
			this.locale        = locale;
			// Any locale other than Unknown marks the asset as localized; DeterminateBaseName
			// later replaces the stored locale with I18N.currentLocale.
			this.localized     = (locale != I18N.Locale.Unknown);
			this.hasMask       = hasMask;
			this.version       = version;
			this.applicationId = applicationId;
			this.Initialize();
		}

		/// <summary>
		/// Example: Texture, None, "Title/bg" and id 0 give "2-0-Title/bg-0".
		/// </summary>
		public static string GenerateKey(ResourceType resourceType, AudioClipType audioClipType, string name, int applicationId)
		{
			return "{0}-{1}-{2}-{3}".Sprintf((int)resourceType, (int)audioClipType, name, applicationId);
		}

		/// <summary>
		/// Expects the layout Serialize writes, for example "1\t2-0\tTitle/bg\t0\t1\t3". The
		/// application id is not in the line and comes from the current settings, and the locale is
		/// set only through Initialize.
		/// </summary>
		public void Deserialize(string serializedString)
		{
			Match match       = Regex.Match(serializedString.Trim(), @"^(\d+)\t(\d+)-(\d+)\t([^\t]+)\t(\d+)\t(\d+)\t(\d+)$");
			loadType          = (LoadType)int.Parse(match.Groups[1].Value);
			resourceType      = (ResourceType)int.Parse(match.Groups[2].Value);
			audioClipType     = (AudioClipType)int.Parse(match.Groups[3].Value);
			name              = match.Groups[4].Value;
			localized         = (match.Groups[5].Value == "1");
			hasMask           = (match.Groups[6].Value == "1");
			version           = int.Parse(match.Groups[7].Value);
			applicationId     = Setting.ZennoVikSetting.instance.ksApplicationId;
			Initialize();
		}

		/// <summary>
		/// Writes load type, resource and audio types, name, the localized and mask flags as 0 or
		/// 1, and version. The application id and the concrete locale are not written.
		/// </summary>
		public string Serialize()
		{
			return "{0}\t{1}-{2}\t{3}\t{4}\t{5}\t{6}".Sprintf((int)loadType, (int)resourceType, (int)audioClipType, name, (localized ? 1 : 0), (hasMask ? 1 : 0), version);
		}

		/// <summary>
		/// Classifies a path under Assets, optionally inside ZennoVik/ or Plugins/, as an
		/// AssetBundle or a Resource. It then parses the type, name, version, mask and locale
		/// suffix, and throws ZennoVikException for any other folder.
		/// </summary>
		private void InitializeByAssetPath(string path)
		{
			string match         = path;
			match                = match.Replace("\\", "/");
			// Paths are made relative to the project's Assets folder, with backslashes turned into
			// slashes first so Windows paths match too; the folder is matched literally.
			match                = Regex.Replace(match, @"^{0}/".Sprintf(Regex.Escape(Application.dataPath.Replace("\\", "/"))), string.Empty);
			if(Regex.IsMatch(match, @"^(ZennoVik/|Plugins/)?Supporting Files/AssetBundles/")) {
				match                = Regex.Replace(match, @"^(ZennoVik/|Plugins/)?Supporting Files/AssetBundles/", string.Empty);
				loadType             = LoadType.AssetBundle;
			}
			else if(Regex.IsMatch(match, @"^(ZennoVik/|Plugins/)?Resources/")) {
				match                = Regex.Replace(match, @"^(ZennoVik/|Plugins/)?Resources/", string.Empty);
				loadType             = LoadType.Resource;
			}
			else {
				throw new ZennoVikException("Asset path is not valid for Resource or AssetBundle: {0}".Sprintf(match));
			}

			Match  matchInformation = null;
			string version          = "0";
			string resourceTypeName = string.Empty;
			string audioClipTypeName    = string.Empty;
			string fileName         = string.Empty;
			string locale           = string.Empty;
			bool   hasMask          = false;
			switch(loadType) {
				case LoadType.AssetBundle:
					matchInformation    = Regex.Match(match, @"([0-9]{6})/(Editor|Android|iOS)/(?:(Atlas|Texture|AudioClip|Font|Particle|Animation)(?:@(BGM|SE|Voice|Custom))?)@(.+?)(\.masked)?\.unity3d$");
					version             = matchInformation.Groups[1].Value;
					resourceTypeName    = matchInformation.Groups[3].Value;
					audioClipTypeName   = matchInformation.Groups[4].Value;
					fileName            = matchInformation.Groups[5].Value.Replace("@", "/");
					hasMask             = (string.IsNullOrEmpty(matchInformation.Groups[6].Value) ? false : true);
					break;
				case LoadType.Resource:
					// The "e?s" accepts the plural folder names that DeterminateRelativePath
					// writes, such as Atlases, Textures, AudioClips and Animations/Prefab. The
					// file extension is dropped from the name.
					matchInformation    = Regex.Match(match, @"^(Atlas|Texture|AudioClip|Font|Particle|Animation)e?s(?:/Prefab)?(?:/(BGM|SE|Voice|Custom))?/(.+)\.[a-zA-Z0-9]+$");
					resourceTypeName    = matchInformation.Groups[1].Value;
					audioClipTypeName   = matchInformation.Groups[2].Value;
					fileName            = matchInformation.Groups[3].Value;
					if(resourceTypeName == "Atlas") {
						// A Resources asset has a mask when a sibling ".mask.png" file exists on
						// disk. For example, "Atlases/ui.prefab" is checked against
						// "Atlases/ui.mask.png".
						hasMask = File.Exists(path.Replace(".prefab", ".mask.png"));
					}
					else if(resourceTypeName == "Texture") {
						hasMask = File.Exists(path.Replace(".png", ".mask.png"));
					}
					break;
			}
			// A trailing ".<locale>" that names an entry of I18N.localeList is removed from the
			// name and kept as the locale.
			if(!string.IsNullOrEmpty(localePatternString) && Regex.IsMatch(fileName, @"^.*\.(" + localePatternString + ")$")) {
				matchInformation = Regex.Match(fileName, @"^(.*)\.(" + localePatternString + ")$");
				fileName      = matchInformation.Groups[1].Value;
				locale        = matchInformation.Groups[2].Value;
			}

			try {
				int parsedVersion = 0;
				// Resources paths carry no version, so the "0" default stays and parses to 0.
				int.TryParse(version, out parsedVersion);
				this.version       = parsedVersion;
				this.resourceType  = StringExtension.ToEnum<ResourceType>(resourceTypeName);
				// The audio type is parsed only for AudioClip; every other type is stored as None.
				if(resourceType == ResourceType.AudioClip) {
					this.audioClipType = StringExtension.ToEnum<AudioClipType>(audioClipTypeName);
				}
				else {
					this.audioClipType = AudioClipType.None;
				}
				this.name          = fileName;
				if(!string.IsNullOrEmpty(locale)) {
					this.locale    = StringExtension.ToEnum<I18N.Locale>(locale);
					this.localized = true;
				}
				else {
					this.locale    = I18N.Locale.Unknown;
					this.localized = false;
				}
				this.hasMask       = hasMask;
			}
			catch(ArgumentException e) {
				// Logs the offending path before rethrowing an ArgumentException raised while
				// parsing type names.
				Debug.LogWarning(path);
				throw e;
			}
			Initialize();
		}

		/// <summary>
		/// The order matters: the file name needs the base name, the relative path needs the file
		/// name, and the absolute path needs the relative path.
		/// </summary>
		private void Initialize()
		{
			this.baseName     = DeterminateBaseName();
			this.fileName     = DeterminateFileName();
			this.relativePath = DeterminateRelativePath();
			this.absolutePath = DeterminateAbsolutePath();
		}

		private string DeterminateBaseName()
		{
			string baseName = string.Empty;
			switch(this.loadType) {
				case LoadType.AssetBundle:
					// Example: an AudioClip of type SE named "Menu/click" becomes
					// "AudioClip@SE@Menu@click". This is the bundle naming that
					// InitializeByAssetPath parses back.
					baseName = "{0}{1}@{2}".Sprintf(this.resourceType.ToString(), (this.resourceType == ResourceType.AudioClip ? "@" + this.audioClipType.ToString() : string.Empty), this.name.Replace("/", "@"));
					break;
				case LoadType.Resource:
					baseName = this.name;
					break;
			}

			if(this.localized) {
				// Uses the running locale, not the locale parsed or passed in, and overwrites
				// this.locale to match.
				baseName += ".{0}".Sprintf(I18N.currentLocale);
				this.locale = I18N.currentLocale;
			}

			// The ".masked" suffix is added only for bundles; Resources masks are separate files.
			if(this.hasMask && this.loadType == LoadType.AssetBundle) {
				baseName = baseName + ".masked";
			}
			return baseName;
		}

		private string DeterminateFileName()
		{
			string fileExtension = string.Empty;
			if(this.loadType == LoadType.AssetBundle) {
				fileExtension = ".unity3d";
			}
			return "{0}{1}".Sprintf(this.baseName, fileExtension);
		}

		private string DeterminateRelativePath()
		{
			string relativePath = string.Empty;
			switch(this.loadType) {
				case LoadType.AssetBundle:
					string prefix = string.Empty;
					if(Application.isEditor) {
						prefix = "Editor";
					}
					else if(Application.platform == RuntimePlatform.IPhonePlayer) {
						prefix = "iOS";
					}
					else if(Application.platform == RuntimePlatform.Android) {
						prefix = "Android";
					}
					relativePath = "{0:D6}/{1}/{2}".Sprintf(this.version, prefix, this.fileName);
					break;
				case LoadType.Resource:
					string resourceTypeName = string.Empty;
					switch(this.resourceType) {
						case ResourceType.Atlas:
							resourceTypeName = "Atlases";
							break;
						case ResourceType.Texture:
							resourceTypeName = "Textures";
							break;
						case ResourceType.AudioClip:
							// Resources paths have no extension, so an SE clip "Menu/click" maps
							// to "AudioClips/SE/Menu/click".
							resourceTypeName = "AudioClips/" + this.audioClipType.ToString();
							break;
						case ResourceType.Font:
							resourceTypeName = "Fonts";
							break;
						case ResourceType.Particle:
							resourceTypeName = "Particles";
							break;
						case ResourceType.Animation:
							resourceTypeName = "Animations/Prefab";
							break;
					}
					relativePath = "{0}/{1}".Sprintf(resourceTypeName, this.fileName);
					break;
			}
			return relativePath;
		}

		private string DeterminateAbsolutePath()
		{
			// Debug player builds append the current timestamp as a query, so the URL differs on
			// each evaluation.
			if(Debug.isDebugBuild == true && !Application.isEditor) {
				return Path.Combine(this.baseAssetBundleURL, this.relativePath) + "?_={0}".Sprintf(Utility.DateTime.currentTimestamp);
			}
			else {
				return Path.Combine(this.baseAssetBundleURL, this.relativePath);
			}
		}
	}

	/// <summary>
	/// Dictionary from GenerateKey strings to resource entries. Entries are meant to be added
	/// through the Add overload below so that its precedence rules apply.
	/// </summary>
	public class ResourceInformationList : Dictionary<string, ResourceInformation>
	{
		/// <summary>
		/// The first read builds the list and loads it from the platform text asset. Setting null
		/// makes the next read rebuild and reload it.
		/// </summary>
		public static ResourceInformationList instance {
			get {
				if(_instance == null) {
					_instance = new ResourceInformationList();
					_instance.LoadResourceList();
				}
				return _instance;
			}
			set {
				_instance = value;
			}
		}

		/// <summary>
		/// Returns a fresh copy on each read, so callers may iterate it while the dictionary
		/// changes.
		/// </summary>
		public List<ResourceInformation> list {
			get {
				List<ResourceInformation> returnList = new List<ResourceInformation>();
				foreach(var ri in this) {
					returnList.Add(ri.Value);
				}

				return returnList;
			}
		}

		private static ResourceInformationList _instance = null;
		/// <summary>
		/// Accepted file extensions per resource type; AddByAssetPath drops paths with any other
		/// extension, even when the path itself parses.
		/// </summary>
		private static Dictionary<ResourceInformation.ResourceType, string[]> acceptableExtensionMap = new Dictionary<ResourceInformation.ResourceType, string[]>() {
			{ ResourceInformation.ResourceType.Atlas, new string[]{".unity3d", ".prefab"} },
			{ ResourceInformation.ResourceType.Texture, new string[]{".unity3d", ".png"} },
			{ ResourceInformation.ResourceType.AudioClip, new string[]{".unity3d", ".mp3"} },
			{ ResourceInformation.ResourceType.Font, new string[]{".unity3d", ".prefab"} },
			{ ResourceInformation.ResourceType.Particle, new string[]{".unity3d", ".prefab"} },
			{ ResourceInformation.ResourceType.Animation, new string[]{".unity3d", ".prefab"} }
		};

		/// <summary>
		/// For an existing key, the incoming entry is dropped in three cases: it is a bundle and a
		/// Resources entry is already present; it is a bundle of lower version than the stored
		/// bundle; or the stored entry is localized and the incoming one is not. Otherwise it
		/// replaces the stored entry, so equal bundle versions overwrite.
		/// </summary>
		public new void Add(ResourceInformation ri)
		{
			if(Exists(ri.key)) {
				if(Find(ri.key).loadType == ResourceInformation.LoadType.Resource && ri.loadType == ResourceInformation.LoadType.AssetBundle) {
					return ;
				}
				else if(Find(ri.key).loadType == ResourceInformation.LoadType.AssetBundle && ri.loadType == ResourceInformation.LoadType.AssetBundle && ri.version < Find(ri.key).version) {
					return ;
				}
				else if(Find(ri.key).localized && !ri.localized) {
					return ;
				}
			}
			this[ri.key] = ri;
		}

		public void AddByAssetPath(string path)
		{
			FileInfo fileInfo = new FileInfo(path);
			// Parsing happens before the extension check, so a path outside the recognised folders
			// throws even if its extension would be rejected.
			ResourceInformation ri = new ResourceInformation(path);
			if(acceptableExtensionMap[ri.resourceType].Contains(fileInfo.Extension)) {
				Add(ri);
			}
		}

		public void AddBySerializedString(string serializedString)
		{
			ResourceInformation ri = new ResourceInformation();
			ri.Deserialize(serializedString);
			Add(ri);
		}

		public bool Exists(string key)
		{
			return this.ContainsKey(key);
		}

		public bool Exists(ResourceInformation.ResourceType resourceType, string name)
		{
			// Uses audio type None, so AudioClip entries must use the three-argument overload.
			return this.Exists(resourceType, ResourceInformation.AudioClipType.None, name);
		}

		public bool Exists(ResourceInformation.ResourceType resourceType, ResourceInformation.AudioClipType audioClipType, string name)
		{
			return this.Exists(resourceType, audioClipType, name, Setting.ZennoVikSetting.instance.ksApplicationId);
		}

		public bool Exists(ResourceInformation.ResourceType resourceType, ResourceInformation.AudioClipType audioClipType, string name, int applicationId)
		{
			return this.Exists(ResourceInformation.GenerateKey(resourceType, audioClipType, name, applicationId));
		}

		public ResourceInformation Find(string key)
		{
			if(this.Exists(key) == false) {
				// Runs only on a miss, to rebuild readable names for the error message from the
				// key's type digits, name and id.
				Match matchKey = Regex.Match(key, @"^([0-9])-([0-9])-([^-]*)-(.*)$");
				string typeName = string.Empty;
				string name     = matchKey.Groups[3].Value;
				int    applicationId = 0;
				int.TryParse(matchKey.Groups[4].Value, out applicationId);
				switch(matchKey.Groups[1].Value) {
					case "1":
						typeName = "Atlas";
						break;
					case "2":
						typeName = "Texture";
						break;
					case "3":
						// The audio type name is appended after the colon, for example
						// "AudioClip:SE".
						typeName = "AudioClip:";
						switch(matchKey.Groups[2].Value) {
							case "1":
								typeName = typeName + "BGM";
								break;
							case "2":
								typeName = typeName + "SE";
								break;
							case "3":
								typeName = typeName + "Voice";
								break;
							case "4":
								typeName = typeName + "Custom";
								break;
						}
						break;
					case "4":
						typeName = "Font";
						break;
					case "5":
						typeName = "Particle";
						break;
					case "6":
						typeName = "Animation";
						break;
				}
				throw new ZennoVikException("\"{0} ({1})\" does not exists in ResourceList.".Sprintf(name, typeName));
			}
			return this[key];
		}

		public ResourceInformation Find(ResourceInformation.ResourceType resourceType, string name)
		{
			return this.Find(resourceType, ResourceInformation.AudioClipType.None, name);
		}

		public ResourceInformation Find(ResourceInformation.ResourceType resourceType, ResourceInformation.AudioClipType audioClipType, string name)
		{
			return this.Find(resourceType, audioClipType, name, Setting.ZennoVikSetting.instance.ksApplicationId);
		}

		public ResourceInformation Find(ResourceInformation.ResourceType resourceType, ResourceInformation.AudioClipType audioClipType, string name, int applicationId)
		{
			return this.Find(ResourceInformation.GenerateKey(resourceType, audioClipType, name, applicationId));
		}

		public List<ResourceInformation> Filter(ResourceInformation.LoadType loadType)
		{
			List<ResourceInformation> extractResourceList = new List<ResourceInformation>();

			foreach(ResourceInformation ri in this.list) {
				if(loadType == ri.loadType) {
					extractResourceList.Add(ri);
				}
			}

			return extractResourceList;
		}

		public List<ResourceInformation> Filter(ResourceInformation.LoadType loadType, string sceneName)
		{
			List<ResourceInformation> extractResourceList = new List<ResourceInformation>();
			foreach(ResourceInformation ri in this.list) {
				// Keeps entries whose name starts with "<sceneName>/". The scene name is inserted
				// into the regular expression as is.
				if(loadType == ri.loadType && Regex.IsMatch(ri.name, @"^{0}/".Sprintf(sceneName))) {
					extractResourceList.Add(ri);
				}
			}
			return extractResourceList;
		}

		private void LoadResourceList()
		{
			string platformName = string.Empty;
			if(Application.isEditor) {
				platformName = "Editor";
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				platformName = "iOS";
			}
			else if(Application.platform == RuntimePlatform.Android) {
				platformName = "Android";
			}
			// Reads TextAssets/ResourceList/<platform> from Resources; a missing or empty asset
			// leaves the list empty.
			TextAsset textAsset = Resources.Load<TextAsset>("TextAssets/ResourceList/{0}".Sprintf(platformName));
			if(textAsset == null || string.IsNullOrEmpty(textAsset.text)) {
				return ;
			}

			// Empty lines are skipped, and trimming removes any trailing "\r", so the anchored
			// pattern in Deserialize can match.
			string[] lines = textAsset.text.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(string line in lines) {
				AddBySerializedString(line.Trim());
			}
			// The reference is cleared before UnloadUnusedAssets so the text asset can count as
			// unused and be released.
			textAsset = null;
			Resources.UnloadUnusedAssets();
		}
	}
}
