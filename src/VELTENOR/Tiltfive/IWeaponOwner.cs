/*
 * An owner holding a weapon, which can be set to a type, optionally timed.
 */
namespace VELTENOR.Tiltfive {
  public interface IWeaponOwner {
    bool IsWeaponTimed { get; }
    WeaponController GetWeapon();
    void SetWeapon(WeaponType type, bool timed = false);
  }
}
