/*
 * Perk that, at start, creates a hole at the arena origin, passing the hero's perk duration
 * multiplier.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FlagMoat : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var durantion = PerksManager.Instance.GetDurationMultiplier(hero);
            // A multiplier of zero or less creates no hole at all.
            if (durantion > 0)
            {
                HexManager.Instance.CreateHole(Vector2.zero, 4, 1, durantion, 1f);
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
