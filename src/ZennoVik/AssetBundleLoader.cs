using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZennoVik
{
    /// <summary>
    /// Downloads asset bundles through WWW from ResourceInformation.absolutePath and keeps each
    /// loaded bundle by key and version, so a later request for that version is answered from
    /// memory. At most MAX_PARALLEL_DOWNLOAD downloads run at once. It hangs under the Permanent
    /// object; the coroutines themselves run on the caller's object.
    /// </summary>
    public class AssetBundleLoader : MonoBehaviour
    {
        private const int MAX_PARALLEL_DOWNLOAD = 4;
        private const float TIMEOUT = 30f;

        private static AssetBundleLoader _instance;
        private static Dictionary<string, int> cachedVersionMap = new Dictionary<string, int>();
        private static Dictionary<string, AssetBundle> cachedAssetBundleMap = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Downloads running now. A coroutine that dies with its object never counts itself down,
        /// so the owners of those coroutines set this back to 0.
        /// </summary>
        public static int queueCount = 0;

        public static AssetBundleLoader instance
        {
            get
            {
                if (null == _instance)
                {
                    GameObject go = GameObject.Find("Permanent/AssetBundleLoader");
                    if (null == go)
                    {
                        go = new GameObject("AssetBundleLoader");
                        go.transform.parent = Permanent.instance.transform;
                    }
                    _instance = go.AddComponentOnce<AssetBundleLoader>();
                }
                return _instance;
            }
        }

        public bool canParallelDownload
        {
            get
            {
                return queueCount < MAX_PARALLEL_DOWNLOAD;
            }
        }

        /// <summary>
        /// True when this version of the bundle has been loaded before; another version is not a
        /// hit.
        /// </summary>
        public static bool IsCached(ResourceInformation ri)
        {
            return cachedVersionMap.ContainsKey(ri.key) && cachedVersionMap[ri.key] == ri.version;
        }

        /// <summary>
        /// Forgets the downloads of an earlier run, whose coroutines died with their object; the
        /// cache stays.
        /// </summary>
        public void Reset()
        {
            queueCount = 0;
        }

        public IEnumerator LoadFromAssetBundle(ResourceInformation ri, GameObject go, OnCompleteLoadAssetBundleDelegate onComplete)
        {
            return LoadFromAssetBundle(ri, go, onComplete, null, null);
        }

        /// <summary>
        /// Calls exactly one of the three delegates. Without a failure or timeout delegate the
        /// problem is only logged.
        /// </summary>
        public IEnumerator LoadFromAssetBundle(ResourceInformation ri, GameObject go, OnCompleteLoadAssetBundleDelegate onComplete, OnFailureLoadAssetBundleDelegate onFailure, OnTimeoutLoadAssetBundleDelegate onTimeout)
        {
            if (IsCached(ri))
            {
                onComplete(ri, go, cachedAssetBundleMap[ri.key]);
                yield break;
            }

            // A local path (the editor's bundle folder) is read as a file URL.
            string url = ri.absolutePath;
            if (!url.Contains("://"))
            {
                url = "file://" + url;
            }

            ++queueCount;
            WWW request = new WWW(url);
            DateTime dtStart = DateTime.Now;

            while (!request.isDone)
            {
                if (TIMEOUT < (float)(DateTime.Now - dtStart).TotalSeconds)
                {
                    request.Dispose();
                    queueCount = Mathf.Max(0, queueCount - 1);
                    string timeoutMessage = "Loading the asset bundle timed out: {0}".Sprintf(url);
                    if (null != onTimeout)
                    {
                        onTimeout(ri, go, timeoutMessage);
                    }
                    else
                    {
                        Debug.LogError(timeoutMessage);
                    }
                    yield break;
                }
                yield return 0;
            }
            queueCount = Mathf.Max(0, queueCount - 1);

            AssetBundle assetBundle = string.IsNullOrEmpty(request.error) ? request.assetBundle : null;
            if (null == assetBundle)
            {
                string errorMessage = "Could not load the asset bundle: {0} ({1})".Sprintf(url, request.error);
                request.Dispose();
                if (null != onFailure)
                {
                    onFailure(ri, go, errorMessage);
                }
                else
                {
                    Debug.LogError(errorMessage);
                }
                yield break;
            }
            request.Dispose();

            cachedVersionMap[ri.key] = ri.version;
            cachedAssetBundleMap[ri.key] = assetBundle;
            onComplete(ri, go, assetBundle);
        }
    }
}
