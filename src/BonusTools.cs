/// <summary>
/// Converts between weapon bonus types and weapon types with two switches that mirror each other
/// case for case, so a weapon bonus converted to a weapon and back comes out unchanged. A new
/// weapon needs a case in both methods, otherwise it falls to the default branch.
/// </summary>
public static class BonusTools
{
    /// <summary>
    /// Used by weapon pickups and by the manager's random weapon query.
    /// </summary>
    public static WeaponType ConvertBonusToWeapon(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.WeaponPistol:
                return WeaponType.Pistol;
            case BonusType.WeaponRevolver:
                return WeaponType.Revolver;
            case BonusType.WeaponUzi:
                return WeaponType.Uzi;
            case BonusType.WeaponShotgun:
                return WeaponType.Shotgun;
            case BonusType.WeaponCrossbow:
                return WeaponType.Crossbow;
            case BonusType.WeaponPlasmagun:
                return WeaponType.Plasmagun;
            case BonusType.WeaponPipyakagun:
                return WeaponType.Pipyakagun;
            case BonusType.WeaponFlaregun:
                return WeaponType.Flaregun;
            case BonusType.WeaponVolcano:
                return WeaponType.Volcano;
            case BonusType.WeaponSpreadgun:
                return WeaponType.Spreadgun;
            case BonusType.WeaponM16:
                return WeaponType.M16;
            case BonusType.WeaponM60:
                return WeaponType.M60;
            case BonusType.WeaponRazorgun:
                return WeaponType.Razorgun;
            case BonusType.WeaponTesla:
                return WeaponType.Tesla;
            // Health bonuses, runes and any other bonus without a case return WeaponType.None.
            default:
                return WeaponType.None;
        }
    }

    /// <summary>
    /// Any weapon without a case, WeaponType.None included, maps to BonusType.Hp, so a non-weapon
    /// bonus sent through both methods comes back as Hp.
    /// </summary>
    public static BonusType ConvertWeaponToBonus(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.Pistol:
                return BonusType.WeaponPistol;
            case WeaponType.Revolver:
                return BonusType.WeaponRevolver;
            case WeaponType.Uzi:
                return BonusType.WeaponUzi;
            case WeaponType.Shotgun:
                return BonusType.WeaponShotgun;
            case WeaponType.Crossbow:
                return BonusType.WeaponCrossbow;
            case WeaponType.Plasmagun:
                return BonusType.WeaponPlasmagun;
            case WeaponType.Pipyakagun:
                return BonusType.WeaponPipyakagun;
            case WeaponType.Flaregun:
                return BonusType.WeaponFlaregun;
            case WeaponType.Volcano:
                return BonusType.WeaponVolcano;
            case WeaponType.Spreadgun:
                return BonusType.WeaponSpreadgun;
            case WeaponType.M16:
                return BonusType.WeaponM16;
            case WeaponType.M60:
                return BonusType.WeaponM60;
            case WeaponType.Razorgun:
                return BonusType.WeaponRazorgun;
            case WeaponType.Tesla:
                return BonusType.WeaponTesla;
            default:
                return BonusType.Hp;
        }
    }
}
