/*
 * Shows one of two localized texts on the attached label, picked by a stored bool, and redraws
 * when the value or the language changes.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class BoolPrefsComponent : PrefsComponent, ILocalizationChanged
{
    [SerializeField]
    private string trueTextId = "";

    [SerializeField]
    private string falseTextId = "";
    
    public override void OnValueChanged()
    {
        var textLabel = this.GetComponent<TextMeshProUGUI>();
        // A missing key reads as false, so falseTextId is shown.
        textLabel.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetBool(prefsKey, false) ? trueTextId : falseTextId);
    }

    void ILocalizationChanged.OnChanged()
    {
        this.OnValueChanged();
    }
}
