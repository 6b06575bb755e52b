/*
 * Game action that sets the XP-per-kill multiplier in the game statistics' XP state to its value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetXpPerKillMultiplierHeroesAction", menuName = "ScriptableObjects/GameActions/Heroes/SetXpPerKillMultiplierHeroesAction")]
public class SetXpPerKillMultiplierHeroesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        GameStatisticManager.Instance.XpStateInfo.XpPerKillMultiplier = value;
    }
}
