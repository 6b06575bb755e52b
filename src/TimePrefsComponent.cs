/*
 * Formats a stored count of whole seconds as colon-separated, zero-padded days, hours, minutes and
 * seconds, each unit switched on or off in the inspector.
 */
using UnityEngine;
using TMPro;
using System.Globalization;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TimePrefsComponent : PrefsComponent
{
    [SerializeField]
    private bool days = true;

    [SerializeField]
    private bool hours = true;
    
    [SerializeField]
    private bool minutes = true;

    [SerializeField]
    private bool seconds = true;
    
    public override void OnValueChanged()
    {
        // The int is read into a float so the divisions below keep fractions before flooring.
        float time = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(prefsKey, 0);
        var textLabel = this.GetComponent<TextMeshProUGUI>();
        var result = "";

        // The first enabled unit shows its full total and only later units wrap; with minutes and
        // seconds alone, 90061 s shows as "1501:01".
        if (days)
        {
            var dayValue = Mathf.FloorToInt(time / 86400f);

            if (dayValue < 10)
            {
                result = "0";
            }

            result += dayValue.ToString(CultureInfo.InvariantCulture);
        }

        // 90061 s with all units: 1 day, 25 hours wrapped to 1, 1501 minutes wrapped to 1, and 1
        // second, giving "01:01:01:01".
        if (hours)
        {
            var hoursValue = Mathf.FloorToInt(time / 3600f);

            if (result.Length > 0)
            {
                hoursValue = hoursValue % 24;
                result += ":";
            }

            if (hoursValue < 10)
            {
                result += "0";
            }

            result += hoursValue.ToString(CultureInfo.InvariantCulture);
        }
        
        if (minutes)
        {
            var minutesValue = Mathf.FloorToInt(time / 60f);

            if (result.Length > 0)
            {
                minutesValue = minutesValue % 60;
                result += ":";
            }

            if (minutesValue < 10)
            {
                result += "0";
            }

            result += minutesValue.ToString(CultureInfo.InvariantCulture);
        }

        if (seconds)
        {
            var secondsValue = Mathf.FloorToInt(time);

            if (result.Length > 0)
            {
                secondsValue = secondsValue % 60;
                result += ":";
            }

            if (secondsValue < 10)
            {
                result += "0";
            }
            
            result += secondsValue.ToString(CultureInfo.InvariantCulture);
        }

        // With every unit off the label is cleared to an empty string.
        textLabel.text = result;
    }
}
