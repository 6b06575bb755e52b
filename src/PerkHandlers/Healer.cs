/*
 * Restores the hero's Hp to MaxHp once at start. The check leaves an Hp already at or above MaxHp
 * as it is instead of lowering it.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Healer : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            if (hero.Hp < hero.MaxHp)
            {
                hero.Hp = hero.MaxHp;
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
