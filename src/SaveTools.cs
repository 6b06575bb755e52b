/*
 * Static front for the SaveManager prefs store that lets callers use PrefsKey values instead of
 * strings: every accessor turns the key into its enum name through prefsKeyNames and forwards to
 * SaveManager.Instance.Prefs. On top of the plain getters and setters sit read-modify-write
 * helpers that add to a value or keep the larger one, the version checks SaveManager uses after
 * each load, and switch tables that pick the statistics key for a zombie, weapon, perk or game
 * mode. Setters don't call Save; persisting goes through Save, which also raises OnBeforeSave.
 */
using UnityEngine;
using PrefsSetFunc = System.Func<bool>;

public static class SaveTools
{
	/// Saving prefs
	public static void Save()
	{
        // Goes through SaveManager rather than Prefs directly so that OnBeforeSave subscribers
        // write their values before Prefs.Save runs.
        AutoSingletonBehaviour<SaveManager>.Instance.Save();
    }

	/// Loading prefs
	public static void Load()
	{
        // Also raises OnAfterLoad, so the version check in SaveManager runs again after every
        // reload.
        AutoSingletonBehaviour<SaveManager>.Instance.Load();
    }

	/// Removing data associated with key from preferences
	public static void DeleteKey(PrefsKey key) 
    { 
        // Like every accessor here, the enum value indexes prefsKeyNames, so the stored key is the
        // enum member's name.
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.DeleteKey(prefsKeyNames[(int)key]); 
    }
	
    public static bool HasKey(PrefsKey key) 
    { 
        // Use this to tell a missing key apart from a stored value equal to the default passed to
        // a getter.
        return AutoSingletonBehaviour<SaveManager>.Instance.Prefs.HasKey(prefsKeyNames[(int)key]); 
    }

    // Gets
	public static float GetFloat(PrefsKey key, float defaultValue = 0.0f) 
    {
        // defaultValue is handed to Prefs for a key that holds nothing; AddFloat and
        // SetFloatIfGreater rely on the 0 default.
        return AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetFloat(prefsKeyNames[(int)key], defaultValue);
    }

    public static int GetInt(PrefsKey key, int defaultValue = 0)
    {
        // The 0 default is what IsFirstRun, AddInt and SetIntIfGreater work with for a key that
        // has never been written.
        return AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(prefsKeyNames[(int)key], defaultValue);
    }

    public static bool GetBool(PrefsKey key, bool defaultValue = false) 
    {
        // Defaults to false, the same default BoolPrefsComponent uses with its raw string key.
        return AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetBool(prefsKeyNames[(int)key], defaultValue);
    }

    public static string GetString(PrefsKey key, string defaultValue = "") 
    {
        // Defaults to the empty string rather than null.
        return AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetString(prefsKeyNames[(int)key], defaultValue);
    }

    // Sets
    public static void SetFloat(PrefsKey key, float value)
    {
        // Writes through Prefs only and does not call Save.
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.SetFloat(prefsKeyNames[(int)key], value);
    }

    public static void SetInt(PrefsKey key, int value)
    {
        // SaveManager's after-load handler writes the version and first-run settings through this
        // method.
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.SetInt(prefsKeyNames[(int)key], value);
    }

    public static void SetBool(PrefsKey key, bool value) 
    {
        // Stores a bool under the enum name; how it is encoded is left to the IPrefs
        // implementation.
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.SetBool(prefsKeyNames[(int)key], value);
    }
    
    public static void SetString(PrefsKey key, string value) 
    {
        // A null value is passed on to Prefs unchanged.
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.SetString(prefsKeyNames[(int)key], value);
    }

    // Add just SetFloat(GetFloat(...)+value)
	public static void AddFloat(PrefsKey key, float value) 
	{
		// A zero delta skips the write, so a key that was never stored stays absent.
		if (value != 0f) 
		{
            // A missing key reads as 0, so adding 2.5 to it stores 2.5.
            SetFloat(key, GetFloat(key) + value);
		}
	}

