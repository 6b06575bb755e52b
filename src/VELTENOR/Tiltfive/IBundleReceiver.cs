/*
 * Loads asset bundles for stages in SupportedTypes: CanLoadBundle tells whether a bundle and stage
 * are handled, LoadBundle runs as an enumerator, and finish callbacks report results.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELTENOR.Tiltfive {
  public interface IBundleReceiver {
    BundleReceiverLoadFinishedDelegate OnLoadBundleFinished { get; set; }
    BundleReceiverLoadFinishedDelegate OnLoadAssetsFinished { get; set; }
    AssetBundleTypes SupportedTypes { get; }
    bool CanLoadBundle(AssetBundleInfo info, AssetBundleTypes assetType);
    IEnumerator LoadBundle(AssetBundleInfo info, AssetBundleTypes assetType);
  }
}
