/*
 * Callback signatures for asset bundle handling: one receives the list of bundle paths, and the
 * others report a loaded bundle, a timeout or a failure. Timeout and failure pass an error message
 * in place of the bundle.
 */
using UnityEngine;

namespace ZennoVik
{
    public delegate void OnCompleteGetAssetBundleListDelegate(string[] assetBundlePathList);

    public delegate void OnCompleteLoadAssetBundleDelegate(
        ResourceInformation resourceInformation,
        GameObject go,
        AssetBundle assetBundle
    );

    public delegate void OnTimeoutLoadAssetBundleDelegate(
        ResourceInformation resourceInformation,
        GameObject go,
        string errorMessage
    );

    public delegate void OnFailureLoadAssetBundleDelegate(
        ResourceInformation resourceInformation,
        GameObject go,
        string errorMessage
    );
}
