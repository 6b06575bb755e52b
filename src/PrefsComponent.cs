/*
 * Base for labels showing a stored value under a raw string key; OnValueChanged refreshes them and
 * runs on every enable.
 */
using CustomAttributes;
using UnityEngine;

[DisallowMultipleComponent]
public abstract class PrefsComponent : MonoBehaviour, IValueChanged
{
    [SerializeField]
    [EnumAsString(typeof(PrefsKey), "Settings", "Stats_Perks", "Stats")]
    protected string prefsKey = "";

	public abstract void OnValueChanged();

	private void OnEnable() 
	{
		this.OnValueChanged();
	}
}
