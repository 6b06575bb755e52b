using UnityEngine;

/// <summary>
/// Load LocalesSettings from Resourses directory.
/// </summary>
public sealed class ResourceLocalesSettingsReceiver : ILocalesSettingsReceiver
{
    /// <summary>
    /// Current LocalesSettings, load it from Resources folder.
    /// </summary>
    public LocalesSettings Get => Resources.Load<LocalesSettings>("Localization/LocalesSettings");
}
