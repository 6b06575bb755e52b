/*
 * Settings asset, created from the Settings menu, holding the list of bundle descriptions; the
 * inspector shows each entry's path and both flag fields expanded.
 */
using CustomAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "AssetBundleSettings", menuName = "Settings/AssetBundleSettings")]
public class AssetBundleSettings : ScriptableObject
{
    [SerializeField]
    [Expand(false, false, "path", "loadBundles", "loadBundlesAssets")]
    AssetBundleInfo[] infos;
    public AssetBundleInfo[] Infos { get { return infos; } }
}