    // Add just SetInt(GetInt(...)+value)
	public static void AddInt(PrefsKey key, int value) 
	{
		// Same zero check as AddFloat: AddInt(key, 0) never creates the key.
		if (value != 0) 
		{
            // Stored 7 plus -3 stores 4; a sum past int.MaxValue wraps to a negative number in
            // C#'s default unchecked arithmetic.
            SetInt(key, GetInt(key) + value);
		}
	}

    /// <summary>
    /// Keeps a running maximum: the value is written only when strictly greater than the stored
    /// one, so ties leave the key as it is.
    /// </summary>
    public static void SetFloatIfGreater(PrefsKey key, float value) 
    {
        // The lambda captures key and value and reads the stored value only when SetFloat calls
        // it.
        SetFloat(key, value, () => value > GetFloat(key));
    }

    /// <summary>
    /// With 120 stored, 150 is written and 120 or 100 is not; on a missing key, which reads as 0,
    /// zero and negative values are never stored.
    /// </summary>
    public static void SetIntIfGreater(PrefsKey key, int value) 
    {
        SetInt(key, value, () => value > GetInt(key));
    }

    /// <summary>
    /// Calls pred exactly once and writes only when it returns true; the predicate may read the
    /// same key, as SetFloatIfGreater's does.
    /// </summary>
    public static void SetFloat(PrefsKey key, float value, PrefsSetFunc pred)
    {
        // A predicate that throws propagates before anything is written.
        if (pred()) 
        {
            SetFloat(key, value);
        }
    }

    /// <summary>
    /// The extra predicate parameter is what separates this overload from the plain two-argument
    /// SetInt.
    /// </summary>
    public static void SetInt(PrefsKey key, int value, PrefsSetFunc pred)
    {
        // The value is written exactly as passed; pred only decides whether the write happens.
        if (pred()) 
        {
            SetInt(key, value);
        }
    }

    /// <summary>
    /// True only while all four version keys read 0, as in a store that has never been stamped;
    /// SaveManager reads it before writing the version.
    /// </summary>
    public static bool IsFirstRun { get { return GetInt(PrefsKey.Version_Major) == 0 && GetInt(PrefsKey.Version_Minor) == 0 && GetInt(PrefsKey.Version_Micro) == 0 && GetInt(PrefsKey.Version_Build) == 0; } }
    /// <summary>
    /// The version counts as new when it differs from Versions (0.0.0 build 3894), the version
    /// SaveManager writes after the reset.
    /// </summary>
    public static bool IsNewVersion { get { return GetInt(PrefsKey.Version_Major) != Versions.major || GetInt(PrefsKey.Version_Minor) != Versions.minor || GetInt(PrefsKey.Version_Micro) != Versions.micro || GetInt(PrefsKey.Version_Build) != Versions.build; } }

