/*
 * Perk that places a turret at the hero's position, arms it with an M60, and destroys that same
 * turret at finish.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Turret : IPerkHandler
    {
        public bool IsActive => true;

        private TurretController turret;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            turret = TdManager.Instance.InstantiateTurret(hero.transform.position.XZ());
            // The null-conditional call skips arming when no turret was created.
            turret?.SetWeapon(WeaponType.M60, false);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.DestroyTurret(turret);
        }
    }
}
