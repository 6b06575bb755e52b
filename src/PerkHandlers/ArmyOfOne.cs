/*
 * Perk that trades the activating hero's ranged damage for its teammates' damage. Other heroes get
 * a 1.9 multiplier and the activator gets 0.1. At finish, every one of these multipliers is set
 * back to 1. Each value is stored under the perk's TypeName.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class ArmyOfOne : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Heroes with Revive already set are left out. OnFinish uses the same test to pick
                // which heroes to reset.
                if (!heroController.Revive && hero != heroController)
                {
                    heroController.SetRangedDamageMultiplier(info.TypeName, 1.9f);
                }
            }

            hero.SetRangedDamageMultiplier(info.TypeName, 0.1f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                if (!heroController.Revive && hero != heroController)
                {
                    heroController.SetRangedDamageMultiplier(info.TypeName, 1f);
                }
            }

            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
        }
    }
}
