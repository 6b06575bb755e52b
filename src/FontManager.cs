/*
 * Singleton that serves font info by FontType name and reloads fonts when the locale changes. Init
 * creates the bundle receiver, ensures LocalizationManager exists and loads fonts for its current
 * locale. After that, each ILocalizationChanged call reloads, and all IFontChanged handlers are
 * told to refresh only when the receiver reports a new font group.
 */
using System;
using UnityEngine;

[AddComponentMenu("")]
public sealed class FontManager : AutoSingletonBehaviour<FontManager>, ILocalizationChanged
{
    private string[] fontNames;
    private IFontInfoReceiver fontInfoReceiver;

    public FontInfo GetFontInfo(FontType fontType)
    {
        // Indexes the cached enum names by the enum's integer, so FontType values must run from 0
        // to count-1.
        return GetFontInfo(fontNames[(int)fontType]);
    }

    private void InitFontInfoReceiver()
    {
        fontInfoReceiver = new BundleFontInfoReceiver();
        fontNames = Enum.GetNames(typeof(FontType));
    }

    private void OnChanged()
    {
        if (fontInfoReceiver.Load(LocalizationManager.Instance.Locale))
        {
            ExecuteEventsExtention.ExecuteAll<IFontChanged>(null, (x, y) => x.OnChanged());
        }
    }

    public FontInfo GetFontInfo(string fontName)
    {
        return fontInfoReceiver.Get(fontName);
    }

    void ILocalizationChanged.OnChanged()
    {
        OnChanged();
    }

    protected override void Init()
    {
        InitFontInfoReceiver();
        LocalizationManager.InstantiateSingleton();
        ((ILocalizationChanged)this).OnChanged();
    }

    private FontManager() { }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
}
