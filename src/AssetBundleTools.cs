/*
 * Runs bundle loading as coroutines, walking the AssetBundleTypes values in the ascending value
 * order that Enum.GetValues returns. For each type it uses the first receiver whose SupportedTypes
 * overlaps it and yields that receiver's load coroutine, so Unity finishes it before the loop
 * continues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleTools
{
    #region Public methods

    public static IEnumerator LoadBundle(AssetBundleInfo info, IBundleReceiver[] bundleReceivers)
    {
        Array values = Enum.GetValues(typeof(AssetBundleTypes));
        foreach (AssetBundleTypes assetType in values)
        {
            // Only the first receiver with an overlapping bit is used, and later receivers for the
            // same type are never consulted; an enum value of zero matches no receiver.
            IBundleReceiver receiver =  Array.Find(bundleReceivers, value => (value.SupportedTypes & assetType) != 0);
            if (receiver != null && receiver.CanLoadBundle(info, assetType))
            {
                yield return receiver.LoadBundle(info, assetType);
            }
        }
    }

    public static IEnumerator LoadBundles(AssetBundleInfo[] bundles, IBundleReceiver[] bundleReceivers)
    {
        Array values = Enum.GetValues(typeof(AssetBundleTypes));
        foreach (AssetBundleTypes assetType in values)
        {
            // Type is the outer loop, so every bundle's load for one type completes before any
            // bundle is loaded for the next type.
            IBundleReceiver receiver = Array.Find(bundleReceivers, value => (value.SupportedTypes & assetType) != 0);
            if (receiver != null)
            {
                foreach (AssetBundleInfo info in bundles)
                {
                    if (receiver.CanLoadBundle(info, assetType))
                    {
                        yield return receiver.LoadBundle(info, assetType);
                    }
                }
            }
        }
    }
    #endregion
}
