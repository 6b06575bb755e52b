/*
 * Static helpers that map weapon types to localization keys and localized text, and tell which
 * zombie types are bosses.
 */
using UnityEngine;

public static class GameStatisticTools
{
    /// <summary>
    /// A type with no case here, such as None, logs an error and falls back to the pistol key.
    /// </summary>
    public static LocalizationKey WeaponTypeToLocalizationKey(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.Pistol: return LocalizationKey.WEAPON_PISTOL;
            case WeaponType.Revolver: return LocalizationKey.WEAPON_REVOLVER;
            case WeaponType.Uzi: return LocalizationKey.WEAPON_UZI;
            case WeaponType.Shotgun: return LocalizationKey.WEAPON_SHOTGUN;
            case WeaponType.Crossbow: return LocalizationKey.WEAPON_CROSSBOW;
            case WeaponType.Plasmagun: return LocalizationKey.WEAPON_PLASMAGUN;
            case WeaponType.Pipyakagun: return LocalizationKey.WEAPON_PIPYAKAGUN;
            case WeaponType.Flaregun: return LocalizationKey.WEAPON_ROCKET_LAUNCHER;
            case WeaponType.Volcano: return LocalizationKey.WEAPON_VOLCANO;
            case WeaponType.Spreadgun: return LocalizationKey.WEAPON_SPREADGUN;
            case WeaponType.M16: return LocalizationKey.WEAPON_M16;
            case WeaponType.M60: return LocalizationKey.WEAPON_M60;
            case WeaponType.Razorgun: return LocalizationKey.WEAPON_RAZORGUN;
            case WeaponType.Tesla: return LocalizationKey.WEAPON_TESLA;
        }
        Debug.LogError("Wrong localizationKey " + type);
        return LocalizationKey.WEAPON_PISTOL;
    }

    public static string WeaponTypeToLocalizedString(WeaponType type)
    {
        // Resolves the key through the localization manager.
        return AutoSingletonBehaviour<LocalizationManager>.Instance.Get(WeaponTypeToLocalizationKey(type));
    }

    /// <summary>
    /// Extension used by the statistics manager to pick boss money per kill and to queue the
    /// boss-kill announcement; only the six listed types are bosses.
    /// </summary>
    public static bool IsZombieTypeBoss(this ZombieType type)
    {
        switch (type)
        {
            case ZombieType.BigdumbBoss:
            case ZombieType.BigBoss:
            case ZombieType.TwoheadedBoss:
            case ZombieType.FlyingBoss:
            case ZombieType.RhinoBoss:
            case ZombieType.DinosaurBoss: return true;
        }

        return false;
    }
}
