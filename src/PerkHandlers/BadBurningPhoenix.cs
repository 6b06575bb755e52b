/*
 * Perk that gives the hero a death explosion and a revive. Whenever OnDead fires later, the hero's
 * MaxHp and MaxArmor are halved, e.g. 100 becomes 50 and then 25.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class BadBurningPhoenix : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
            hero.Revive = true;
            hero.OnDead += () =>
            {
                hero.MaxHp *= 0.5f;
                hero.MaxArmor *= 0.5f;
                // Adding zero makes the Hp setter run again with the unchanged value after the
                // maxima have changed.
                hero.Hp += 0;
            };
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = false;
            hero.Revive = false;
        }
    }
}
