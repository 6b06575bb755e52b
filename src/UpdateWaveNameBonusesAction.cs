/*
 * Game action that passes the current auto wave name from the waves manager to the bonuses
 * manager; its value is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpdateWaveNameBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/UpdateWaveNameBonusesAction")]
public class UpdateWaveNameBonusesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.SetWaveName(ZombiesWavesManager.Instance.GetAutoWaveName());
    }
}
