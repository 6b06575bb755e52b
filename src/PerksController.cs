/*
 * Manages the perks of one player. It filters the shared config into pools that the current mode
 * allows and starts perks through handlers. Timed perks go into a capped active list, which is
 * ticked each frame and shown on a row of HUD panels. Init must run before anything that touches
 * the HUD, because the HUD is only created there. SetGameMode or Reset must run before the pools
 * are used: each rebuilds supportedPerks first and derives the random and restorable pools from
 * it. Panel i always describes activePerks[i], so the places that change the list refresh the HUD
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class PerksController
{
    [Header("Config")]
    [SerializeField]
    private PerksConfig config = null;

    [Header("Prefab")]
    [SerializeField]
    private PerksHud hudPrefab = null;

    /// <summary>
    /// Cap on stored timed perks. When a new timed perk arrives at the cap, the oldest entry (index
    /// 0) is finished to make room.
    /// </summary>
    [SerializeField, CustomAttributes.Positive]
    private int maxActivePerks = 1;

    [Header("AudioClips")]
    [SerializeField]
    private AudioClip activateAudioClip = null;

    [SerializeField]
    private AudioClip deactivateAudioClip = null;

    [Header("Tags")]
    [SerializeField, CustomAttributes.TagAsString]
    private string hudTag = "";

    public PerksConfig Config => config;


    /// <summary>
    /// Running timed perks, oldest first. Entry i is drawn on hud.Panel[i]. Entries are only added
    /// in the private UsePerk, which first removes any entry of the same type or class, so at most
    /// one entry per class exists.
    /// </summary>
    private List<ActivePerk> activePerks = new List<ActivePerk>();

    /// <summary>
    /// Perks the current mode allows. Entries are removed when UsePerk is called with
    /// removeAfterUse, and come back through RestorePerks or a rebuild.
    /// </summary>
    private List<PerkConfig> supportedPerks = new List<PerkConfig>();

    /// <summary>
    /// Perks from supportedPerks flagged Random, captured when the pools were last rebuilt. Later
    /// removals from supportedPerks do not shrink this pool.
    /// </summary>
    private List<PerkConfig> randomPerks = new List<PerkConfig>();

    /// <summary>
    /// Perks from supportedPerks flagged Restorable. These are the only ones RestorePerks can put
    /// back.
    /// </summary>
    private List<PerkConfig> restorablePerks = new List<PerkConfig>();

    private PerksHud hud = null;

    /// <summary>
    /// Scales configured durations, both for perks started later and, through the setter, for perks
    /// already running. Reset puts it back to 1.
    /// </summary>
    private float durationMultiplier = 1.0f;

    /// <summary>
    /// Flag value that is bitwise ANDed with each perk's ModeType when the supported pool is built.
    /// </summary>
    private PerkModeType modeType;

    //-------------------------------------------------------------------------
    public float DurationMultiplier
    {
        get => durationMultiplier;
        // Each active perk's duration is recomputed from its base config Duration, not from its
        // current value, so repeated sets do not compound. For a 10 s perk, setting 1.5 and then 2
        // gives 20 s, not 30 s.
        set
        {
            durationMultiplier = value;
            foreach (var activePerk in activePerks)
            {
                activePerk.Duration = activePerk.Info.Duration * durationMultiplier;
            }
        }
    }

    //-------------------------------------------------------------------------
    public void Init()
    {
        // The HUD is parented under the scene object carrying hudTag. That object must exist when
        // Init runs, since .transform is read straight off the lookup result.
        Transform hudRoot = GameObject.FindGameObjectWithTag(hudTag).transform;
        hud = UnityEngine.Object.Instantiate(hudPrefab, hudRoot, false);
    }

    //-------------------------------------------------------------------------
    public void Update(float deltaTime)
    {
        // Walks backwards so that RemoveAt(i) only shifts entries that have already been visited.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            // A false return means this perk is over and must leave the list.
            bool active = activePerks[i].Update(deltaTime);
            if (active)
            {
                // The icon drains as the perk progresses. At Progress 0.25, fillAmount is 0.75.
                hud.Panel[i].Icon.fillAmount = 1.0f - activePerks[i].Progress;
            }
            else
            {
                // An expired perk plays the deactivate sound and is removed. The HUD is then
                // redrawn because every later panel now shifts down by one.
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    //-------------------------------------------------------------------------
    public void SetGameMode(ModeType mode)
    {
        // Maps the game mode to the perk-mode flag. An unknown mode gets default(PerkModeType),
        // which is 0. ANDing 0 with any perk's ModeType gives 0, so the pools built next end up
        // empty.
        switch (mode)
        {
            case ModeType.Survival:
                modeType = PerkModeType.Survival;
                break;
            case ModeType.Td:
                modeType = PerkModeType.Td;
                break;
            case ModeType.Coop:
                modeType = PerkModeType.Coop;
                break;
            default:
                Debug.LogWarning($"Unsupported mode{mode}");
                modeType = default(PerkModeType);
                break;
        }
        // Order matters: the random and restorable pools are filtered from supportedPerks, so it
        // has to be rebuilt first.
        ResetSupportedPerks();
        ResetRandomPerks();
        ResetRestorablePerks();
    }

    //-------------------------------------------------------------------------
    public void Reset()
    {
        // Each running perk gets Finish before the list is cleared. Iterating backwards matches
        // the order used everywhere else.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            activePerks[i].Finish();
        }

        activePerks.Clear();

        ResetSupportedPerks();
        ResetRandomPerks();
        ResetRestorablePerks();

        // The HUD is reset as a whole rather than redrawn from the now empty list.
        hud.Reset();

        // Sets the field directly. Going through the setter would only loop over an active list
        // that is already empty.
        durationMultiplier = 1.0f;
    }

    //-------------------------------------------------------------------------
    public void UsePerk(HeroController hero, PerkType type, bool removeAfterUse)
    {
        // The lookup uses the full config, not supportedPerks, so a perk already removed from the
        // pool can still be used. The type must exist in config.Perks; otherwise index is -1 and
        // the array access throws.
        int index = Array.FindIndex(config.Perks, value => value.Type == type);
        UsePerk(hero, config.Perks[index]);

        if (removeAfterUse)
        {
            // Drops every entry of this type from the supported pool. FillArrayOfSupportedPerks
            // will not offer it until RestorePerks or a pool rebuild; randomPerks keeps it.
            supportedPerks.RemoveAll(value => value.Type == type);
        }

        UpdateHudIcons();
    }

    //-------------------------------------------------------------------------
    public void UseRandomPerk(HeroController hero)
    {
        // With an empty random pool the call does nothing.
        if (randomPerks.Count > 0)
        {
            // The int overload of Random.Range excludes the upper bound, so index falls in [0,
            // Count).
            int index = UnityEngine.Random.Range(0, randomPerks.Count);
            UsePerk(hero, randomPerks[index]);
        }
    }

    //-------------------------------------------------------------------------
    public void RestorePerks()
    {
        // A restorable perk is added back only if it is neither still in supportedPerks nor
        // currently active. This avoids duplicates and keeps a running perk from being offered
        // again.
        foreach (var perk in restorablePerks)
        {
            int index = supportedPerks.FindIndex(value => value.Type == perk.Type);
            if (index < 0)
            {
                index = activePerks.FindIndex(value => value.Info.Type == perk.Type);
                if (index < 0)
                {
                    supportedPerks.Add(perk);
                }
            }
        }
    }

    //-------------------------------------------------------------------------
    public void FillArrayOfSupportedPerks(ref PerkConfig[] arrayToFill)
    {
        // If the pool has fewer entries than there are slots, it is rebuilt from config first. The
        // pool still needs at least as many distinct types as arrayToFill.Length, because the loop
        // below only advances on a type not yet chosen.
        if (supportedPerks.Count < arrayToFill.Length)
        {
            ResetSupportedPerks();
        }

        int i = 0;
        // Draws at random until the draw is a type not already in slots 0..i-1. For a pool A,B,C,D
        // and three slots, the draws B, B, D, A give [B, D, A]; the second B is rejected.
        while (i < arrayToFill.Length)
        {
            int randomIndex = UnityEngine.Random.Range(0, supportedPerks.Count);
            // The search covers only the i slots filled in this call, so whatever the caller's
            // array held before is ignored. When i is 0 the count is 0 and the result is -1, so
            // the first draw is always accepted.
            int duplcateIndex = Array.FindIndex(
                arrayToFill,
                0,
                i,
                value => value.Type == supportedPerks[randomIndex].Type
            );

            if (duplcateIndex < 0)
            {
                arrayToFill[i] = supportedPerks[randomIndex];
                ++i;
            }
        }
    }

    //-------------------------------------------------------------------------
    public void FillArrayOfRandomPerks(ref PerkConfig[] arrayToFill)
    {
        // Uses the same rejection draw over randomPerks. Unlike FillArrayOfSupportedPerks, the
        // pool is not rebuilt here, so randomPerks must already hold at least as many distinct
        // types as there are slots.
        int i = 0;
        while (i < arrayToFill.Length)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomPerks.Count);
            int duplcateIndex = Array.FindIndex(
                arrayToFill,
                0,
                i,
                value => value.Type == randomPerks[randomIndex].Type
            );

            if (duplcateIndex < 0)
            {
                arrayToFill[i] = randomPerks[randomIndex];
                ++i;
            }
        }
    }

    //-------------------------------------------------------------------------
    public void FinishActivePerks(PerkClassType type)
    {
        // Finishes and removes every active perk of the given class. Each removal plays the
        // deactivate sound and redraws the HUD.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (activePerks[i].Info.ClassType == type)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    //-------------------------------------------------------------------------
    public void FinishActivePerks(PerkType type)
    {
        // Same as the class overload, but matches the exact perk type.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (activePerks[i].Info.Type == type)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    //-------------------------------------------------------------------------
    public IPerkHandler GetActivePerkHandler(PerkClassType type)
    {
        // Searches newest first and returns the first match, or null. Since UsePerk keeps one
        // entry per class, there is at most one match.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (type == activePerks[i].Info.ClassType)
            {
                return activePerks[i].Handler;
            }
        }

        return null;
    }

    //-------------------------------------------------------------------------
    public IPerkHandler GetActivePerkHandler(PerkType type)
    {
        // Also returns null for perks with no positive finite duration, because those are never
        // stored in the list.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (type == activePerks[i].Info.Type)
            {
                return activePerks[i].Handler;
            }
        }

        return null;
    }

    //-------------------------------------------------------------------------
    public void ForceReleaseAll()
    {
        // Entries whose Duration is infinite are left running. Every other entry is advanced by
        // its whole Duration in one step and then removed, regardless of what Update returns.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (!float.IsInfinity(activePerks[i].Duration))
            {
                activePerks[i].Update(activePerks[i].Duration);
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }
    }

    //-------------------------------------------------------------------------
    private void UsePerk(HeroController hero, PerkConfig perkConfig)
    {
        // Before starting, any active perk sharing this perk's type or class is finished and
        // removed, so the new perk replaces it. This happens even when the new perk is not timed
        // and will not be stored.
        for (int i = activePerks.Count - 1; i >= 0; --i)
        {
            if (perkConfig.Type == activePerks[i].Info.Type ||
                perkConfig.ClassType == activePerks[i].Info.ClassType)
            {
                activePerks[i].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(i);
                UpdateHudIcons();
            }
        }

        // Statistics and the localized announcement run on every use, whether the perk is timed or
        // not.
        SceneSingletonBehaviour<GameStatisticManager>.Instance.AddUsingPerks(perkConfig.Type, 1);

        SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(
            AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perkConfig.NameId)
        );

        // CreateHandler falls back to an EmptyHandler, so OnStart always has an object to call.
        IPerkHandler handler = CreateHandler(perkConfig.Type);
        handler.OnStart(hero, perkConfig);

        // Only positive, finite durations are tracked. A zero, negative or infinite perk just
        // receives OnStart and is never stored, so it cannot be finished or looked up through this
        // controller.
        if (perkConfig.Duration > 0.0f && !float.IsInfinity(perkConfig.Duration))
        {
            // The cap check uses == because this is the only place entries are added, so Count
            // cannot pass the cap. With maxActivePerks 1, a new timed perk of another class evicts
            // the running one.
            if (activePerks.Count == maxActivePerks)
            {
                activePerks[0].Finish();
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(deactivateAudioClip);
                activePerks.RemoveAt(0);
            }

            // The stored duration is the base duration times the current multiplier: 8 s × 1.5 =
            // 12 s.
            activePerks.Add(
                new ActivePerk(
                    hero,
                    perkConfig,
                    handler,
                    perkConfig.Duration * durationMultiplier
                )
            );

            UpdateHudIcons();
        }

        // The activate sound plays last, after any deactivate sounds from perks that were replaced
        // or evicted.
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(activateAudioClip);
    }

    //-------------------------------------------------------------------------
    private void ResetSupportedPerks()
    {
        supportedPerks.Clear();
        for (int i = 0; i < config.Perks.Length; ++i)
        {
            // A perk is supported when its ModeType shares at least one bit with the current mode.
            if ((config.Perks[i].ModeType & modeType) != 0)
            {
                supportedPerks.Add(config.Perks[i]);
            }
        }
    }

    //-------------------------------------------------------------------------
    private void ResetRandomPerks()
    {
        randomPerks.Clear();
        for (int i = 0; i < supportedPerks.Count; ++i)
        {
            // Filters the rebuilt supported pool, so perks not allowed in this mode never enter
            // randomPerks.
            if (supportedPerks[i].Random)
            {
                randomPerks.Add(supportedPerks[i]);
            }
        }
    }

    //-------------------------------------------------------------------------
    private void ResetRestorablePerks()
    {
        restorablePerks.Clear();
        for (int i = 0; i < supportedPerks.Count; ++i)
        {
            // Restorable entries likewise come only from the supported pool for the current mode.
            if (supportedPerks[i].Restorable)
            {
                restorablePerks.Add(supportedPerks[i]);
            }
        }
    }

    //-------------------------------------------------------------------------
    private void UpdateHudIcons()
    {
        // Every panel is visited. Those past the active count are hidden: with 3 panels and 1
        // active perk, panel 0 is shown and panels 1 and 2 are hidden.
        for (int i = 0; i < hud.Panel.Length; ++i)
        {
            if (i < activePerks.Count)
            {
                hud.Panel[i].GameObject.SetActive(true);
                hud.Panel[i].Icon.sprite = activePerks[i].Info.Icon;
                // Uses the same fill formula as Update, so a redraw does not make the icon jump.
                hud.Panel[i].Icon.fillAmount = (1.0f - activePerks[i].Progress);
                hud.Panel[i].IconFade.sprite = activePerks[i].Info.IconFade;
            }
            else
            {
                hud.Panel[i].GameObject.SetActive(false);
            }
        }
    }

    //-------------------------------------------------------------------------
    private IPerkHandler CreateHandler(PerkType type)
    {
        // A new handler is created on every use. The weapon-timed families share one handler class
        // each, parameterized by WeaponType. Unlisted types log a message and get an EmptyHandler.
        switch (type)
        {
            case PerkType.FastLoader:
                return new PerkHandlers.FastLoader();

            case PerkType.FatalLottery:
                return new PerkHandlers.FatalLottery();

            case PerkType.ExtendedAmmobox:
                return new PerkHandlers.ExtendedAmmobox();

            case PerkType.AnxiousLoader:
                return new PerkHandlers.AnxiousLoader();

            case PerkType.FinalRevenge:
                return new PerkHandlers.FinalRevenge();

            case PerkType.GrimDeal:
                return new PerkHandlers.GrimDeal();

            case PerkType.Dodger:
                return new PerkHandlers.Dodger();

            case PerkType.Highlander:
                return new PerkHandlers.Highlander();

            case PerkType.Ninja:
                return new PerkHandlers.Ninja();

            case PerkType.Regeneration:
                return new PerkHandlers.Regeneration();

            case PerkType.HotTempered:
                return new PerkHandlers.HotTempered();

            case PerkType.Unstoppable:
                return new PerkHandlers.Unstoppable();

            case PerkType.Untouchable:
                return new PerkHandlers.Untouchable();

            case PerkType.TheEnd:
                return new PerkHandlers.TheEnd();

            case PerkType.DeadlyTouch:
                return new PerkHandlers.DeadlyTouch();

            case PerkType.BurningPhoenix:
                return new PerkHandlers.BurningPhoenix();

            case PerkType.SwordMaster:
                return new PerkHandlers.SwordMaster();

            case PerkType.Freezer:
                return new PerkHandlers.Freezer();

            case PerkType.NukeDamage:
                return new PerkHandlers.NukeDamage();

            case PerkType.FreezingBullets:
                return new PerkHandlers.FreezingBullets();

            case PerkType.WindRose:
                return new PerkHandlers.WindRose();

            case PerkType.Miner:
                return new PerkHandlers.Miner();

            case PerkType.Heavyload:
                return new PerkHandlers.Heavyload();

            case PerkType.Lightweight:
                return new PerkHandlers.Lightweight();

            case PerkType.Minesweeper:
                return new PerkHandlers.Minesweeper();

            case PerkType.Doppelganger:
                return new PerkHandlers.Doppelganger();

            case PerkType.Scarebomb:
                return new PerkHandlers.Scarebomb();

            case PerkType.Doomed:
                return new PerkHandlers.Doomed();

            case PerkType.BarrelGreaser:
                return new PerkHandlers.BarrelGreaser();

            case PerkType.FastMetabolism:
                return new PerkHandlers.FastMetabolism();

            case PerkType.SlowMetabolism:
                return new PerkHandlers.SlowMetabolism();

            case PerkType.BreathingRoom:
                return new PerkHandlers.BreathingRoom();

            case PerkType.Invisible:
                return new PerkHandlers.Invisible();

            case PerkType.InfernalContract:
                return new PerkHandlers.InfernalContract();

            case PerkType.ExpBooster:
                return new PerkHandlers.ExpBooster();

            case PerkType.NoFate:
                return new PerkHandlers.NoFate();

            case PerkType.Pyrokinetic:
                return new PerkHandlers.Pyrokinetic();

            case PerkType.PiercingBullets:
                return new PerkHandlers.PiercingBullets();

            case PerkType.RandomWeapon:
                return new PerkHandlers.RandomWeapon();

            case PerkType.RandomBullets:
                return new PerkHandlers.RandomBullets();

            case PerkType.HardBones:
                return new PerkHandlers.HardBones();

            case PerkType.Hexawall:
                return new PerkHandlers.Hexawall();

            case PerkType.Hexahole:
                return new PerkHandlers.Hexahole();

            case PerkType.Hexapit:
                return new PerkHandlers.Hexapit();

            case PerkType.Hexaring:
                return new PerkHandlers.Hexaring();

            case PerkType.RainbowBlast:
                return new PerkHandlers.RainbowBlast();

            case PerkType.FateDices:
                return new PerkHandlers.FateDices();

            case PerkType.Timelapse:
                return new PerkHandlers.Timelapse();

            case PerkType.BloodyBullets:
                return new PerkHandlers.BloodyBullets();

            case PerkType.SmallHexawave:
                return new PerkHandlers.SmallHexawave();

            case PerkType.Healer:
                return new PerkHandlers.Healer();

            case PerkType.RamboRage:
                return new PerkHandlers.RamboRage();

            case PerkType.ArenaClean:
                return new PerkHandlers.ArenaClean();

            // Weapons timed

            case PerkType.UziTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Uzi);

            case PerkType.CrossbowTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Crossbow);

            case PerkType.M16Timed:
                return new PerkHandlers.WeaponTimed(WeaponType.M16);

            case PerkType.M60Timed:
                return new PerkHandlers.WeaponTimed(WeaponType.M60);

            case PerkType.PlasmagunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Plasmagun);

            case PerkType.FlaregunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Flaregun);

            case PerkType.PipyakagunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Pipyakagun);

            case PerkType.VolcanoTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Volcano);

            case PerkType.SpreadgunTimed:
                return new PerkHandlers.WeaponTimed(WeaponType.Spreadgun);

            // TD

            case PerkType.FlagShield:
                return new PerkHandlers.FlagShield();

            case PerkType.ReloadTurrets:
                return new PerkHandlers.ReloadTurrets();

            case PerkType.UpgradeTurrets:
                return new PerkHandlers.UpgradeTurrets();

            case PerkType.AirStrike:
                return new PerkHandlers.AirStrike();

            // Weapons timed for Turrets

            case PerkType.UpgradeTurretsCrossbowTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Crossbow);

            case PerkType.UpgradeTurretsUziTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Uzi);

            case PerkType.UpgradeTurretsM16Timed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.M16);

            case PerkType.UpgradeTurretsM60Timed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.M60);

            case PerkType.UpgradeTurretsPlasmagunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Plasmagun);

            case PerkType.UpgradeTurretsFlaregunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Flaregun);

            case PerkType.UpgradeTurretsPipyakagunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Pipyakagun);

            case PerkType.UpgradeTurretsVolcanoTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Volcano);

            case PerkType.UpgradeTurretsSpreadgunTimed:
                return new PerkHandlers.UpgradeTurretsWeaponTimed(WeaponType.Spreadgun);

            case PerkType.ExpensiveSell:
                return new PerkHandlers.ExpensiveSell();

            case PerkType.GiveTurretMoney:
                return new PerkHandlers.GiveTurretMoney();

            case PerkType.FreeTurret:
                return new PerkHandlers.FreeTurret();

            case PerkType.FreeMoney:
                return new PerkHandlers.FreeMoney();

            case PerkType.FlagMoat:
                return new PerkHandlers.FlagMoat();

            // CO-OP

            case PerkType.AllHealed:
                return new PerkHandlers.AllHealed();

            case PerkType.FriendHealer:
                return new PerkHandlers.FriendHealer();

            case PerkType.Transplantation:
                return new PerkHandlers.Transplantation();

            case PerkType.Tank:
                return new PerkHandlers.Tank();

            case PerkType.ArmyOfOne:
                return new PerkHandlers.ArmyOfOne();

            case PerkType.InstantRevive:
                return new PerkHandlers.InstantRevive();

            case PerkType.BloodTransfusion:
                return new PerkHandlers.BloodTransfusion();

            case PerkType.LifeStealer:
                return new PerkHandlers.LifeStealer();

            // Weapons timed

            case PerkType.CoopUziTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Uzi);

            case PerkType.CoopCrossbowTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Crossbow);

            case PerkType.CoopM16Timed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.M16);

            case PerkType.CoopM60Timed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.M60);

            case PerkType.CoopPlasmagunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Plasmagun);

            case PerkType.CoopFlaregunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Flaregun);

            case PerkType.CoopPipyakagunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Pipyakagun);

            case PerkType.CoopVolcanoTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Volcano);

            case PerkType.CoopSpreadgunTimed:
                return new PerkHandlers.CoopWeaponTimed(WeaponType.Spreadgun);

            case PerkType.ShuffleWeapons:
                return new PerkHandlers.ShuffleWeapons();

            case PerkType.SpeedForHealth:
                return new PerkHandlers.SpeedForHealth();

            case PerkType.DamageForHealth:
                return new PerkHandlers.DamageForHealth();

            case PerkType.BadBurningPhoenix:
                return new PerkHandlers.BadBurningPhoenix();

            case PerkType.GoodBurningPhoenix:
                return new PerkHandlers.GoodBurningPhoenix();

            case PerkType.BossBurningPhoenix:
                return new PerkHandlers.BossBurningPhoenix();

            case PerkType.Bullseye:
                return new PerkHandlers.Bullseye();

            case PerkType.StandingGun:
                return new PerkHandlers.StandingGun();

            case PerkType.Turret:
                return new PerkHandlers.Turret();

            case PerkType.DongerinoTouch:
                return new PerkHandlers.DongerinoTouch();

            case PerkType.WaveNorth:
                return new PerkHandlers.WaveNorth();

            case PerkType.WaveSouth:
                return new PerkHandlers.WaveSouth();

            case PerkType.WaveWest:
                return new PerkHandlers.WaveWest();

            case PerkType.WaveEast:
                return new PerkHandlers.WaveEast();

            default:
                Debug.Log($"Perk handler not found for {type}");
                return new EmptyHandler();
        }
    }
}
