/*
 * Game action that passes the current auto wave name from the waves manager to the arena units
 * manager; its value is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpdateWaveNameArenaUnitsAction", menuName = "ScriptableObjects/GameActions/ArenaUnits/UpdateWaveNameArenaUnitsAction")]
public class UpdateWaveNameArenaUnitsAction : BaseGameAction
{
    public override void Apply(float value)
    {
        ArenaUnitsManager.Instance.SetWaveName(ZombiesWavesManager.Instance.GetAutoWaveName());
    }
}
