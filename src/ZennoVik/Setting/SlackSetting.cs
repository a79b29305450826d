/*
 * Holds two Slack webhook URLs, one for build messages and one for deploy-gate messages, in a
 * ScriptableObject shared through a lazily loaded static instance. Each setter writes only when
 * the new value differs, then marks the shared instance dirty through SetDirty.
 */
using UnityEngine;

namespace ZennoVik.Setting {
	public class SlackSetting : SettingAbstract {
		public const string DEFAULT_URL_DEPLOY_GATE	= "https://hooks.slack.com/services/YOUR_WORKSPACE_ID/YOUR_CHANNEL_ID/YOUR_DEPLOY_GATE_TOKEN"; //!< deploy_gate.
		public const string DEFAULT_URL_BUILD		= "https://hooks.slack.com/services/YOUR_WORKSPACE_ID/YOUR_CHANNEL_ID/YOUR_BUILD_TOKEN"; //!< build.
		private static SlackSetting _instance;
		[SerializeField] private string _channelURLBuild		= string.Empty;
		[SerializeField] private string _channelURLDeployGate	= string.Empty;

		public string channelURLBuild {
			get { return this._channelURLBuild; }
			set {
				if(this._channelURLBuild != value) {
					this._channelURLBuild = value;
					SetDirty(SlackSetting.instance);
				}
			}
		}
		public string channelURLDeployGate {
			get { return this._channelURLDeployGate; }
			set {
				if(this._channelURLDeployGate != value) {
					this._channelURLDeployGate = value;
					SetDirty(SlackSetting.instance);
				}
			}
		}

		public static SlackSetting instance {
			get {
				if(null == _instance) {
					// Loads once from the Resources path "Settings/" plus the name CreateFileName
					// returns. If no asset is found, an in-memory instance with empty URLs is
					// created, and later calls reuse whichever object was stored.
					_instance = Resources.Load("Settings/" + CreateFileName<SlackSetting>(false)) as SlackSetting;
					if(null == _instance) {
						_instance = ScriptableObject.CreateInstance<SlackSetting>();
					}
				}
				return _instance;
			}
		}
	}
}
