/*
 * Repeats one sound effect. Setup stores the clip name and interval, and StartLoopSE runs PlaySE.
 * StopLoopSE stops every coroutine on this object and then the shared SE channel.
 */
using UnityEngine;
using System.Collections;
using ZennoVik.Component;

namespace Controller.Pavilion08 {
	
	// ループ機能付き効果音クラス
	public class Pav08LoopSE : Base, IBase {
		private string _audioClipName;
		private float _duration;
		
		public bool IsPlaying { get; set; }
		
		public void Setup(string audioClipName, float duration) {
			_audioClipName = audioClipName;
			_duration = duration;
		}
	
		public void StartLoopSE() {	
			StartCoroutine("PlaySE");
			IsPlaying = true;
		}
		
		public IEnumerator PlaySE() {
			// With an interval of 2, the clip plays at 0, 2 and 4 s and onward until stopped.
			while (true) {
				Pav08Sound.PlayOneShotSE(_audioClipName);
				yield return new WaitForSeconds(_duration);
			}			
		}
		
		public void StopLoopSE() {
			StopAllCoroutines();				
			Pav08Sound.StopSE();	
			IsPlaying = false;
		}
		
		
	}
}
