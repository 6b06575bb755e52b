using CustomAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fill a <see cref="TextMeshProUGUI"/> with a localized text.
///
/// To use, attach this script to any <see cref="TextMeshProUGUI"/>.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(TextMeshProUGUI))]
public sealed class LocalizationComponent : MonoBehaviour, ILocalizationChanged
{
    /// <summary>
    /// The listed prefixes group the key names offered in the inspector; the stored value is the
    /// key string.
    /// </summary>
    [SerializeField]
    [EnumAsString(typeof(LocalizationKey), new string[] { "STATISTICS", "WEAPON", "GAME", "ANNOUNCER", "RESULT", "COMMAND", "PERK_NAME", "PERK_DESC", "MENU_TIPS", "CREDITS", "HUD", "MODE_NAME", "BOSS_NAME", "MENU" })]
    private string textId = "";

    void Start()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        var text = GetComponent<TextMeshProUGUI>();
        text.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(textId);
    }

    /// <summary>
    /// Called when the language changes so the shown text is fetched again.
    /// </summary>
    void ILocalizationChanged.OnChanged()
    {
        UpdateText();
    }
}
