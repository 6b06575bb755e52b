/*
 * Perk that heals every other alive player hero below MaxHp to full and charges the activator 20%
 * of its own MaxHp.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Transplantation : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                if (heroController.Hp < heroController.MaxHp && hero != heroController)
                {
                    heroController.Hp = heroController.MaxHp;
                }
            }

            // Charged once after the loop whether or not anyone was healed, e.g. a MaxHp of 100
            // costs 20 Hp.
            hero.Hp -= 0.2f * hero.MaxHp;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
