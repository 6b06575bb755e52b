/*
 * Starts one of three bullet perks through PerksManager.UsePerk when this perk starts.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class RandomBullets : IPerkHandler
    {
        /// <summary>
        /// Random.Range(0, Length) with ints excludes Length, so indices 0 to 2 each have a
        /// one-in-three chance.
        /// </summary>
        private static readonly PerkType[] bulletPerks = new[]
        {
            PerkType.PiercingBullets,
            PerkType.FreezingBullets,
            PerkType.Pyrokinetic,
        };

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<PerksManager>.Instance
                .UsePerk(hero, bulletPerks[Random.Range(0, bulletPerks.Length)], false);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
