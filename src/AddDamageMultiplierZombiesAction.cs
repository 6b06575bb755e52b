/*
 * Game action asset that adds its value to the zombies' damage multiplier, so repeated
 * applications add up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddDamageMultiplierZombiesAction", menuName = "ScriptableObjects/GameActions/Zombies/AddDamageMultiplierZombiesAction")]
public class AddDamageMultiplierZombiesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        ZombiesManager.Instance.DamageMultiplier += value;
    }
}
