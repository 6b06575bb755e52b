/*
 * Sets the fissures per spawn to the applied value cast to int, which truncates toward zero, so
 * 2.9 becomes 2.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetFissuresPerSpawnArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/SetFissuresPerSpawnArenaUnitsAction")]
public class SetFissuresPerSpawnArenaUnitsAction : BaseGameAction
{
    public override void Apply(float value)
    {
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.FissuresPerSpawn = (int)value;
    }
}
