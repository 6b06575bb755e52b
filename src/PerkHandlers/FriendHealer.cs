/*
 * Perk that heals every other alive player hero below MaxHp to full; the activating hero is
 * skipped and gains nothing.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FriendHealer : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Heroes already at or above MaxHp are left unchanged.
                if (heroController.Hp < heroController.MaxHp && hero != heroController)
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
