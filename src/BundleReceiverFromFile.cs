/*
 * Loads single-file bundles for the BundleBefore types and BundleBeforeScene, taking info.Path as
 * the bundle file itself under StreamingAssets. After each load it reports through
 * OnLoadBundleFinished, and it loads all assets and reports through OnLoadAssetsFinished when
 * LoadBundlesAssets flags the type.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public sealed class BundleReceiverFromFile : IBundleReceiver
{
    public BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }
    public BundleReceiverLoadFinishedDelegate OnLoadAssetsFinished { get; set; }
    public AssetBundleTypes SupportedTypes { get; private set; }

    public BundleReceiverFromFile()
    {
        SupportedTypes = AssetBundleTypes.BundleBeforeTextures | AssetBundleTypes.BundleBeforeMaterials | AssetBundleTypes.BundleBeforeModels | AssetBundleTypes.BundleBeforePrefabs | AssetBundleTypes.BundleBeforeScene;
        OnLoadBundleFinished = delegate { };
        OnLoadAssetsFinished = delegate { };
    }

    public bool CanLoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        // Same test as the other receivers: the type must be supported here and requested by the
        // info.
        return ((assetType & SupportedTypes) != 0 && (info.LoadBundles & assetType) != 0);
    }

    public IEnumerator LoadBundle(AssetBundleInfo info, AssetBundleTypes assetType)
    {
        if (CanLoadBundle(info, assetType))
        {
            // No type name is appended, so every BundleBefore type flagged on one info loads the
            // same file path.
            string assetBundlePath = Path.Combine(Application.streamingAssetsPath, info.Path);
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(assetBundlePath);
            yield return bundleLoadRequest;
            // Reported even on failure, in which case the bundle argument is null.
            OnLoadBundleFinished(bundleLoadRequest.assetBundle, assetBundlePath, assetType);

            // Assets are loaded only if the bundle opened and this exact type is also flagged for
            // asset loading.
            if (bundleLoadRequest.assetBundle != null && (info.LoadBundlesAssets & assetType) != 0)
            {
                AssetBundleRequest allAssetsLoadRequest = bundleLoadRequest.assetBundle.LoadAllAssetsAsync();
                yield return allAssetsLoadRequest;
                OnLoadAssetsFinished(bundleLoadRequest.assetBundle, assetBundlePath, assetType);
            }
        }
    }
}
