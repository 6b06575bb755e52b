/*
 * Perk that gives the hero a death explosion and a revive, and on each later death moves its
 * weapon one step along a fixed upgrade chain. Finish clears the explosion and revive flags.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class GoodBurningPhoenix : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
            hero.Revive = true;
            hero.OnDead += () =>
            {
                // The chain is Pistol or Revolver to Shotgun, Shotgun to Uzi, Uzi to Flaregun,
                // Flaregun or Crossbow to M16, M16 to M60, and M60 to Volcano; any other type,
                // Volcano included, keeps its weapon. For example, two deaths while holding a
                // Shotgun give an Uzi and then a Flaregun.
                var currentWeapon = hero.GetWeapon().Type;
                if (currentWeapon == WeaponType.Pistol || currentWeapon == WeaponType.Revolver)
                {
                    hero.SetWeapon(WeaponType.Shotgun, false);
                }
                else if (currentWeapon == WeaponType.Shotgun)
                {
                    hero.SetWeapon(WeaponType.Uzi, false);
                }
                else if (currentWeapon == WeaponType.Uzi)
                {
                    hero.SetWeapon(WeaponType.Flaregun, false);
                }
                else if (currentWeapon == WeaponType.Flaregun || currentWeapon == WeaponType.Crossbow)
                {
                    hero.SetWeapon(WeaponType.M16, false);
                }
                else if (currentWeapon == WeaponType.M16)
                {
                    hero.SetWeapon(WeaponType.M60, false);
                }
                else if (currentWeapon == WeaponType.M60)
                {
                    hero.SetWeapon(WeaponType.Volcano, false);
                }
            };
            Debug.Log("Not implemented");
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
