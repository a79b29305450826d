using UnityEngine;
using System;

namespace ZennoVik
{
	/// <summary>
	/// 常駐オブジェクト
	/// </summary>
	/// <remarks>
	/// オブジェクトのインスタンスを保持して、シーンをまたがって利用できるようにする。
	/// Singleton で実装すると VMWare などで不正なメモリアクセスが起る場合があったので、
	/// Permanent gameobject にぶら下げる方式とした。
	/// </remarks>
	public class Permanent : MonoBehaviour
	{
		/// <summary>
		/// インスタンス
		/// </summary>
		private static Permanent _instance;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static Permanent instance {
			get {
				if (null == _instance) {
					Install ();
					// Install runs first so that Find always has an object to return.
					_instance = GameObject.Find ("Permanent").GetComponent<Permanent> ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Permanentにアタッチする
		/// </summary>
		public static void Install ()
		{
			// Looked up by name, so any object already called "Permanent" is reused, and it must
			// then carry a Permanent component.
			if (null == GameObject.Find ("Permanent")) {
				GameObject go = new GameObject ("Permanent");
				go.AddComponent<Permanent> ();
			}
		}

		public void Awake ()
		{
			// The name is forced because Find looks this object up by name.
			name = "Permanent";
			// DontDestroyOnLoad applies to root objects only; this one has no parent.
			DontDestroyOnLoad (gameObject);
		}

		public void OnDestroy ()
		{
			// Children are destroyed explicitly when the host goes.
			for (int i = 0; i < transform.childCount; i++) {
				UnityEngine.Object.Destroy (transform.GetChild (i).gameObject);
			}
		}
	}
}
