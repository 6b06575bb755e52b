/*
 * Raises a circular hex wall at the arena origin once, passing the perk duration scaled by the
 * hero's duration multiplier, e.g. 10 s × 0.5 = 5 s.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FlagShield : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var multi = SceneSingletonBehaviour<PerksManager>.Instance.GetDurationMultiplier(hero);
            // When the multiplier is zero or negative, no wall is created at all.
            if (multi > 0)
            {
                SceneSingletonBehaviour<HexManager>.Instance.CreateCircleWall(Vector2.zero,
                    5, info.Duration * multi, 1f);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
