/*
 * Game action that clears the bonuses manager; its value is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ResetBonusesAction", menuName = "ScriptableObjects/GameActions/Bonuses/ResetBonusesAction")]
public class ResetBonusesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        BonusesManager.Instance.Clean();
    }
}
