/*
 * Moves every alive turret's weapon one step up a fixed ladder when the perk starts: Pistol or
 * Revolver to Uzi, Uzi or Shotgun to Flaregun, Flaregun or Crossbow to M16, M16 to M60, and M60 to
 * Volcano. Any other type, Volcano included, stays as it is.
 */
namespace PerkHandlers
{
    public class UpgradeTurrets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var turret in SceneSingletonBehaviour<TdManager>.Instance.AliveTurrets)
            {
                var type = turret.GetWeapon().Type;
                // The else-if chain moves each turret at most one step per use, e.g. an Uzi
                // becomes a Flaregun, not an M16.
                if (type == WeaponType.Pistol || type == WeaponType.Revolver)
                {
                    turret.SetWeapon(WeaponType.Uzi, false);
                }
                else if (type == WeaponType.Uzi || type == WeaponType.Shotgun)
                {
                    turret.SetWeapon(WeaponType.Flaregun, false);
                }
                else if (type == WeaponType.Flaregun || type == WeaponType.Crossbow)
                {
                    turret.SetWeapon(WeaponType.M16, false);
                }
                else if (type == WeaponType.M16)
                {
                    turret.SetWeapon(WeaponType.M60, false);
                }
                else if (type == WeaponType.M60)
                {
                    turret.SetWeapon(WeaponType.Volcano, false);
                }
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
