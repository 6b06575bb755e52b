/*
 * Loads font data from asset bundles under StreamingAssets/fonts according to the language:
 * Chinese uses the "chinese" group and every other language uses the "common" group. Load swaps
 * the base and settings bundles only when the group changes. The shared shaders bundle is loaded
 * once and kept until Unload. Get looks fonts up in the FontSettings asset read from the settings
 * bundle, so Load must run before Get.
 */
using System;
using System.IO;
using UnityEngine;

public class BundleFontInfoReceiver : IFontInfoReceiver
{
    private enum FontAssetType
    {
        None,
        Common,
        Chinese
    }

    private string SettingsBundleAssetName => "Settings";
    private string GetSettingsBundleName(FontAssetType fontAssetType)
    {
        // For example, Common gives "fonts/common/settings.low", which LoadSettings joins to the
        // StreamingAssets path.
        return Path.Combine("fonts", Enum.GetName(typeof(FontAssetType), fontAssetType).ToLower(), "settings" + SettingsBundleVariant);
    }
    private string SettingsBundleVariant => ".low";

    private AssetBundle baseAssetBundle;
    private AssetBundle settingsAssetBundle;
    private AssetBundle shadersAssetBundle;
    private FontSettings fontSettings;
    /// <summary>
    /// Starts as None, which ConvertLanguageToFontAsset never returns, so the first Load always
    /// loads bundles.
    /// </summary>
    private FontAssetType fontAssetType = FontAssetType.None;

    public FontInfo Get(string fontName)
    {
        return fontSettings.GetFontInfo(fontName);
    }

    public bool Load(SystemLanguage language)
    {
        FontAssetType newFontAssetType = ConvertLanguageToFontAsset(language);
        if (newFontAssetType != fontAssetType)
        {
            fontAssetType = newFontAssetType;

            // The Load helpers skip work when their bundle field is already set, so the old
            // group's bundles must be unloaded and nulled first or the new group would never load.
            UnloadSettings();
            UnloadBase();

            LoadShaders();
            LoadBase(newFontAssetType);
            LoadSettings(newFontAssetType);

            return true;
        }

        return false;
    }
    public void Unload()
    {
        UnloadSettings();
        UnloadBase();
        UnloadShaders();
    }

    private FontAssetType ConvertLanguageToFontAsset(SystemLanguage language)
    {
        return language switch
        {
            SystemLanguage.Chinese => FontAssetType.Chinese,
            _ => FontAssetType.Common
        };
    }

    private void LoadBase(FontAssetType fontAssetType)
    {
        if (baseAssetBundle == null)
        {
            string baseBundlePath = Path.Combine(Application.streamingAssetsPath, "fonts", Enum.GetName(typeof(FontAssetType), fontAssetType).ToLower(), "base");
            baseAssetBundle = AssetBundle.LoadFromFile(baseBundlePath);
        }
    }
    private void UnloadBase()
    {
        if (baseAssetBundle != null)
        {
            // Unload(true) also destroys objects already loaded from the bundle, not just the
            // bundle itself.
            baseAssetBundle.Unload(true);
            baseAssetBundle = null;
        }
    }
    private void LoadSettings(FontAssetType fontAssetType)
    {
        if (settingsAssetBundle == null)
        {
            string settingsBundlePath = Path.Combine(Application.streamingAssetsPath, GetSettingsBundleName(fontAssetType));
            settingsAssetBundle = AssetBundle.LoadFromFile(settingsBundlePath);
            fontSettings = settingsAssetBundle.LoadAsset<FontSettings>(SettingsBundleAssetName);
        }
    }
    private void UnloadSettings()
    {
        if (settingsAssetBundle != null)
        {
            settingsAssetBundle.Unload(true);
            settingsAssetBundle = null;
        }
    }
    private void LoadShaders()
    {
        if (shadersAssetBundle == null)
        {
            string shadersBundlePath = Path.Combine(Application.streamingAssetsPath, "fonts", "shaders");
            shadersAssetBundle = AssetBundle.LoadFromFile(shadersBundlePath);
            // Loads every asset in the bundle eagerly; the returned array is not kept.
            shadersAssetBundle.LoadAllAssets();
        }
    }
    private void UnloadShaders()
    {
        if (shadersAssetBundle != null)
        {
            shadersAssetBundle.Unload(true);
            shadersAssetBundle = null;
        }
    }
}
