/*
 * Game action that sets the zombies' speed multiplier to exactly its value, replacing any earlier
 * one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SetMaxSpeedZombiesAction", menuName = "ScriptableObjects/GameActions/Zombies/SetMaxSpeedZombiesAction")]
public class SetMaxSpeedZombiesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        ZombiesManager.Instance.SpeedMultiplier = value;
    }
}
