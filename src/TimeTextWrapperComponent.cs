/*
 * Formats an integer number of seconds as zero-padded, colon-separated fields for days, hours,
 * minutes and seconds, each of which can be switched off.
 */
using System.Globalization;
using UnityEngine;

public sealed class TimeTextWrapperComponent : TextWrapperComponent<int>
{
    [SerializeField]
    private bool days = true;

    [SerializeField]
    private bool hours = true;

    [SerializeField]
    private bool minutes = true;

    [SerializeField]
    private bool seconds = true;

    protected override void OnValueChanged()
    {
        // The first enabled field is not wrapped, so it holds the whole total in its unit. Each
        // later field is reduced modulo its range. For example, 90061 with all fields gives
        // "01:01:01:01", and 90061 with only hours and minutes gives "25:01".
        string s = "";
        if (days)
        {
            // Days are never wrapped, and they are padded only to two digits, so 100 days prints
            // as "100".
            int d = Mathf.FloorToInt(Value / 86400f);
            if (d < 10)
            {
                s = "0";
            }

            s += d.ToString(CultureInfo.InvariantCulture);
        }

        if (hours)
        {
            int h = Mathf.FloorToInt(Value / 3600f);
            if (s.Length > 0)
            {
                // Wrapping applies only when an earlier field was written, which s.Length detects.
                h %= 24;
                s += ":";
            }

            if (h < 10)
            {
                s += "0";
            }

            s += h.ToString(CultureInfo.InvariantCulture);
        }

        if (minutes)
        {
            int m = Mathf.FloorToInt(Value / 60f);
            if (s.Length > 0)
            {
                m %= 60;
                s += ":";
            }

            if (m < 10)
            {
                s += "0";
            }

            s += m.ToString(CultureInfo.InvariantCulture);
        }

        if (seconds)
        {
            int seconds = Value;
            if (s.Length > 0)
            {
                seconds %= 60;
                s += ":";
            }

            if (seconds < 10)
            {
                s += "0";
            }

            s += seconds.ToString(CultureInfo.InvariantCulture);
        }

        text.text = s;
    }
}
