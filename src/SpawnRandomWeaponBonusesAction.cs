/*
 * Game action that spawns a random weapon. Applied with a value (ignored), it passes no position;
 * applied with a position, it uses that one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnRandomWeaponBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/SpawnRandomWeaponBonusesAction")]
public class SpawnRandomWeaponBonusesAction : GameActionWithPosition
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.InstantiateRandomWeapon();
    }

    public override void Apply(Vector2 position)
    {
        BonusesManager.Instance.InstantiateRandomWeapon(position);
    }
}
