/*
 * Loads textures and audio clips from a path with WWW and caches them by fileName in public
 * dictionaries. Each load runs as a coroutine and skips names already cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZennoVik {
public class StreamAssetLoader {
	public Dictionary<string, Texture2D> texture2Ds = new Dictionary<string, Texture2D>();
	public Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

	public IEnumerator LoadTexture2D(string fileName, string path) {
		if (texture2Ds.ContainsKey(fileName)) {
			yield break;
		}

		WWW www = new WWW(path);
		yield return www;
		// On error nothing is cached, so a later call with the same name tries again.
		if (www.error != null) {
			Debug.LogError(www.error);
			www.Dispose();
			yield break;
		}

		texture2Ds[fileName] = www.texture;
		www.Dispose();
		www = null;
	}

	public IEnumerator LoadAudioClip(string fileName, string path) {
		if (audioClips.ContainsKey(fileName)) {
			yield break;
		}

		WWW www = new WWW(path);
		yield return www;
		if (www.error != null) {
			Debug.LogError(www.error);
			www.Dispose();
			yield break;
		}

		audioClips[fileName] = www.GetAudioClip();
		www.Dispose();
		www = null;
	}
}
}
