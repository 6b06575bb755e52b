/*
 * Game action that sets, rather than adds to, the arena units' HP multiplier to its value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetHpMultiplierArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/SetHpMultiplierArenaUnitsAction")]
public class SetHpMultiplierArenaUnitsAction : BaseGameAction
{
    public override void Apply(float value)
    {
        ArenaUnitsManager.Instance.HpMultiplier = value;
    }
}
