using System;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// A special scriptable object to setup all available locales.
/// </summary>
[CreateAssetMenu(fileName = "LocalesSettings", menuName = "Settings/LocalesSettings")]
public class LocalesSettings : ScriptableObject
{
    /// <summary>
    /// Available locales.
    /// </summary>
    [Expand(true, false, "systemLocale", "name", "localeOverride")]
    public LocaleInfo[] locales;

    /// <summary>
    /// One locale info.
    /// </summary>
    [Serializable]
    public class LocaleInfo
    {
        /// <summary>
        /// A system language.
        /// All unknown system languages will be replaced by default locale.
        /// </summary>
        public SystemLanguage systemLocale;

        /// <summary>
        /// The name for localization system.
        /// If the name is the same, the locale will be joined.
        /// </summary>
        public string name;

        /// <summary>
        /// An override of system language.
        /// It is to support multiple localization with the same system language.
        /// </summary>
        public SystemLanguage localeOverride;
    }
}
