/*
 * Shows the integer in invariant culture, with or without thousands separators.
 */
using System.Globalization;
using UnityEngine;

public sealed class IntTextWrapperComponent : TextWrapperComponent<int>
{
    [SerializeField]
    private bool useNumberGroupSeparator;

    protected override void OnValueChanged()
    {
        if (useNumberGroupSeparator)
        {
            // The "#,0" format groups digits with commas: 1234567 becomes "1,234,567", and 0 still
            // prints as "0".
            text.text = this.Value.ToString("#,0", CultureInfo.InvariantCulture.NumberFormat);
        }
        else
        {
            text.text = this.Value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
