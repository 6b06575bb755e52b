/*
 * Applies the font and material for its FontType from FontManager to the sibling TextMeshProUGUI.
 * It does this on Start and again whenever FontManager broadcasts IFontChanged.
 */
using UnityEngine;
using TMPro;

[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
public class FontComponent : MonoBehaviour, IFontChanged
{
    [SerializeField] private FontType type;

    private void Start()
    {
        UpdateFont();
    }

    private void UpdateFont()
    {
        FontInfo fontInfo = FontManager.Instance.GetFontInfo(type);

        TextMeshProUGUI textMesh = GetComponent<TextMeshProUGUI>();
        // A missing font or material leaves the current one untouched, and each is assigned only
        // when it differs.
        if (fontInfo.Font)
        {
            if (!textMesh.font || textMesh.font != fontInfo.Font)
                textMesh.font = fontInfo.Font;
        }
        if (fontInfo.Material)
        {
            if (!textMesh.fontSharedMaterial || textMesh.fontSharedMaterial != fontInfo.Material)
                textMesh.fontSharedMaterial = fontInfo.Material;
        }
    }

    void IFontChanged.OnChanged()
    {
        UpdateFont();
    }
}
