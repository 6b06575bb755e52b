/*
 * Heals the collecting hero by hp times the stats multiplier (20 at 1.5 gives 30), then counts the
 * pickup in the statistics.
 */
using CustomAttributes;
using UnityEngine;

public class HpBonusController : BaseBonusController
{
    [SerializeField, Positive]
    private float hp;

    public override void Collect(HeroController hero)
    {
        hero.Hp += hp * SceneSingletonBehaviour<BonusesManager>.Instance.StatsMultiplier;

        base.Collect(hero);

        SceneSingletonBehaviour<GameStatisticManager>.Instance.HealthBonusesCollected++;
    }
}
