/*
 * Contracts for objects exposing a settable weapon owner, and for removing a turret from an owner.
 */
using VELTENOR.Entities;

namespace PerkHandlers
{
    public interface IWeaponTimed
    {
        IWeaponOwner WeaponOwner { get; set; }
    }

    public interface IUpgradeTurretWeaponTimed
    {
        void RemoveTurret(IWeaponOwner weaponOwner);
    }
}
