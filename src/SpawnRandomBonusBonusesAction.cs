/*
 * Game action that spawns a random bonus. Applied with a value (ignored), it passes no position;
 * applied with a position, it uses that one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnRandomBonusBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/SpawnRandomBonusBonusesAction")]
public class SpawnRandomBonusBonusesAction : GameActionWithPosition
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.InstantiateRandomBonus();
    }

    public override void Apply(Vector2 position)
    {
        BonusesManager.Instance.InstantiateRandomBonus(position);
    }
}
