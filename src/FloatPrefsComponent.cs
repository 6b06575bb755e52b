/*
 * Writes a stored float to the attached label, as 0 when the key is missing, always with a dot
 * decimal separator.
 */
using UnityEngine;
using TMPro;
using System.Globalization;

[RequireComponent(typeof(TextMeshProUGUI))]
public class FloatPrefsComponent : PrefsComponent
{
    public override void OnValueChanged()
    {
        var textLabel = this.GetComponent<TextMeshProUGUI>();
        textLabel.text = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetFloat(prefsKey, 0).ToString(CultureInfo.InvariantCulture);
    }
}
