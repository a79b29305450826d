/*
 * Wraps the ResourceLoader singleton in static calls for BGM, voice and SE, prepending the
 * Pavilion08 folder to each clip name. It remembers the current BGM name so that a repeated
 * PlayBGM does not restart the track; InitSound and StopBGM clear that name. When USE_SOUND is
 * false, the playback, stop and query methods do nothing or return 0 or false.
 */
using UnityEngine;
using ZennoVik;

namespace Controller.Pavilion08 {
	public class Pav08Sound {
	
		private Pav08Sound() {
			
		}
		
		/// <summary>
		/// InitSound is the only method that does not check this flag.
		/// </summary>
		private static bool USE_SOUND = true;		// テスト用にSEを消したりする
		
		private static string _bgmAudioClipName;
		private static string _path;				// ファイルパス
		
		static Pav08Sound() {
			_path = "Pavilion08/";
		}
		
		public static void InitSound() {
			_bgmAudioClipName = string.Empty;
		}
	
		// BGMの制御
		public static void PlayBGM(string audioClipName, float volume) {
			
			if (USE_SOUND) {
				
				// 現在のBGMがセットされようとしているSEと同じならなにもしない
				if (_bgmAudioClipName !=  audioClipName) {
					// Example: calling PlayBGM("a", 0.4f) twice loads the clip once but sets the
					// volume both times. Before InitSound the stored name is null, which differs
					// from any non-null name, so the first call plays.
					ResourceLoader.instance.PlayBGM(_path + audioClipName);
					_bgmAudioClipName = audioClipName;
					
				}
				
				ResourceLoader.instance.audioSourceBGM.volume = volume;
				
			}

		}
		
		// ボイスの再生（効果音をまたがないように注意！）
		public static void PlayVoice(string audioClipName) {
			if (USE_SOUND) {
				// Both default delays are 0.0001 s, while the OneShot forms pass 0.0. Every form
				// ends in a single ResourceLoader call.
				PlayVoice (audioClipName, 0.0001f);
			}
			
		}
		
		public static void PlayVoice(string audioClipName, float delay) {
			
				
			if (USE_SOUND) {
				ResourceLoader.instance.PlayVoice(_path + audioClipName, delay);
				
			}
		}
		
		// ボイスの再生
		public static void PlayOneShotVoice(string audioClipName) {
			if (USE_SOUND) {
				PlayVoice(audioClipName, 0.0f);
			}
		}
		
		public static float GetVoiceClipLength() {
			if (USE_SOUND) {
				// Reads whichever clip the voice source holds now and returns its length in
				// seconds, or 0 when none is set.
				AudioClip audioClip = ResourceLoader.instance.audioSourceVoice.clip;
		
				if (audioClip == null) {
					return 0.0f;
				} else {
					return audioClip.length;
				}

			} else {
				return 0.0f;
			}
		}
		
		// 効果音の再生
		public static void PlaySE(string audioClipName) {
			if (USE_SOUND) {
				PlaySE(audioClipName, 0.0001f);
			}
			
		}
		
		// 効果音の再生
		public static void PlaySE(string audioClipName, float delay) {
		
				
			if (USE_SOUND) {
				ResourceLoader.instance.PlaySE(_path + audioClipName, delay);
				
			}
		}
		
		// 効果音の再生
		public static void PlayOneShotSE(string audioClipName) {
			if (USE_SOUND) {
				PlaySE(audioClipName, 0.0f);
			}
		}
		
		
		
		// 再生しているループ再生を止める
		public static void StopBGM() {
			if (USE_SOUND) {
				ResourceLoader.instance.StopBGM();
				_bgmAudioClipName = string.Empty;
			}
		}
		
		/// <summary>
		/// SEを停止します
		/// </summary>
		public static void StopSE() {
			if (USE_SOUND) {
				ResourceLoader.instance.StopSE();
			}
		}
		
		/// <summary>
		/// ボイスを停止します
		/// </summary>
		public static void StopVoice() {
			if (USE_SOUND) {
				ResourceLoader.instance.StopVoice();
			}
		}	

		
		// ボイスを再生中かどうか判定する
		public static bool IsPlayingVoice() {
			if (USE_SOUND) {
				return ResourceLoader.instance.isPlayingVoice();
			}
			
			return false;
		}
		
		// SEを再生中かどうか判定する
		public static bool IsPlayingSE() {
			if (USE_SOUND) {
				return ResourceLoader.instance.isPlayingSE();
			}
			
			return false;			
		}
	}
}
