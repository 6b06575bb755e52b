/*
 * Perk that switches the hero to a random weapon from the current wave every 10 seconds, with no
 * switch while the hero's weapon is timed. At finish, it restores the weapon held at start unless
 * a timed weapon is active.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class ShuffleWeapons : IPerkHandler
    {
        public bool IsActive => true;

        private float timer;
        private WeaponType oldWeapon;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            oldWeapon = hero.GetWeapon().Type;
            timer = 0f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // The timer starts at 0, so the first switch happens on the first update.
            if (timer <= 0f && !hero.IsWeaponTimed)
            {
                var newWeapon = BonusesManager.Instance.GetCurrentWaveRandomWeapon();
                // None means no weapon was available; the timer is reset to 10 seconds anyway.
                if (newWeapon != WeaponType.None)
                {
                    hero.SetWeapon(newWeapon, false);
                }

                timer = 10f;
            }

            timer -= Time.deltaTime;
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            if (!hero.IsWeaponTimed)
            {
                hero.SetWeapon(oldWeapon, false);
            }
        }
    }
}
