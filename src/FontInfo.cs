/*
 * Serializable, read-only pairing of a TextMeshPro font asset with the material used to render it.
 */
using System;
using UnityEngine;
using TMPro;

[Serializable]
public class FontInfo
{
    [SerializeField] private TMP_FontAsset font;
    [SerializeField] private Material material;

    public TMP_FontAsset Font => font;
    public Material Material => material;

    public FontInfo(TMP_FontAsset font, Material material)
    {
        this.font = font;
        this.material = material;
    }
}
