/*
 * Localization receiver that hands every Get call to a DefaultLocalizationReceiver. ReplaceLocale
 * copies the text stored under one LocalizationKey name to another in a given table, and leaves
 * the table unchanged when the source key is absent.
 */
using System;
using System.Collections.Generic;

public class VELTENORLocalizationReceiver : ILocalizationReceiver
{
    private DefaultLocalizationReceiver localizationReceiver;

    public VELTENORLocalizationReceiver()
    {
        localizationReceiver = new DefaultLocalizationReceiver();
    }

    public Dictionary<string, string> Get(string localeName)
    {
        return localizationReceiver.Get(localeName);
    }

    private void ReplaceLocale(LocalizationKey sourceKey, LocalizationKey destinationKey, Dictionary<string, string> localization)
    {
        string key;
        if (localization.TryGetValue(Enum.GetName(typeof(LocalizationKey), sourceKey), out key))
        {
            localization[Enum.GetName(typeof(LocalizationKey), destinationKey)] = key;
        }
    }
}
