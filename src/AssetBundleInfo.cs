/*
 * Describes one asset bundle source for the loaders: a relative path, the bundle types to load
 * from it, and the types whose assets should also be loaded after their bundle opens.
 */
using System;
using System.IO;
using CustomAttributes;
using UnityEngine;

[Serializable]
public class AssetBundleInfo
{
    [Tooltip("Relative path to bundle(Custom) or to folder(other AssetBundleTypes)")]
    [SerializeField]
    private string path;
    /// <summary>
    /// Replaces the platform's alternate separator with its primary one, so a path typed with
    /// either separator combines consistently in the receivers' Path.Combine calls.
    /// </summary>
    public string Path { get { return path.Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar); } }

    [SerializeField]
    [EnumFlag]
    private AssetBundleTypes loadBundles;
    public AssetBundleTypes LoadBundles { get { return loadBundles; } }

    [SerializeField]
    [EnumFlag]
    private AssetBundleTypes loadBundlesAssets;
    public AssetBundleTypes LoadBundlesAssets { get { return loadBundlesAssets; } }
}
