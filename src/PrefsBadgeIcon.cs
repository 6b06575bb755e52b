/*
 * Badge icon whose index comes from a saved integer holding a 1-based badge id, converted to the
 * 0-based sprite index before the refresh.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PrefsBadgeIcon : BadgeIcon, IValueChanged
{
    [Tooltip("Prefs key containing int number with badge id(1..badge count)")]
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(PrefsKey), new string[] { "Settings", "Stats_Perks", "Stats" })]
    protected string prefsKey = "";

    public override void OnValueChanged()
    {
        // A missing key reads as 1, the first sprite; a stored 3 selects index 2.
        SetBadgeIndex(AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(prefsKey, 1) - 1);
        base.OnValueChanged();
    }
}
