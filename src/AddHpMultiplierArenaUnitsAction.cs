/*
 * Raises the arena units manager's HP multiplier by the applied value, so repeated applications
 * add up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddHpMultiplierArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/AddHpMultiplierArenaUnitsAction")]
public class AddHpMultiplierArenaUnitsAction : BaseGameAction
{
    public override void Apply(float value)
    {
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.HpMultiplier += value;
    }
}
