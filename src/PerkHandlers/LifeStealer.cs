/*
 * Perk that kills every other alive player hero without a Revive flag, then sets Revive on the
 * activating hero.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class LifeStealer : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Teammates already flagged to revive are not killed here.
                if (!heroController.Revive && hero != heroController)
                {
                    heroController.Kill();
                }
            }

            hero.Revive = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
