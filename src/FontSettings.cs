/*
 * Asset holding a list of font entries, each a FontInfo tagged with a FontType name stored as a
 * string.
 */
using System;
using UnityEngine;
using CustomAttributes;
using TMPro;

[CreateAssetMenu(fileName = "FontSettings", menuName = "Settings/FontSettings")]
public class FontSettings : ScriptableObject
{
    [Serializable]
    public class FontInfoExtended : FontInfo
    {
        public string FontType => fontType;

        [SerializeField]
        [EnumAsString(typeof(FontType)) ]
        private string fontType = "";

        public FontInfoExtended(TMP_FontAsset font, Material material, string fontType)
            : base(font, material)
        {
            this.fontType = fontType;
        }
    }

    [SerializeField]
    [Expand(false, false, new string[] { "fontType", "font", "material" })]
    private FontInfoExtended[] fonts;

    /// <summary>
    /// Returns the stored array itself, so changes to it change the asset's data.
    /// </summary>
    public FontInfoExtended[] GetFontInfo()
    {
        return fonts;
    }

    public FontInfoExtended GetFontInfo(string fontType)
    {
        // Returns the first entry whose name matches exactly, or null when none does.
        return Array.Find(fonts, (FontInfoExtended value) => value.FontType == fontType);
    }
}
