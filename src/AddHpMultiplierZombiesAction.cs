/*
 * Game action that adds its value to the zombie HP multiplier, so repeated calls add up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddHpMultiplierZombiesAction", menuName = "ScriptableObjects/GameActions/Zombies/AddHpMultiplierZombiesAction")]
public class AddHpMultiplierZombiesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        ZombiesManager.Instance.HpMultiplier += value;
    }
}