    /// <summary>
    /// Maps a zombie type to the kill counter it adds to.
    /// </summary>
    public static PrefsKey ZombieTypeToPrefsKey(ZombieType type)
    {
        switch (type)
        {
            // These five types fall through to one shared generic kill counter.
            case ZombieType.Easy:
            case ZombieType.Bomberman:
            case ZombieType.Woman:
            case ZombieType.Runner:
            // BigdumbBoss counts toward the generic zombie kills rather than a boss counter of its
            // own.
            case ZombieType.BigdumbBoss: return PrefsKey.Stats_Kills_Zombie;

            // Each of the remaining bosses keeps its own counter.
            case ZombieType.BigBoss: return PrefsKey.Stats_Kills_Dongerino;
            case ZombieType.Boss: return PrefsKey.Stats_Kills_Fat;
            case ZombieType.RhinoBoss: return PrefsKey.Stats_Kills_Crusherhinos;
            case ZombieType.DinosaurBoss: return PrefsKey.Stats_Kills_Dinosaurs;
            case ZombieType.FlyingBoss: return PrefsKey.Stats_Kills_Aliens;
            case ZombieType.TwoheadedBoss: return PrefsKey.Stats_Kills_Twoheaded;

            // Unknown types log an error and still return a key, Default_Unused, so a caller
            // updating a stat writes there instead of throwing.
            default:
                Debug.LogError("Wrong zombie " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// One counter per weapon, each named after the weapon.
    /// </summary>
    public static PrefsKey WeaponTypeToPrefsKey(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.Pistol: return PrefsKey.Stats_Weapons_Pistol;
            case WeaponType.Revolver: return PrefsKey.Stats_Weapons_Revolver;
            case WeaponType.Uzi: return PrefsKey.Stats_Weapons_Uzi;
            case WeaponType.Shotgun: return PrefsKey.Stats_Weapons_Shotgun;
            case WeaponType.Crossbow: return PrefsKey.Stats_Weapons_Crossbow;
            case WeaponType.Plasmagun: return PrefsKey.Stats_Weapons_Plasmagun;
            case WeaponType.Pipyakagun: return PrefsKey.Stats_Weapons_Pipyakagun;
            case WeaponType.Flaregun: return PrefsKey.Stats_Weapons_Flaregun;
            case WeaponType.Volcano: return PrefsKey.Stats_Weapons_Volcano;
            case WeaponType.Spreadgun: return PrefsKey.Stats_Weapons_Spreadgun;
            case WeaponType.M16: return PrefsKey.Stats_Weapons_M16;
            case WeaponType.M60: return PrefsKey.Stats_Weapons_M60;
            case WeaponType.Razorgun: return PrefsKey.Stats_Weapons_Razorgun;
            case WeaponType.Tesla: return PrefsKey.Stats_Weapons_Tesla;

            // As with zombies, a type missing from this table lands on Default_Unused after an
            // error log.
            default:
                Debug.LogError("Wrong Weapon " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// Each perk maps to the Stats_Perks_ key of the same name; a new PerkType needs its own case
    /// here or its stats fall to Default_Unused.
    /// </summary>
    public static PrefsKey PerkTypeToPrefsKey(PerkType type)
    {
        switch (type)
        {
            case PerkType.FastLoader: return PrefsKey.Stats_Perks_FastLoader;
            case PerkType.FatalLottery: return PrefsKey.Stats_Perks_FatalLottery;
            case PerkType.ExtendedAmmobox: return PrefsKey.Stats_Perks_ExtendedAmmobox;
            case PerkType.AnxiousLoader: return PrefsKey.Stats_Perks_AnxiousLoader;
            case PerkType.FinalRevenge: return PrefsKey.Stats_Perks_FinalRevenge;
            case PerkType.GrimDeal: return PrefsKey.Stats_Perks_GrimDeal;
            case PerkType.Dodger: return PrefsKey.Stats_Perks_Dodger;
            case PerkType.Highlander: return PrefsKey.Stats_Perks_Highlander;
            case PerkType.Ninja: return PrefsKey.Stats_Perks_Ninja;
            case PerkType.Regeneration: return PrefsKey.Stats_Perks_Regeneration;
            case PerkType.HotTempered: return PrefsKey.Stats_Perks_HotTempered;
            case PerkType.Unstoppable: return PrefsKey.Stats_Perks_Unstoppable;
            case PerkType.Untouchable: return PrefsKey.Stats_Perks_Untouchable;
            case PerkType.TheEnd: return PrefsKey.Stats_Perks_TheEnd;
            case PerkType.DeadlyTouch: return PrefsKey.Stats_Perks_DeadlyTouch;
            case PerkType.BurningPhoenix: return PrefsKey.Stats_Perks_BurningPhoenix;
            case PerkType.SwordMaster: return PrefsKey.Stats_Perks_SwordMaster;
            case PerkType.Freezer: return PrefsKey.Stats_Perks_Freezer;
            case PerkType.NukeDamage: return PrefsKey.Stats_Perks_NukeDamage;
            case PerkType.FreezingBullets: return PrefsKey.Stats_Perks_FreezingBullets;

            case PerkType.WindRose: return PrefsKey.Stats_Perks_WindRose;
            case PerkType.Miner: return PrefsKey.Stats_Perks_Miner;
            case PerkType.Heavyload: return PrefsKey.Stats_Perks_Heavyload;
            case PerkType.Lightweight: return PrefsKey.Stats_Perks_Lightweight;
            case PerkType.Minesweeper: return PrefsKey.Stats_Perks_Minesweeper;
            case PerkType.Doppelganger: return PrefsKey.Stats_Perks_Doppelganger;
            case PerkType.Scarebomb: return PrefsKey.Stats_Perks_Scarebomb;
            case PerkType.Doomed: return PrefsKey.Stats_Perks_Doomed;
            case PerkType.BarrelGreaser: return PrefsKey.Stats_Perks_BarrelGreaser;
            case PerkType.FastMetabolism: return PrefsKey.Stats_Perks_FastMetabolism;
            case PerkType.SlowMetabolism: return PrefsKey.Stats_Perks_SlowMetabolism;
            case PerkType.BreathingRoom: return PrefsKey.Stats_Perks_BreathingRoom;
            case PerkType.Invisible: return PrefsKey.Stats_Perks_Invisible;
            case PerkType.InfernalContract: return PrefsKey.Stats_Perks_InfernalContract;
            case PerkType.ExpBooster: return PrefsKey.Stats_Perks_ExpBooster;
            case PerkType.NoFate: return PrefsKey.Stats_Perks_NoFate;
            case PerkType.Pyrokinetic: return PrefsKey.Stats_Perks_Pyrokinetic;
            case PerkType.PiercingBullets: return PrefsKey.Stats_Perks_PiercingBullets;
            case PerkType.RandomWeapon: return PrefsKey.Stats_Perks_RandomWeapon;
            case PerkType.RandomBullets: return PrefsKey.Stats_Perks_RandomBullets;
            case PerkType.HardBones: return PrefsKey.Stats_Perks_HardBones;
            case PerkType.Hexawall: return PrefsKey.Stats_Perks_Hexawall;
            case PerkType.Hexahole: return PrefsKey.Stats_Perks_Hexahole;
            case PerkType.Hexapit: return PrefsKey.Stats_Perks_Hexapit;
            case PerkType.Hexaring: return PrefsKey.Stats_Perks_Hexaring;
            case PerkType.RainbowBlast: return PrefsKey.Stats_Perks_RainbowBlast;
            case PerkType.FateDices: return PrefsKey.Stats_Perks_FateDices;
            case PerkType.Timelapse: return PrefsKey.Stats_Perks_Timelapse;
            case PerkType.BloodyBullets: return PrefsKey.Stats_Perks_BloodyBullets;
            case PerkType.SmallHexawave: return PrefsKey.Stats_Perks_SmallHexawave;
            case PerkType.RamboRage: return PrefsKey.Stats_Perks_RamboRage;
            case PerkType.ArenaClean: return PrefsKey.Stats_Perks_ArenaClean;
            case PerkType.Healer: return PrefsKey.Stats_Perks_Healer;
            case PerkType.AirStrike: return PrefsKey.Stats_Perks_AirStrike;
            case PerkType.UziTimed: return PrefsKey.Stats_Perks_UziTimed;
            case PerkType.CrossbowTimed: return PrefsKey.Stats_Perks_CrossbowTimed;
            case PerkType.PlasmagunTimed: return PrefsKey.Stats_Perks_PlasmagunTimed;
            case PerkType.PipyakagunTimed: return PrefsKey.Stats_Perks_PipyakagunTimed;
            case PerkType.FlaregunTimed: return PrefsKey.Stats_Perks_FlaregunTimed;
            case PerkType.VolcanoTimed: return PrefsKey.Stats_Perks_VolcanoTimed;
            case PerkType.SpreadgunTimed: return PrefsKey.Stats_Perks_SpreadgunTimed;
            case PerkType.M16Timed: return PrefsKey.Stats_Perks_M16Timed;
            case PerkType.M60Timed: return PrefsKey.Stats_Perks_M60Timed;
            case PerkType.FlagShield: return PrefsKey.Stats_Perks_FlagShield;
            case PerkType.ReloadTurrets: return PrefsKey.Stats_Perks_ReloadTurrets;
            case PerkType.UpgradeTurrets: return PrefsKey.Stats_Perks_UpgradeTurrets;
            case PerkType.UpgradeTurretsUziTimed: return PrefsKey.Stats_Perks_UpgradeTurretsUziTimed;
            case PerkType.UpgradeTurretsCrossbowTimed: return PrefsKey.Stats_Perks_UpgradeTurretsCrossbowTimed;
            case PerkType.UpgradeTurretsPlasmagunTimed: return PrefsKey.Stats_Perks_UpgradeTurretsPlasmagunTimed;
            case PerkType.UpgradeTurretsPipyakagunTimed: return PrefsKey.Stats_Perks_UpgradeTurretsPipyakagunTimed;
            case PerkType.UpgradeTurretsFlaregunTimed: return PrefsKey.Stats_Perks_UpgradeTurretsFlaregunTimed;
            case PerkType.UpgradeTurretsVolcanoTimed: return PrefsKey.Stats_Perks_UpgradeTurretsVolcanoTimed;
            case PerkType.UpgradeTurretsSpreadgunTimed: return PrefsKey.Stats_Perks_UpgradeTurretsSpreadgunTimed;
            case PerkType.UpgradeTurretsM16Timed: return PrefsKey.Stats_Perks_UpgradeTurretsM16Timed;
            case PerkType.UpgradeTurretsM60Timed: return PrefsKey.Stats_Perks_UpgradeTurretsM60Timed;
            case PerkType.ExpensiveSell: return PrefsKey.Stats_Perks_ExpensiveSell;
            case PerkType.GiveTurretMoney: return PrefsKey.Stats_Perks_GiveTurretMoney;
            case PerkType.FreeTurret: return PrefsKey.Stats_Perks_FreeTurret;
            case PerkType.FreeMoney: return PrefsKey.Stats_Perks_FreeMoney;
            case PerkType.FlagMoat: return PrefsKey.Stats_Perks_FlagMoat;
            case PerkType.AllHealed: return PrefsKey.Stats_Perks_AllHealed;
            case PerkType.FriendHealer: return PrefsKey.Stats_Perks_FriendHealer;
            case PerkType.Transplantation: return PrefsKey.Stats_Perks_Transplantation;
            case PerkType.Tank: return PrefsKey.Stats_Perks_Tank;
            case PerkType.ArmyOfOne: return PrefsKey.Stats_Perks_ArmyOfOne;
            case PerkType.InstantRevive: return PrefsKey.Stats_Perks_InstantRevive;
            case PerkType.BloodTransfusion: return PrefsKey.Stats_Perks_BloodTransfusion;
            case PerkType.LifeStealer: return PrefsKey.Stats_Perks_LifeStealer;
            case PerkType.CoopUziTimed: return PrefsKey.Stats_Perks_CoopUziTimed;
            case PerkType.CoopCrossbowTimed: return PrefsKey.Stats_Perks_CoopCrossbowTimed;
            case PerkType.CoopPlasmagunTimed: return PrefsKey.Stats_Perks_CoopPlasmagunTimed;
            case PerkType.CoopPipyakagunTimed: return PrefsKey.Stats_Perks_CoopPipyakagunTimed;
            case PerkType.CoopFlaregunTimed: return PrefsKey.Stats_Perks_CoopFlaregunTimed;
            case PerkType.CoopVolcanoTimed: return PrefsKey.Stats_Perks_CoopVolcanoTimed;
            case PerkType.CoopSpreadgunTimed: return PrefsKey.Stats_Perks_CoopSpreadgunTimed;
            case PerkType.CoopM16Timed: return PrefsKey.Stats_Perks_CoopM16Timed;
            case PerkType.CoopM60Timed: return PrefsKey.Stats_Perks_CoopM60Timed;
            case PerkType.ShuffleWeapons: return PrefsKey.Stats_Perks_ShuffleWeapons;
            case PerkType.SpeedForHealth: return PrefsKey.Stats_Perks_SpeedForHealth;
            case PerkType.DamageForHealth: return PrefsKey.Stats_Perks_DamageForHealth;
            case PerkType.BadBurningPhoenix: return PrefsKey.Stats_Perks_BadBurningPhoenix;
            case PerkType.GoodBurningPhoenix: return PrefsKey.Stats_Perks_GoodBurningPhoenix;
            case PerkType.BossBurningPhoenix: return PrefsKey.Stats_Perks_BossBurningPhoenix;
            case PerkType.Bullseye: return PrefsKey.Stats_Perks_Bullseye;
            case PerkType.StandingGun: return PrefsKey.Stats_Perks_StandingGun;
            case PerkType.Turret: return PrefsKey.Stats_Perks_Turret;
            case PerkType.DongerinoTouch: return PrefsKey.Stats_Perks_DongerinoTouch;
            case PerkType.WaveNorth: return PrefsKey.Stats_Perks_WaveNorth;
            case PerkType.WaveSouth: return PrefsKey.Stats_Perks_WaveSouth;
            case PerkType.WaveWest: return PrefsKey.Stats_Perks_WaveWest;
            case PerkType.WaveEast: return PrefsKey.Stats_Perks_WaveEast;

            // The error message names the value, so an unmapped perk shows up in the log by name.
            default:
                Debug.LogError("Wrong Perk " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// Picks the highscore key for Survival, Td or Coop; any other mode logs an error and gets
    /// Default_Unused.
    /// </summary>
    public static PrefsKey HiscoreToPrefsKey(ModeType type)
    {
        switch (type)
        {
            case ModeType.Survival: return PrefsKey.Stats_Survival_Highscore;
            case ModeType.Td: return PrefsKey.Stats_TD_Highscore;
            case ModeType.Coop: return PrefsKey.Stats_Coop_Highscore;

            default:
                Debug.LogError("Wrong Mode " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// These keys have no Stats_ prefix, unlike the highscore and best-time keys.
    /// </summary>
    public static PrefsKey BestXpToPrefsKey(ModeType type)
    {
        switch (type)
        {
            case ModeType.Survival: return PrefsKey.Survival_BestXp;
            case ModeType.Td: return PrefsKey.TD_BestXp;
            case ModeType.Coop: return PrefsKey.Coop_BestXp;

            default:
                Debug.LogError("Wrong Mode " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// Same three modes and fallback as HiscoreToPrefsKey, for best times.
    /// </summary>
    public static PrefsKey BestTimeToPrefsKey(ModeType type)
    {
        switch (type)
        {
            case ModeType.Survival: return PrefsKey.Stats_Survival_BestTime;
            case ModeType.Td: return PrefsKey.Stats_TD_BestTime;
            case ModeType.Coop: return PrefsKey.Stats_Coop_BestTime;

            default:
                Debug.LogError("Wrong Mode " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// Wave keys, like the best-XP keys, sit outside the Stats_ prefix.
    /// </summary>
    public static PrefsKey WavesToPrefsKey(ModeType type)
    {
        switch (type)
        {
            case ModeType.Survival: return PrefsKey.Survival_Waves;
            case ModeType.Td: return PrefsKey.TD_Waves;
            case ModeType.Coop: return PrefsKey.Coop_Waves;

            default:
                Debug.LogError("Wrong Mode " + type);
                return PrefsKey.Default_Unused;
        }
    }

    /// <summary>
    /// Enum.GetNames orders names by underlying value, so indexing by (int)key finds the right name
    /// only while PrefsKey runs 0, 1, 2 and on with no gaps or repeats; a value outside that range
    /// throws IndexOutOfRangeException. The array is built once when the class is first used.
    /// </summary>
    private static string[] prefsKeyNames = System.Enum.GetNames(typeof(PrefsKey));
}
