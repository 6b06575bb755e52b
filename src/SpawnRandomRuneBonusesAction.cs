/*
 * Game action that spawns a random rune. Applied with a value (ignored), it passes no position;
 * applied with a position, it uses that one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnRandomRuneBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/SpawnRandomRuneBonusesAction")]
public class SpawnRandomRuneBonusesAction : GameActionWithPosition
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.InstantiateRandomRune();
    }

    public override void Apply(Vector2 position)
    {
        BonusesManager.Instance.InstantiateRandomRune(position);
    }
}
