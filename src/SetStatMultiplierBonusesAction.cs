/*
 * Game action that sets the bonuses' stats multiplier to its value, overwriting rather than
 * adding.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetStatMultiplierBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/SetStatMultiplierBonusesAction")]
public class SetStatMultiplierBonusesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.StatsMultiplier = value;
    }
}
