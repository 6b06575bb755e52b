/*
 * Singleton holding the text table for the current locale, with lookups by id or by
 * LocalizationKey. Init picks the receivers, reads LocalesSettings and loads the table for the
 * detected language. UpdateLocalization maps a system language to a configured locale entry,
 * falling back to the English entry. It replaces the table and broadcasts ILocalizationChanged,
 * which FontManager uses to swap fonts, only when that entry's override locale differs from the
 * current one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("")]
public sealed class LocalizationManager : AutoSingletonBehaviour<LocalizationManager>
{
    /// <summary>
    /// Cached so Get(LocalizationKey) can index by the key's integer, so LocalizationKey values
    /// must run from 0 to count-1.
    /// </summary>
    private string[] localizationKeyNames = Enum.GetNames(typeof(LocalizationKey));
    private ILanguageReceiver languageReceiver = null;
    private ILocalesSettingsReceiver localesSettingsReceiver = null;
    private ILocalizationReceiver localizationReceiver = null;
    private LocalesSettings localesSettings;
    private Dictionary<string, string> currentLocalization = new Dictionary<string, string>();

    public SystemLanguage SystemLocale { get; private set; } = SystemLanguage.Unknown;
    public SystemLanguage Locale { get; private set; } = SystemLanguage.Unknown;

    public string Get(LocalizationKey key)
    {
        return Get(localizationKeyNames[(int)key]);
    }

    public string Get(string id)
    {
        if (currentLocalization.TryGetValue(id, out string text))
        {
            return text;
        }

        // A missing id is logged and returned as the text itself, so the caller receives the raw
        // id instead of an error.
        Debug.LogError("Localization not found for text id: " + id);
        return id;
    }

    public List<string> GetIdsWithPrefix(string prefix)
    {
        List<string> result = new List<string>();
        foreach (KeyValuePair<string, string> item in currentLocalization)
        {
            if (item.Key.StartsWith(prefix))
            {
                result.Add(item.Key);
            }
        }
        return result;
    }

    public bool Contains(string id)
    {
        return currentLocalization.ContainsKey(id);
    }

    public void ChangeLocale(SystemLanguage locale)
    {
        // Compares against the last requested system language, not the resolved Locale.
        if (locale == SystemLocale)
            return;

        UpdateLocalization(locale);
    }

    private void OverrideLocalizationReceiverInit()
    {
        localizationReceiver = new VELTENORLocalizationReceiver();
    }

    private void UpdateLocalization(SystemLanguage locale)
    {
        SystemLocale = locale;

        int index = Array.FindIndex(localesSettings.locales, x => x.systemLocale == SystemLocale);
        if (index < 0)
            index = Array.FindIndex(localesSettings.locales, x => x.systemLocale == SystemLanguage.English);

        // For example, if two system languages map to the same override locale, switching between
        // them updates SystemLocale but keeps the table and sends no event.
        if (localesSettings.locales[index].localeOverride != Locale)
        {
            Locale = localesSettings.locales[index].localeOverride;
            string localeName = localesSettings.locales[index].name;

            currentLocalization.Clear();
            currentLocalization = localizationReceiver.Get(localeName);

            ExecuteEventsExtention.ExecuteAll<ILocalizationChanged>(null, (x, y) => x.OnChanged());
        }
    }

    private LocalizationManager() { }

    protected override void Init()
    {
        if (languageReceiver == null)
            languageReceiver = new DefaultLanguageReceiver();

        if (localesSettingsReceiver == null)
            localesSettingsReceiver = new ResourceLocalesSettingsReceiver();
        // This hook sets the receiver before the null check below, so the default receiver is used
        // only if the hook leaves it null.
        OverrideLocalizationReceiverInit();

        if (localizationReceiver == null)
            localizationReceiver = new DefaultLocalizationReceiver();

        localesSettings = localesSettingsReceiver.Get;
        if (localesSettings == null)
        {
            // Returning here leaves the table empty, so every Get logs and returns its id.
            Debug.LogError("Cannot open Localization/LocalesSettings");
            return;
        }

        // init current localization
        UpdateLocalization(languageReceiver.Language);
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
}
