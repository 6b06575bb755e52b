/*
 * Removes every arena unit through the arena units manager whenever applied; the passed value is
 * ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ExplodeAllArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/ExplodeAllArenaUnitsAction")]
public class ExplodeAllArenaUnitsAction : BaseGameAction
{
    public override void Apply(float value)
    {
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.RemoveAllUnits();
    }
}
