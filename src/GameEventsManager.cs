/*
 * Runs gameplay events chosen from a ScriptableObject list of configs and advances them each
 * frame. Callers pick an event by type or at random. AddEvent(GameEventConfig) then filters it
 * through cooldowns and per-type use limits, announces its localized name, and either resets a
 * running event of that type or creates a handler via CreateHandler and calls OnStart. Alive
 * events with a finite duration go into activeEvents, which Update advances and prunes while
 * cooldowns tick down. Init must run before any AddEvent, because it fills usedEvents through
 * Reset, and the manager stays paused until Resume is called.
 */
using UnityEngine;
using System.Collections.Generic;
using CustomAttributes;
using System;

[Serializable]
public sealed class GameEventsManager : SceneSingletonBehaviour<GameEventsManager>
{
    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;

    [Header("Config")]
    [SerializeField] private GameEventsConfigs config;

    /// <summary>
    /// Events that received OnStart and are still running. Update removes one once its Update
    /// returns false, and ResetActiveEvents calls Finish on each of them.
    /// </summary>
    private List<ActiveGameEvent> activeEvents = new List<ActiveGameEvent>();
    /// <summary>
    /// Bag used by AddRandomEvent: configs are drawn without replacement, and the bag is refilled
    /// from config.GameEvents only once it is empty.
    /// </summary>
    private List<GameEventConfig> randomEvents = new List<GameEventConfig>();
    /// <summary>
    /// While an entry for a type is present, AddEvent(GameEventConfig) ignores that type. Update
    /// drops each entry once its value reaches zero or below.
    /// </summary>
    private List<Cooldown> cooldowns = new List<Cooldown>();
    /// <summary>
    /// Count of accepted additions per type, checked against MaxQuantity. After ResetUsedEvents it
    /// holds a zero for every enum value, which the indexer read in AddEvent depends on.
    /// </summary>
    private Dictionary<GameEventType, int> usedEvents = new Dictionary<GameEventType, int>();
    /// <summary>
    /// All GameEventType values, cached once so ResetUsedEvents can seed usedEvents on every Reset.
    /// </summary>
    private GameEventType[] eventsKeys;

    private struct Cooldown
    {
        /// <summary>
        /// Seconds remaining, reduced by the frame delta in Update.
        /// </summary>
        public float value;
        public GameEventType type;
    }

