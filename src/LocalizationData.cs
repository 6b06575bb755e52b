using System;
using System.Collections.Generic;

/// <summary>
/// Localization file contents: every text id with its translations.
/// </summary>
[Serializable]
public class LocalizationData
{
    /// <summary>
    /// All entries.
    /// </summary>
    public List<Entry> localization;

    /// <summary>
    /// One text id and its translation per locale.
    /// </summary>
    [Serializable]
    public class Entry
    {
        public string id;
        public List<Locale> locales;
    }

    /// <summary>
    /// One translation: locale name and text.
    /// </summary>
    [Serializable]
    public class Locale
    {
        public string id;
        public string value;
    }
}
