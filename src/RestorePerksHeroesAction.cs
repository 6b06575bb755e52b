/*
 * Game action that restores heroes' perks through the perks manager; its value is ignored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RestorePerksHeroesAction", menuName = "ScriptableObjects/GameActions/Heroes/RestorePerksHeroesAction")]
public class RestorePerksHeroesAction : BaseGameAction
{
    public override void Apply(float value)
    {
        PerksManager.Instance.RestorePerks();
    }
}
