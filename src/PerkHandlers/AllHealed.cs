/*
 * Perk that, at start, raises every alive player hero below MaxHp to full Hp, not just the hero
 * who activated it.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class AllHealed : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Heroes at or above MaxHp are skipped, so Hp above the maximum is never lowered.
                if (heroController.Hp < heroController.MaxHp)
                {
                    heroController.Hp = heroController.MaxHp;
                }
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
