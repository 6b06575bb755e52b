/*
 * Shows the localized string for trueTextId or falseTextId, chosen by the current value, each time
 * Value is set.
 */
using UnityEngine;

public sealed class BoolTextWrapperComponent : TextWrapperComponent<bool>
{
    [SerializeField]
    private string trueTextId = "";

    [SerializeField]
    private string falseTextId = "";

    protected override void OnValueChanged()
    {
        text.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(Value ? trueTextId : falseTextId);
    }
}
