/*
 * Loads one bundle per type from a folder under StreamingAssets, handling Textures, Materials,
 * Models and Prefabs. It builds the file path from the info's folder and the lowercased type name,
 * opens the bundle asynchronously and reports it through OnLoadBundleFinished. When the info also
 * flags that type in LoadBundlesAssets, it loads every asset in the bundle and then reports
 * through OnLoadAssetsFinished. Both callbacks start as empty delegates, so they can be invoked
 * with no subscribers.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public sealed class BundleFolderReceiverFromFile : IBundleReceiver
{
    public BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }
    public BundleReceiverLoadFinishedDelegate OnLoadAssetsFinished { get; set; }
    public AssetBundleTypes SupportedTypes { get; private set; }

    public BundleFolderReceiverFromFile()
    {
        SupportedTypes = AssetBundleTypes.Textures | AssetBundleTypes.Materials | AssetBundleTypes.Models | AssetBundleTypes.Prefabs;
        OnLoadBundleFinished = delegate { };
        OnLoadAssetsFinished = delegate { };
    }

    public bool CanLoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        // True only when the type is one this receiver handles and the info asks for it; with
        // several bits set, any shared bit is enough.
        return ((assetType & SupportedTypes) != 0 && (info.LoadBundles & assetType) != 0);
    }

    public IEnumerator LoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        if (CanLoadBundle(info, assetType))
        {
            // Example: info.Path "Levels/One" and assetType Textures give
            // StreamingAssets/Levels/One/textures.
            string assetBundlePath = Path.Combine(Application.streamingAssetsPath, info.Path, AssetTypeToName(assetType));
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(assetBundlePath);
            yield return bundleLoadRequest;
            // Called even when opening fails, in which case the bundle argument is null.
            OnLoadBundleFinished(bundleLoadRequest.assetBundle, assetBundlePath, assetType);

            if (bundleLoadRequest.assetBundle != null && (info.LoadBundlesAssets & assetType) != 0)
            {
                AssetBundleRequest allAssetsLoadRequest = bundleLoadRequest.assetBundle.LoadAllAssetsAsync();
                yield return allAssetsLoadRequest;
                OnLoadAssetsFinished(bundleLoadRequest.assetBundle, assetBundlePath, assetType);
            }
        }
    }

    private string AssetTypeToName(AssetBundleTypes assetType)
    {
        // assetType must be exactly one named member: for a combination of flags Enum.GetName
        // returns null, and ToLower would then throw.
        return Enum.GetName(typeof(AssetBundleTypes), assetType).ToLower();
    }
}
