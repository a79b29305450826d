/*
 * Samples the managed heap size each physics step and keeps the highest sample for a one-line
 * report; the component sits under the Permanent object and survives scene loads.
 */
using UnityEngine;
using System;

namespace ZennoVik
{
	public class MemoryStats : MonoBehaviour
	{
		private static MemoryStats _instance;

		public int currentAlloc;
		public int peakAlloc = 0;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static MemoryStats instance {
			get {
				if (null == _instance) {
					Install ();
					_instance = GameObject.Find ("Permanent/MemoryStats").GetComponent<MemoryStats> ();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Permanentにアタッチする
		/// </summary>
		public static void Install ()
		{
			if (null == GameObject.Find ("Permanent/MemoryStats")) {
				GameObject go = new GameObject ("MemoryStats");
				go.AddComponent<MemoryStats> ();
				go.transform.parent = Permanent.instance.transform;
			}
		}

		public void Awake ()
		{
			name = "MemoryStats";
			DontDestroyOnLoad (gameObject);
		}

		public string CreateMemoryStatistics ()
		{
			// Current and peak are bytes divided into KiB; systemMemorySize is in megabytes, so
			// multiplying by 1024 also gives KiB.
			return String.Format ("Memory: {0,12:N0}KiB / {1,12:N0}KiB (Peak: {2,12:N0}KiB)",
				currentAlloc / 1024f,
				SystemInfo.systemMemorySize * 1024,
				peakAlloc / 1024f);
		}

		public void FixedUpdate ()
		{
			currentAlloc = (int)System.GC.GetTotalMemory (true);
			peakAlloc = (currentAlloc > peakAlloc) ? currentAlloc : peakAlloc;
		}
	}
}
