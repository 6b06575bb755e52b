using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Default localization receiver.
/// </summary>
public sealed class DefaultLocalizationReceiver : ILocalizationReceiver
{
    /// <summary>
    /// Path in Resources to default localization file.
    /// </summary>
    private const string localizationPath = "Localization/Localization";

    /// <summary>
    /// Localization data, loaded from Resources once on DefaultLocalizationReceiver.Ctor.
    /// </summary>
    private LocalizationData localizationData;

    /// <summary>
    /// Default localization, returns if localization was not found in in some locale.
    /// </summary>
    private LocalizationData.Locale defaultLocale;

    /// <summary>
    /// Constructor.
    /// Also loads a default localization from Resources folder.
    /// </summary>
    public DefaultLocalizationReceiver() {
        // Throws if the localisation file is missing from Resources, because localization would be
        // null.
        TextAsset localization = Resources.Load<TextAsset>(localizationPath);
        localizationData = JsonUtility.FromJson<LocalizationData>(localization.text);
        defaultLocale = new LocalizationData.Locale() {
            id = "",
            value = ""
        };
    }

    /// <summary>
    /// Convert default localization to the translations for the needed locale.
    /// </summary>
    /// <param name="localeName">Locale's name to translate.</param>
    /// <returns>Dictionary, key is a translations id. value is a translation for current locale.</returns>
    public Dictionary<string, string> Get(string localeName) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Entries that lack the requested locale get this fallback, whose value is an empty
        // string.
        LocalizationData.Locale defaultLocale = this.defaultLocale;
        foreach (LocalizationData.Entry entry in localizationData.localization) {
            // Dictionary.Add throws on a repeated entry id, so ids in the file must be unique.
            dict.Add(entry.id, (entry.locales.Find(x => x.id == localeName) ?? defaultLocale).value);
        }
        return dict;
    }
}
