/*
 * Halves the hero's ranged shooting cooldown multiplier for the perk's span and divides by the
 * same factor on finish, so a value of 1 goes to 0.5 and back to 1.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class BarrelGreaser : IPerkHandler
    {
        /// <summary>
        /// 1 / 2f is float division; 1 / 2 would be integer 0 and would zero the multiplier.
        /// </summary>
        private const float cooldownMultiplier = 1 / 2f;
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.RangedShootingCooldownMultiplier *= cooldownMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.RangedShootingCooldownMultiplier /= cooldownMultiplier;
        }
    }
}
