/*
 * Perk that sets the hero's Tank flag at start and clears it at finish; nothing happens per frame.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Tank : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Tank = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Tank = false;
        }
    }
}
