/*
 * Single-bit flags for asset bundle stages that combine into sets, such as
 * IBundleReceiver.SupportedTypes; no member names zero.
 */
using System;

namespace VELTENOR.Tiltfive {
  [Flags]
  public enum AssetBundleTypes {
    BundleBeforeTextures = 1 << 0,
    Textures = 1 << 1,
    BundleBeforeMaterials = 1 << 2,
    Materials = 1 << 3,
    BundleBeforeModels = 1 << 4,
    Models = 1 << 5,
    BundleBeforePrefabs = 1 << 6,
    Prefabs = 1 << 7,
    BundleBeforeScene = 1 << 8,
    Scene = 1 << 9,
  }
}
