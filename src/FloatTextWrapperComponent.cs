/*
 * Shows the float value in invariant culture, so the decimal separator is always a period.
 */
using System.Globalization;

public sealed class FloatTextWrapperComponent : TextWrapperComponent<float>
{
    protected override void OnValueChanged()
    {
        text.text = this.Value.ToString(CultureInfo.InvariantCulture);
    }
}
