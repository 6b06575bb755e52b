/*
 * Perk that forces a revolver with ten times ranged damage and ties health to standing still. Each
 * frame, moving costs 10 Hp per unit travelled and standing still regains 5 Hp per second. Finish
 * restores the multiplier and the weapon held at start.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Bullseye : IPerkHandler
    {
        public bool IsActive => true;

        private Vector3 lastPosition;
        private WeaponType weaponType;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            lastPosition = hero.transform.localPosition;
            // Records WeaponType.None when the hero has no weapon, so OnFinish has a value to
            // restore.
            weaponType = hero.GetWeapon() != null ? hero.GetWeapon().Type : WeaponType.None;
            hero.SetRangedDamageMultiplier(info.TypeName, 10f);
            hero.SetWeapon(WeaponType.Revolver, false);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // Puts the revolver back every frame if it was lost or swapped out.
            if (hero.GetWeapon() == null || hero.GetWeapon().Type != WeaponType.Revolver)
            {
                hero.SetWeapon(WeaponType.Revolver, false);
            }


            var position = hero.transform.localPosition;

            var distance = Vector3.Distance(lastPosition, position);

            if (distance > 0)
            {
                // e.g. moving 0.3 units in one frame costs 3 Hp; at zero distance the else branch
                // heals instead.
                hero.Hp -= distance * 10f;
            }
            else
            {
                hero.Hp += deltaTime * 5f;
            }

            lastPosition = position;
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
            hero.SetWeapon(weaponType, false);
        }
    }
}
