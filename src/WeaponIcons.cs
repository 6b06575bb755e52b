/*
 * Maps weapon types to sprites through an array filled in the editor.
 */
using System;
using UnityEngine;
using CustomAttributes;

[CreateAssetMenu(fileName = "WeaponIcons", menuName = "ScriptableObjects/WeaponIcons")]
public class WeaponIcons : ScriptableObject
{
    [Serializable]
    private struct WeaponIcon
    {
        public WeaponType weapon;

        public Sprite sprite;
    }

    [SerializeField, Expand(true, false, "weapon", "sprite")]
    private WeaponIcon[] icons;

    public Sprite Get(WeaponType weapon)
    {
        // A linear search returns the first matching entry, so later duplicates are ignored; a
        // weapon that is not listed gives null.
        int index = Array.FindIndex(icons, (WeaponIcon value) => value.weapon == weapon);
        if (index >= 0)
        {
            return icons[index].sprite;
        }
        return null;
    }
}
