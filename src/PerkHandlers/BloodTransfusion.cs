/*
 * Perk that spreads health evenly: it sums the Hp of all alive player heroes, then sets each one
 * to the average.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class BloodTransfusion : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var hp = 0f;
            // Kept as a float so the division needs no cast; e.g. heroes at 100 and 40 give 140 /
            // 2 = 70 each.
            var heroCount = 0f;
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                hp += heroController.Hp;
                heroCount++;
            }

            // With no alive heroes, nothing is divided, which avoids 0 / 0.
            if (heroCount > 0)
            {
                var newHp = hp / heroCount;
                foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
                {
                    heroController.Hp = newHp;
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