    protected override void Init()
    {
        eventsKeys = (GameEventType[])Enum.GetValues(typeof(GameEventType));
        // Runs here so usedEvents has a key for every type before the first AddEvent.
        Reset();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    /// <summary>
    /// Get game event configs.
    /// </summary>
    public GameEventConfig[] GameEvents
    {
        // Reads through to the assigned asset on every access, so the config field must be set
        // before any method that enumerates configs is called.
        get { return config.GameEvents; }
    }

    /// <summary>
    /// Add random event.
    /// </summary>
    public void AddRandomEvent()
    {
        // Gated on both the pause flag and the Settings_Chat save setting.
        // AddEvent(GameEventConfig) checks neither, so callers that use it directly bypass both
        // gates.
        if (paused
            || !SaveTools.GetBool(PrefsKey.Settings_Chat))
        {
            return;
        }

        // Refill on empty: with three configs, three calls draw each one once in random order, and
        // the fourth call refills the bag and draws again. If config.GameEvents is empty the bag
        // stays empty and the call does nothing.
        if (randomEvents.Count < 1)
        {
            ResetRandomEvents();
        }

        if (randomEvents.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so index is always a
            // valid position.
            int index = UnityEngine.Random.Range(0, randomEvents.Count);

            AddEvent(randomEvents[index]);

            // The drawn config is removed even when AddEvent rejects it for a cooldown or
            // MaxQuantity, so a rejected draw still uses up its slot until the next refill.
            randomEvents.RemoveAt(index);
        }
    }

    /// <summary>
    /// Add event.
    /// </summary>
    public void AddEvent(GameEventType type)
    {
        if (paused
            || !SaveTools.GetBool(PrefsKey.Settings_Chat))
        {
            return;
        }

        // Takes the first config whose Type matches. If none matches, index is -1 and nothing
        // happens.
        int index = Array.FindIndex(config.GameEvents, (value) => { return value.Type == type; });
        
        if (index >= 0)
        {
            AddEvent(config.GameEvents[index]);
        }
    }

    /// <summary>
    /// Reset.
    /// </summary>
    public void Reset()
    {
        // Finishes every running event, then clears cooldowns, refills the random bag and zeroes
        // the per-type counts. This returns the manager to its post-Init state, except that the
        // pause flag is left unchanged.
        ResetActiveEvents();
        ResetCooldowns();
        ResetRandomEvents();
        ResetUsedEvents();
    }

    private void Update()
    {
        // A zero delta, as when the time scale is 0, is treated like a pause, so neither cooldowns
        // nor events advance.
        float delta = Time.deltaTime;

        if (paused
            || delta == 0f)
        {
            return;
        }

        // Iterating backwards lets RemoveAt drop the current entry without skipping the one after
        // it.
        for (int cooldownIndex = cooldowns.Count - 1; cooldownIndex >= 0; cooldownIndex--)
        {
            // Cooldown is a struct and the list indexer returns a copy, so the reduced value is
            // written back as a new element. Example: a value of 0.5 with a delta of 0.6 becomes
            // -0.1, and the entry is removed below.
            cooldowns[cooldownIndex] = new Cooldown()
            { 
                value = cooldowns[cooldownIndex].value - delta, 
                type = cooldowns[cooldownIndex].type 
            };

            if (cooldowns[cooldownIndex].value <= 0f)
            {
                cooldowns.RemoveAt(cooldownIndex);
            }
        }

        for (int eventIndex = activeEvents.Count - 1; eventIndex >= 0; eventIndex--)
        {
            // False from ActiveGameEvent.Update means the event is over, and this loop removes it
            // without calling anything else on it.
            if (!activeEvents[eventIndex].Update(delta))
            {
                activeEvents.RemoveAt(eventIndex);
            }
        }
    }

    public void AddEvent(GameEventConfig config)
    {
        // Any cooldown entry for this type rejects the event before the use count or the announcer
        // is touched.
        if (cooldowns.FindIndex((value) => { return value.type == config.Type; }) >= 0)
        {
            return;
        }

        // A MaxQuantity of zero or less means unlimited. Otherwise the count rises on every
        // accepted call, even when the event is already running. With MaxQuantity 2, the first and
        // second calls raise the count to 1 and 2, and the third call returns here.
        if (config.MaxQuantity > 0)
        {
            // The indexer throws KeyNotFoundException if ResetUsedEvents has not run, which is why
            // Init must come first.
            int quantity = usedEvents[config.Type];

            if (quantity >= config.MaxQuantity)
            {
                return;
            }
            else
            {
                usedEvents[config.Type] = quantity + 1;
            }
        }

        // The localized name is announced for every accepted event, including one that only
        // restarts a running instance.
        AnnouncerManager.Instance.Add(LocalizationManager.Instance.Get(config.NameId));

        // At most one running instance exists per type: a repeat resets the existing
        // ActiveGameEvent instead of creating a second handler.
        int activeEventIndex = activeEvents.FindIndex((value) => { return value.Config.Type == config.Type; });

        if (activeEventIndex >= 0)
        {
            activeEvents[activeEventIndex].Reset();
        }
        else
        {
            // CreateHandler never returns null, because unlisted types get an
            // EmptyGameEventHandler.
            IGameEventHandler handler = CreateHandler(config.Type);

            handler.OnStart(config);

            // Only alive events with a finite Duration are kept. Any other handler gets only
            // OnStart here and is not stored, so neither Update nor ResetActiveEvents ever reaches
            // it.
            if (config.Alive
                && !float.IsInfinity(config.Duration))
            {
                activeEvents.Add(new ActiveGameEvent(config, handler));
            }
        }
    }

    private void ResetRandomEvents()
    {
        // Clearing before copying keeps exactly one entry per config in the asset, with duplicates
        // in the asset kept as separate entries.
        randomEvents.Clear();

        foreach (GameEventConfig eventConfig in config.GameEvents)
        {
            randomEvents.Add(eventConfig);
        }
    }

    private void ResetActiveEvents()
    {
        for (int eventIndex = activeEvents.Count - 1; eventIndex >= 0; eventIndex--)
        {
            // Each running event gets Finish before the list is emptied. Events already removed by
            // Update are not in the list and are not finished again.
            activeEvents[eventIndex].Finish();
        }

        activeEvents.Clear();
    }

    private void ResetCooldowns()
    {
        cooldowns.Clear();
    }

    private void ResetUsedEvents()
    {
        // Assigns rather than adds, so repeated calls just zero the existing keys instead of
        // throwing on duplicates.
        for (int i = 0; i < eventsKeys.Length; i++)
        {
            usedEvents[eventsKeys[i]] = 0;
        }
    }

    /// <summary>
    /// Maps each type to a new handler instance on every call. Several types share one handler
    /// class built with identical arguments, for example the 15, 10 and 5 variants of FlipScreen,
    /// RamboRage, FlipSticks, FlipControls, and the three Quake types. Weapon-giving types reuse
    /// the Weapon handler with a WeaponType argument.
    /// </summary>
    private IGameEventHandler CreateHandler(GameEventType type)
    {
        switch (type)
        {
            case GameEventType.HealthPlus: return new GameEventsHandlers.HealthPlus();
            case GameEventType.HealthMinus: return new GameEventsHandlers.HealthMinus();
            case GameEventType.SpeedPlus: return new GameEventsHandlers.SpeedPlus();
            case GameEventType.SpeedMinus: return new GameEventsHandlers.SpeedMinus();
            case GameEventType.Reload: return new GameEventsHandlers.Reload();
            case GameEventType.Die: return new GameEventsHandlers.Die();
            case GameEventType.Resurrect: return new GameEventsHandlers.Resurrect();
            case GameEventType.DontMove: return new GameEventsHandlers.DontMove();
            case GameEventType.Freeze: return new GameEventsHandlers.Freeze();
            case GameEventType.ExpBoost: return new GameEventsHandlers.ExpBoost();
            case GameEventType.HexaWaveBig: return new GameEventsHandlers.HexaWaveBig();
            case GameEventType.HexaWave: return new GameEventsHandlers.HexaWave();
            case GameEventType.HexaWall: return new GameEventsHandlers.HexaWall();          
            case GameEventType.HexaHole: return new GameEventsHandlers.HexaHole();
            case GameEventType.HexaDig: return new GameEventsHandlers.HexaDig();
            case GameEventType.HexaPit: return new GameEventsHandlers.HexaPit();
            case GameEventType.ChangeWeapon: return new GameEventsHandlers.ChangeWeapon();
            case GameEventType.Knives: return new GameEventsHandlers.Knives();
            case GameEventType.Fissures: return new GameEventsHandlers.Fissures();
            case GameEventType.WaveAHex: return new GameEventsHandlers.WaveAHex();
            case GameEventType.FullAmmo: return new GameEventsHandlers.FullAmmo();
            case GameEventType.GiveLevel: return new GameEventsHandlers.GiveLevel();
            case GameEventType.KillAll: return new GameEventsHandlers.KillAll();
            // The three FlipScreen types construct the same GameEffect, so anything that separates
            // them can only arrive through the config passed to OnStart.
            case GameEventType.FlipScreen15: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.FlipScreen);
            case GameEventType.FlipScreen10: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.FlipScreen);
            case GameEventType.FlipScreen5: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.FlipScreen);
            case GameEventType.Shotgun: return new GameEventsHandlers.Weapon(WeaponType.Shotgun);
            case GameEventType.Uzi: return new GameEventsHandlers.Weapon(WeaponType.Uzi);
            case GameEventType.Pistol: return new GameEventsHandlers.Weapon(WeaponType.Pistol);
            case GameEventType.Xbow: return new GameEventsHandlers.Weapon(WeaponType.Crossbow);
            case GameEventType.Revolver: return new GameEventsHandlers.Weapon(WeaponType.Revolver);
            case GameEventType.M16: return new GameEventsHandlers.Weapon(WeaponType.M16);
            case GameEventType.Plasmagun: return new GameEventsHandlers.Weapon(WeaponType.Plasmagun);
            case GameEventType.M60: return new GameEventsHandlers.Weapon(WeaponType.M60);
            case GameEventType.RamboRage15: return new GameEventsHandlers.RamboRage();
            case GameEventType.RamboRage10: return new GameEventsHandlers.RamboRage();
            case GameEventType.RamboRage5: return new GameEventsHandlers.RamboRage();
            case GameEventType.Dongers: return new GameEventsHandlers.Dongers();
            case GameEventType.WatchDogs: return new GameEventsHandlers.WatchDogs();
            case GameEventType.Dogs: return new GameEventsHandlers.Dogs();
            case GameEventType.MoreZombies: return new GameEventsHandlers.MoreZombies();
            case GameEventType.WayMoreZombies: return new GameEventsHandlers.WayMoreZombies();
            case GameEventType.SpawnHealth: return new GameEventsHandlers.SpawnHealth();
            case GameEventType.ArenaClean: return new GameEventsHandlers.ArenaClean();
            case GameEventType.BonusClean: return new GameEventsHandlers.BonusClean();
            case GameEventType.FlipSticks15: return new GameEventsHandlers.FlipSticks();
            case GameEventType.FlipSticks10: return new GameEventsHandlers.FlipSticks();
            case GameEventType.FlipSticks5: return new GameEventsHandlers.FlipSticks();
            case GameEventType.FlipControls15: return new GameEventsHandlers.FlipControls();
            case GameEventType.FlipControls10: return new GameEventsHandlers.FlipControls();
            case GameEventType.FlipControls5: return new GameEventsHandlers.FlipControls();
            case GameEventType.G2D: return new GameEventsHandlers.G2D();
            case GameEventType.Hardcore: return new GameEventsHandlers.Hardcore();
            case GameEventType.XbowRose: return new GameEventsHandlers.XbowRose();
            case GameEventType.DeadlyTouch: return new GameEventsHandlers.DeadlyTouch();
            case GameEventType.Doppel: return new GameEventsHandlers.Doppel();
            case GameEventType.Invincible: return new GameEventsHandlers.Invincible();
            case GameEventType.Nuke: return new GameEventsHandlers.Nuke();
            case GameEventType.Doggies: return new GameEventsHandlers.Doggies();
            case GameEventType.Spudgun: return new GameEventsHandlers.Spudgun();
            case GameEventType.Rainbow: return new GameEventsHandlers.Rainbow();
            case GameEventType.Elastic: return new GameEventsHandlers.Elastic();
            case GameEventType.Navalmine: return new GameEventsHandlers.Navalmine();
            case GameEventType.Nut: return new GameEventsHandlers.Nut();
            case GameEventType.Ufo: return new GameEventsHandlers.Ufo();
            case GameEventType.Mine: return new GameEventsHandlers.Mine();
            case GameEventType.Badaboom: return new GameEventsHandlers.Badaboom();
            case GameEventType.Minefield: return new GameEventsHandlers.Minefield();
            case GameEventType.Quake60: return new GameEventsHandlers.Quake();
            case GameEventType.Quake30: return new GameEventsHandlers.Quake();
            case GameEventType.Quake15: return new GameEventsHandlers.Quake();
            case GameEventType.Spikes: return new GameEventsHandlers.Spikes();
            case GameEventType.Pewpewpew: return new GameEventsHandlers.Pewpewpew();
            case GameEventType.Thor: return new GameEventsHandlers.Thor();
            case GameEventType.Sputnik: return new GameEventsHandlers.Sputnik();
            case GameEventType.Futurama: return new GameEventsHandlers.Futurama();
            case GameEventType.Hybrid: return new GameEventsHandlers.Hybrid();
            case GameEventType.Disco: return new GameEventsHandlers.Disco();
            case GameEventType.Flare: return new GameEventsHandlers.Weapon(WeaponType.Flaregun);
            case GameEventType.Volcano: return new GameEventsHandlers.Weapon(WeaponType.Volcano);
            case GameEventType.Pepyaka: return new GameEventsHandlers.Weapon(WeaponType.Pipyakagun);
            case GameEventType.Spread: return new GameEventsHandlers.Spread();
            case GameEventType.Airstrike: return new GameEventsHandlers.Airstrike();
            case GameEventType.TurretCarousel: return new GameEventsHandlers.TurretCarousel();
            case GameEventType.CityOfSin: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.BlackAndWhite);
            case GameEventType.Glitch: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.ChromaticAberration);
            case GameEventType.Night_Mode: return new GameEventsHandlers.GameEffect(GamePostEffect.EffectType.NightMode);
            case GameEventType.OldFilm: return new GameEventsHandlers.OldFilm();
            case GameEventType.ShuffleWeapons: return new GameEventsHandlers.ShuffleWeapons();
            case GameEventType.DongerinoTouch: return new GameEventsHandlers.DongerinoTouch();
            case GameEventType.WaveNorth: return new GameEventsHandlers.WaveNorth();
            case GameEventType.WaveSouth: return new GameEventsHandlers.WaveSouth();
            case GameEventType.WaveWest: return new GameEventsHandlers.WaveWest();
            case GameEventType.WaveEast: return new GameEventsHandlers.WaveEast();
            // Unlisted types are logged and receive a no-op handler, so AddEvent still proceeds
            // and tracks the event if it is alive with a finite duration.
            default: Debug.Log("Game event handler not found for " + type); return new EmptyGameEventHandler();
        }
    }
}
