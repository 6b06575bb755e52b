/*
 * Game action that spawns a bonus of the configured type. Applied with a value (ignored), it
 * passes no position; applied with a position, it uses that one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/SpawnBonusesAction")]
public class SpawnBonusesAction : GameActionWithPosition
{
    [SerializeField] private BonusType bonusType;

    public override void Apply(float value)
    {
        BonusesManager.Instance.Instantiate(bonusType);
    }

    public override void Apply(Vector2 position)
    {
        BonusesManager.Instance.Instantiate(bonusType, position);
    }
}
