/*
 * Perk that turns the hero into a stationary gun. It ends active DeadlyTouch perks, locks
 * movement, doubles ranged damage, equips the Volcano with the Gun skin, and reserves a hex area
 * at the hero's position. Finish undoes each step and restores the weapon saved at start.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class StandingGun : IPerkHandler
    {
        public bool IsActive => true;

        private WeaponType oldWeapon;
        private HexUsedArea usedArea;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            PerksManager.Instance.FinishActivePerks(hero, PerkClassType.DeadlyTouch);

            hero.MovingEnabled = false;
            hero.PolymorphicEnambled = true;
            hero.SetRangedDamageMultiplier(info.TypeName, 2f);
            // Falls back to WeaponType.None when the hero holds no weapon.
            oldWeapon = hero.GetWeapon()?.Type ?? WeaponType.None;
            hero.SetWeapon(WeaponType.Volcano, false);
            hero.Skin = HeroSkinType.Gun;
            usedArea = HexManager.Instance.AddUsedArea(hero.transform.localPosition.XZ(), 1);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            // Set again every frame because other code, such as the finish of the DontMove and
            // Freeze events, sets MovingEnabled back to true.
            hero.MovingEnabled = false;
            hero.PolymorphicEnambled = true;
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Skin = HeroSkinType.Base;
            hero.MovingEnabled = true;
            hero.PolymorphicEnambled = false;
            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
            hero.SetWeapon(oldWeapon, false);
            HexManager.Instance.RemoveUsedArea(usedArea);
        }
    }
}
