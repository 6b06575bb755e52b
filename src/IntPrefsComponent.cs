/*
 * Writes a stored int, 0 when missing, to the attached label in invariant culture, optionally
 * grouped by thousands.
 */
using TMPro;
using UnityEngine;
using System.Globalization;

[RequireComponent(typeof(TextMeshProUGUI))]
public class IntPrefsComponent : PrefsComponent
{
    [SerializeField]
    private bool useNumberGroupSeparator = false;

    public override void OnValueChanged()
    {
        var textLabel = this.GetComponent<TextMeshProUGUI>();

        if (useNumberGroupSeparator)
        {
            // The "#,0" format with invariant culture turns 1234567 into "1,234,567" and still
            // prints 0 as "0".
            textLabel.text = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(prefsKey, 0).ToString("#,0", CultureInfo.InvariantCulture.NumberFormat);
        }
        else
        {
            textLabel.text = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(prefsKey, 0).ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
