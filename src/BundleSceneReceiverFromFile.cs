/*
 * Opens scene bundles: for the Scene type it loads the file named after the lowercased type inside
 * the info's folder under StreamingAssets and reports it through OnLoadBundleFinished. It never
 * loads assets, so this class never invokes OnLoadAssetsFinished and ignores LoadBundlesAssets.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public sealed class BundleSceneReceiverFromFile : IBundleReceiver
{
    public BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }
    public BundleReceiverLoadFinishedDelegate OnLoadAssetsFinished { get; set; }
    public AssetBundleTypes SupportedTypes { get; private set; }

    public BundleSceneReceiverFromFile()
    {
        SupportedTypes = AssetBundleTypes.Scene;
        OnLoadBundleFinished = delegate { };
        OnLoadAssetsFinished = delegate { };
    }

    public bool CanLoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        return ((assetType & SupportedTypes) != 0 && (info.LoadBundles & assetType) != 0);
    }

    public IEnumerator LoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        if (CanLoadBundle(info, assetType))
        {
            // Example: info.Path "Levels" gives StreamingAssets/Levels/scene, since the enum name
            // Scene is lowercased.
            string assetBundlePath = Path.Combine(Application.streamingAssetsPath, info.Path, AssetTypeToName(assetType));
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(assetBundlePath);
            yield return bundleLoadRequest;
            OnLoadBundleFinished(bundleLoadRequest.assetBundle, assetBundlePath, assetType);
        }
    }

    string AssetTypeToName(AssetBundleTypes assetType)
    {
        return Enum.GetName(typeof(AssetBundleTypes), assetType).ToLower();
    }
}
