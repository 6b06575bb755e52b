/*
 * Callback type of IBundleReceiver's finish properties, receiving the bundle, path and stage.
 */
namespace VELTENOR.Tiltfive {
  public delegate void BundleReceiverLoadFinishedDelegate(UnityEngine.AssetBundle bundle, string path, AssetBundleTypes assetType);
}
