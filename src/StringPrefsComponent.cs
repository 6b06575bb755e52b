/*
 * Writes a stored string to the attached label, empty when the key is missing.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class StringPrefsComponent : PrefsComponent
{
    public override void OnValueChanged()
    {
        var textLabel = this.GetComponent<TextMeshProUGUI>();
        textLabel.text = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetString(prefsKey, "");
    }
}
