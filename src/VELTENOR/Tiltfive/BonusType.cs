/*
 * Lists pickup bonuses with explicit values: Hp and Xp at 0 and 1, four runes from 2 to 5, and
 * weapons from 6 to 19.
 */
namespace VELTENOR.Tiltfive {
  public enum BonusType {
    Hp = 0,
    Xp = 1,
    RuneDoubleDamage = 2,
    RuneRegen = 3,
    RuneHaste = 4,
    RuneInvisibility = 5,
    WeaponPistol = 6,
    WeaponRevolver = 7,
    WeaponUzi = 8,
    WeaponShotgun = 9,
    WeaponCrossbow = 10,
    WeaponPlasmagun = 11,
    WeaponPipyakagun = 12,
    WeaponFlaregun = 13,
    WeaponVolcano = 14,
    WeaponSpreadgun = 15,
    WeaponM16 = 16,
    WeaponM60 = 17,
    WeaponRazorgun = 18,
    WeaponTesla = 19,
  }
}
