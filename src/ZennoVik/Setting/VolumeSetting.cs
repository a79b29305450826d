/*
 * Stores BGM, sound-effect and voice volumes plus any number of named custom volumes in a
 * ScriptableObject reached through a lazily loaded static instance. Custom volumes are serialized
 * as two parallel lists of names and values paired by index. A dictionary keyed by name is rebuilt
 * from those lists when the instance is first loaded. Setters of serialized fields mark the shared
 * instance dirty only when the value changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZennoVik.Setting {
	public class VolumeSetting : SettingAbstract {
		private static VolumeSetting _instance;
		[SerializeField] private float						_volumeBGM			= 1.0f;
		[SerializeField] private float						_volumeSE			= 1.0f;
		[SerializeField] private float						_volumeVoice		= 1.0f;
		[SerializeField] private List<string>				_volumeCustomNameList	= new List<string>();
		[SerializeField] private List<float>				_volumeCustomValueList	= new List<float>();
		/// <summary>
		/// Not serialized; only the instance getter fills it, so it reflects the two lists as they
		/// were at first load.
		/// </summary>
		private Dictionary<string, float>					_volumeCustomMap		= new Dictionary<string, float>();

		public float volumeBGM {
			get { return this._volumeBGM; }
			set {
				if(this._volumeBGM != value) {
					this._volumeBGM = value;
					SetDirty(VolumeSetting.instance);
				}
			}
		}
		public float volumeSE {
			get { return this._volumeSE; }
			set {
				if(this._volumeSE != value) {
					this._volumeSE = value;
					SetDirty(VolumeSetting.instance);
				}
			}
		}
		public float volumeVoice {
			get { return this._volumeVoice; }
			set {
				if(this._volumeVoice != value) {
					this._volumeVoice = value;
					SetDirty(VolumeSetting.instance);
				}
			}
		}
		public List<string> volumeCustomNameList {
			get { return this._volumeCustomNameList; }
			set {
				if(this._volumeCustomNameList != value) {
					this._volumeCustomNameList = value;
					SetDirty(VolumeSetting.instance);
				}
			}
		}
		public List<float> volumeCustomValueList {
			get { return this._volumeCustomValueList; }
			set {
				if(this._volumeCustomValueList != value) {
					this._volumeCustomValueList = value;
					SetDirty(VolumeSetting.instance);
				}
			}
		}
		public Dictionary<string, float> volumeCustomMap {
			get { return this._volumeCustomMap; }
			set {
				// Unlike the other setters, this one calls no SetDirty, since the map is not a
				// serialized field.
				if(this._volumeCustomMap != value) {
					this._volumeCustomMap = value;
				}
			}
		}

		public static VolumeSetting instance {
			get {
				if(null == _instance) {
					_instance = Resources.Load("Settings/" + CreateFileName<VolumeSetting>(false)) as VolumeSetting;
					if(null == _instance) {
						_instance = ScriptableObject.CreateInstance<VolumeSetting>();
					}
					// Pairs names and values by position. For example, names ["A","B"] with values
					// [0.5, 0.8] give A→0.5 and B→0.8. A repeated name keeps its last value, and a
					// value list shorter than the name list throws.
					int index = 0;
					foreach(string customName in _instance.volumeCustomNameList) {
						_instance.volumeCustomMap[customName] = _instance.volumeCustomValueList[index];
						++index;
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Removes the same index from both lists so they stay paired; an index outside either list
		/// throws.
		/// </summary>
		public void RemoveVolumeCustom(int index) {
			this.volumeCustomNameList.RemoveAt(index);
			this.volumeCustomValueList.RemoveAt(index);
		}
	}
}
