/*
 * Holds the modifiers one owner applies to a weapon: bullets per shot, multipliers for reload
 * time, magazine size and cooldown, plus freezing, poison, piercing and collision layers. It also
 * keeps named damage multipliers that combine by product. Reset puts every field back to its
 * neutral value.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using UnityEngine;

[Serializable]
public class WeaponStateInfo
{
    [SerializeField]
    [ReadOnly]
    public int bulletsPerShoot = 1;

    [SerializeField]
    [ReadOnly]
    public float reloadingTimeMultiplier = 1;

    [SerializeField]
    [ReadOnly]
    public float magazineSizeMultiplier = 1;

    [SerializeField]
    [ReadOnly]
    public float shootingCooldownMultiplier = 1;

    [SerializeField]
    [ReadOnly]
    public float freezing = 1;

    [SerializeField]
    [ReadOnly]
    public float poison = 0;

    [SerializeField]
    [ReadOnly]
    public bool piercing = false;

    [SerializeField]
    [ReadOnly]
    public CollisionLayer dealerLayer = CollisionLayer.None;

    [SerializeField]
    [ReadOnly]
    public CollisionLayer collisionLayer = CollisionLayer.None;

    /// <summary>
    /// Keyed by source name, so setting the same key again replaces its value instead of stacking.
    /// </summary>
    private Dictionary<string, float> damageMultipliers = new Dictionary<string, float>();

    public void Reset()
    {
        bulletsPerShoot = 1;
        reloadingTimeMultiplier = 1;
        magazineSizeMultiplier = 1;
        shootingCooldownMultiplier = 1;
        freezing = 1;
        poison = 0;
        piercing = false;
        dealerLayer = CollisionLayer.None;
        collisionLayer = CollisionLayer.None;

        damageMultipliers.Clear();
    }

    public float GetDamageMultiplier(string key)
    {
        // A missing key reads as 1, the neutral factor.
        if (!damageMultipliers.TryGetValue(key, out float result))
        {
            return 1;
        }

        return result;
    }

    public void SetDamageMultiplier(string key, float value)
    {
        damageMultipliers[key] = (value);
    }

    /// <summary>
    /// Multiplies all entries together: an empty map gives 1, and entries 1.5 and 2 give 3.
    /// </summary>
    public float GetDamageMultipliers()
    {
        var mult = 1f;

        foreach (var f in damageMultipliers.Values)
        {
            mult *= f;
        }

        return mult;
    }
}
