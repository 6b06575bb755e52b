/*
 * On collection, adds xp times the stats multiplier through the statistics manager's XpStateInfo,
 * then hides the pickup.
 */
using CustomAttributes;
using UnityEngine;

public class XpBonusController : BaseBonusController
{
    [SerializeField, Positive]
    private float xp;

    public override void Collect(HeroController hero)
    {
        SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.AddXp(xp * SceneSingletonBehaviour<BonusesManager>.Instance.StatsMultiplier);

        base.Collect(hero);
    }
}
