/*
 * Collects per-match statistics for a Unity scene: play time, XP, kills by zombie type and by
 * weapon, perk use, per-player weapon time and several counters. These feed a score and saved
 * records. Init must run before any other member, because it builds the per-enum arrays and hooks
 * XP events to hero effects. Update advances the clock, XP regeneration, weapon timers and the
 * kill-streak announcer, but only once Resume has been called. Kills come in through
 * AddKilledZombies and AddWeaponKilling and flow on to XP, TD money, announcements and
 * achievements. SaveStatistic writes per-mode bests and lifetime totals, and Reset clears the
 * match counters for a new run.
 */
using System;
using UnityEngine;
using CustomAttributes;

public sealed class GameStatisticManager : SceneSingletonBehaviour<GameStatisticManager>
{
    [Header("Xp/Level config")]
    [SerializeField] private XpStateInfo.LevelConfig levelConfig;

    /// <summary>
    /// XP granted per kill in each mode; the GameMode setter copies one of these into xpPerKill.
    /// </summary>
    [SerializeField] private float survivalXpPerKill = 1;
    [SerializeField] private float tdXpPerKill = 1;
    [SerializeField] private float coopXpPerKill = 1;

    /// <summary>
    /// Money added to the TD manager per kill while the mode is Td; types for which
    /// IsZombieTypeBoss is true use the boss amount instead.
    /// </summary>
    [SerializeField] private float tdMoneyPerKill;
    [SerializeField] private float tdMoneyPerKillBoss;

    [Header("Announcer settings")]
    [SerializeField] private AnnouncementInfo levelUpAnnouncement;
    [SerializeField] private AnnouncementInfo bossKillAnnouncement;
    /// <summary>
    /// Kill-streak thresholds; each entry's announcement plays once per streak, when the streak
    /// count first reaches its countToAnnounce.
    /// </summary>
    [SerializeField] private KillingAnnouncerInfo[] killingAnnouncerInfo;
    /// <summary>
    /// Length in seconds of a streak window, measured from the frame the streak begins rather than
    /// from the latest kill.
    /// </summary>
    [SerializeField] private float killingAnnouncerDuration;

    [Header("Score settings")]
    [SerializeField] private int favoriteWeaponScoreMultiplier = 1;
    [SerializeField] private int wavesScoreMultiplier = 1;
    [SerializeField] private int levelScoreMultiplier = 1;
    [SerializeField] private int votesScoreMultiplier = 1;
    [SerializeField] private int gameTimeScoreMultiplier = 1;
    [SerializeField] private int accuracyScoreMultiplier = 1;
    [SerializeField] private int xpScoreMultiplier = 1;

    [Header("Dev")]
    [SerializeField, ReadOnly] private bool paused = true;
    [SerializeField, ReadOnly] private float gameTime;
    /// <summary>
    /// One slot per player index, filled by SetCurrentWeapon; PlayerIndex must stay below the
    /// length of four set in Init.
    /// </summary>
    [SerializeField, ReadOnly] private WeponInfo[] weaponsInfo;
    [SerializeField, ReadOnly] private XpStateInfo xpStateInfo;
    [SerializeField, ReadOnly] private WeaponKillingInfo[] weaponKillingInfo;
    [SerializeField, ReadOnly] private KilledZombies[] killedZombies;
    [SerializeField, ReadOnly] private PerkUsingInfo[] perkUsingInfo;
    [SerializeField, ReadOnly] private float distanceMoved;
    [SerializeField, ReadOnly] private int healthBonusesCollected;
    [SerializeField, ReadOnly] private int carsDestroyed;
    [SerializeField, ReadOnly] private int turretsSpawned;
    [SerializeField, ReadOnly] private int reviveSuccessed;
    [SerializeField, ReadOnly] private float killingAnnouncerTime;
    /// <summary>
    /// killingAnnouncerCount is the current streak, and killingAnnouncerCountPrev is its value at
    /// the previous announcer update, so thresholds fire only when crossed.
    /// </summary>
    [SerializeField, ReadOnly] private int killingAnnouncerCount;
    [SerializeField, ReadOnly] private int killingAnnouncerCountPrev;
    /// <summary>
    /// Set from the per-mode values by the GameMode setter; a mode missing from that switch keeps
    /// the last value.
    /// </summary>
    [SerializeField, ReadOnly] private float xpPerKill = 1;

    private ModeType currentGameMode;
    private AchievementWrapper stayAliveAchievement;
    private AchievementWrapper killingSpreeAchievement;
    private AchievementWrapper millionaireAchievement;
    private LockNLoadAchievement lockNLoadAchievement = new LockNLoadAchievement();

    protected override void Init()
    {
        stayAliveAchievement = new AchievementWrapper(AchievementType.StayAlive);
        killingSpreeAchievement = new AchievementWrapper(AchievementType.KillingSpree);
        millionaireAchievement = new AchievementWrapper(AchievementType.Millionaire);
        lockNLoadAchievement.Init();

        // The XP table is built before the handlers below subscribe, so the Reset inside Init
        // raises OnPerksChanged only to the empty default handler.
        xpStateInfo.Init(levelConfig);
        xpStateInfo.OnLevelUp += () =>
        {
            SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(levelUpAnnouncement);
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            {
                // Switching the effect off first restarts it, even if it is still playing from an
                // earlier level-up.
                hero.SetEffectActive(HeroEffectType.LevelUp, false);
                hero.SetEffectActive(HeroEffectType.LevelUp, true);
            }
        };
        xpStateInfo.OnPerksChanged += () =>
        {
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            {
                // The perk button effect shows while at least one perk is unspent and hides at
                // zero.
                hero.SetEffectActive(HeroEffectType.PerkButton, xpStateInfo.Perks > 0);
            }
        };

        weaponsInfo = new WeponInfo[4];

        // Each array is indexed by the enum's integer value, so the enum values must run from zero
        // without gaps; a value at or above Length would throw.
        var allZombieTypes = Enum.GetValues(typeof(ZombieType));
        killedZombies = new KilledZombies[allZombieTypes.Length];
        foreach (ZombieType type in allZombieTypes)
        {
            killedZombies[(int)type].type = type;
            killedZombies[(int)type].count = 0;
        }

        var allWeaponTypes = Enum.GetValues(typeof(WeaponType));
        weaponKillingInfo = new WeaponKillingInfo[allWeaponTypes.Length];
        foreach (WeaponType type in allWeaponTypes)
        {
            weaponKillingInfo[(int)type].type = type;
            weaponKillingInfo[(int)type].count = 0;
        }

        var allPerkTypes = Enum.GetValues(typeof(PerkType));
        perkUsingInfo = new PerkUsingInfo[allPerkTypes.Length];
        foreach (PerkType type in allPerkTypes)
        {
            perkUsingInfo[(int)type].type = type;
            perkUsingInfo[(int)type].count = 0;
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // A zero delta, as with a time scale of zero, is skipped the same way as a pause.
        if (paused || deltaTime == 0) return;
        gameTime += deltaTime;
        xpStateInfo.Update(deltaTime);
        for (int i = 0; i < weaponsInfo.Length; ++i)
        {
            weaponsInfo[i].Update(deltaTime);
        }
        UpdateKillingAnnouncer(deltaTime);
        // The stay-alive achievement receives the total unpaused match time in seconds.
        stayAliveAchievement.Progress = gameTime;
    }

    public XpStateInfo XpStateInfo => xpStateInfo;

    /// <summary>
    /// Whole seconds, floored: 12.9 s reads as 12.
    /// </summary>
    public int GameTime => Mathf.FloorToInt(gameTime);

    public float Accuracy => SceneSingletonBehaviour<ProjectilesManager>.Instance.Accuracy;

    public float DistanceMoved
    {
        get => distanceMoved;
        set => distanceMoved = value;
    }
    public int HealthBonusesCollected
    {
        get => healthBonusesCollected;
        set => healthBonusesCollected = value;
    }

    public int CarsDestroyed
    {
        get => carsDestroyed;
        set => carsDestroyed = value;
    }

    public int TurretsSpawned
    {
        get => turretsSpawned;
        set => turretsSpawned = value;
    }

    public int ReviveSuccessed
    {
        get => reviveSuccessed;
        set => reviveSuccessed = value;
    }

    public void SetCurrentWeapon(HeroController hero, WeaponType weapon)
    {
        // A hero with a negative PlayerIndex gets no weapon time tracked.
        if (hero.PlayerIndex >= 0)
            weaponsInfo[hero.PlayerIndex].SetWeapon(weapon);
    }

    public WeaponType FavoriteWeapon
    {
        get
        {
            // Falls back to Pistol when no slot has a recorded favorite. Slots whose longest
            // stretch was with None are ignored. Otherwise the longest single stretch across all
            // players wins, and the strict comparison leaves ties with the lower slot.
            var favoriteWeapon = WeaponType.Pistol;
            var maxTime = 0f;
            for (int i = 0; i < weaponsInfo.Length; ++i)
            {
                if (weaponsInfo[i].favoriteWeapon != WeaponType.None && weaponsInfo[i].favoriteWeaponTime > maxTime)
                {
                    favoriteWeapon = weaponsInfo[i].favoriteWeapon;
                    maxTime = weaponsInfo[i].favoriteWeaponTime;
                }
            }
            return favoriteWeapon;
        }
    }

    public int GetKilledZombies(ZombieType type)
    {
        return killedZombies[(int)type].count;
    }

    public int GetKilledZombies()
    {
        var count = 0;
        for (int i = 0; i < killedZombies.Length; ++i)
        {
            count += killedZombies[i].count;
        }
        return count;
    }

    public void AddKilledZombies(ZombieType type, int count = 1)
    {
        var index = (int)type;
        killedZombies[index].count += count;
        // XP per kill is the mode value times the per-kill multiplier, and AddXp then applies the
        // general multiplier. For example, 2 kills at 1.5 with a per-kill multiplier of 2 pass 6,
        // which becomes 6 XP at a general multiplier of 1.
        xpStateInfo.AddXp(count * xpPerKill * xpStateInfo.XpPerKillMultiplier);

        // Extends the current streak; UpdateKillingAnnouncer checks it against the thresholds on
        // the next update.
        killingAnnouncerCount += count;

        if (currentGameMode == ModeType.Td)
        {
            SceneSingletonBehaviour<TdManager>.Instance.AddMoney(count * (type.IsZombieTypeBoss() ? tdMoneyPerKillBoss : tdMoneyPerKill));
        }

        if (type.IsZombieTypeBoss())
        {
            SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(bossKillAnnouncement);
        }

        // The spree achievement sees the current streak length, which falls back to zero when the
        // window expires; the millionaire progress keeps adding up across the match.
        killingSpreeAchievement.Progress = killingAnnouncerCount;
        millionaireAchievement.Progress += count;
    }

    public void AddWeaponKilling(WeaponType type, int count = 1)
    {
        var index = (int)type;
        weaponKillingInfo[index].count += count;
        // Also feeds the Lock n Load tracker, which works from lifetime per-weapon kill counts.
        lockNLoadAchievement.Update(type, count);
    }

    public void AddUsingPerks(PerkType type, int count)
    {
        var index = (int)type;
        perkUsingInfo[index].count += count;
    }

    /// <summary>
    /// A flat bonus equal to the multiplier, whichever weapon was the favorite.
    /// </summary>
    public int FavoriteWeaponScore => favoriteWeaponScoreMultiplier;
    public int WavesScore => SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount * wavesScoreMultiplier;
    public int LevelScore => xpStateInfo.Level * levelScoreMultiplier;
    /// <summary>
    /// Always zero, and not part of TotalScore.
    /// </summary>
    public int VotesScore => 0 * votesScoreMultiplier;
    public int GameTimeScore => GameTime * gameTimeScoreMultiplier;
    /// <summary>
    /// Accuracy is scaled before flooring, so 0.756 with a multiplier of 100 gives 75.
    /// </summary>
    public int AccuracyScore => Mathf.FloorToInt(Accuracy * accuracyScoreMultiplier);
    public int XpScore => xpStateInfo.Xp * xpScoreMultiplier;
    /// <summary>
    /// Example: 5 waves × 100, level 4 × 50, 120 s × 1, accuracy score 0, 300 XP × 1 and a flat 10
    /// give 10 + 500 + 200 + 120 + 0 + 300 = 1130.
    /// </summary>
    public int TotalScore => FavoriteWeaponScore + WavesScore + LevelScore + GameTimeScore + AccuracyScore + XpScore;

    public void SaveStatistic()
    {
        // The stored high score is read before the SetIntIfGreater calls below overwrite it. A
        // rank is therefore sent only when this run beats the previous best for the mode, and the
        // callback ignores the result.
        if (TotalScore > SaveTools.GetInt(SaveTools.HiscoreToPrefsKey(currentGameMode), 0))
        {
            AutoSingletonBehaviour<NetworkServicesManager>.Instance.SendRank(currentGameMode, TotalScore, SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount, _ => { });
        }

        // Each per-mode best keeps the larger of the stored and current values.
        SaveTools.SetIntIfGreater(SaveTools.WavesToPrefsKey(currentGameMode), SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount);
        SaveTools.SetIntIfGreater(SaveTools.HiscoreToPrefsKey(currentGameMode), TotalScore);
        SaveTools.SetIntIfGreater(SaveTools.BestTimeToPrefsKey(currentGameMode), GameTime);
        SaveTools.SetIntIfGreater(SaveTools.BestXpToPrefsKey(currentGameMode), xpStateInfo.Xp);

        // Lifetime totals are added to, so calling this twice for the same match counts it twice.
        SaveTools.AddInt(PrefsKey.Stats_AllTime, GameTime);
        SaveTools.SetIntIfGreater(PrefsKey.Stats_MaxLevel, xpStateInfo.Level);
        SaveTools.AddInt(PrefsKey.Stats_Meters, Mathf.FloorToInt(DistanceMoved));
        SaveTools.AddInt(PrefsKey.Stats_HealthBox, HealthBonusesCollected);
        SaveTools.AddInt(PrefsKey.Stats_Cars, CarsDestroyed);
        SaveTools.AddInt(PrefsKey.Stats_TD_TurretSpawns, turretsSpawned);
        SaveTools.AddInt(PrefsKey.Stats_Coop_Revives, reviveSuccessed);

        for (int i = 0; i < weaponKillingInfo.Length; ++i)
        {
            // Kills recorded under WeaponType.None are not saved.
            if (weaponKillingInfo[i].type != WeaponType.None)
                SaveTools.AddInt(SaveTools.WeaponTypeToPrefsKey(weaponKillingInfo[i].type), weaponKillingInfo[i].count);
        }

        for (int i = 0; i < killedZombies.Length; ++i)
        {
            SaveTools.AddInt(SaveTools.ZombieTypeToPrefsKey(killedZombies[i].type), killedZombies[i].count);
        }

        for (int i = 0; i < perkUsingInfo.Length; ++i)
        {
            SaveTools.AddInt(SaveTools.PerkTypeToPrefsKey(perkUsingInfo[i].type), perkUsingInfo[i].count);
        }

        millionaireAchievement.Apply();
        // Saved values are flushed only after every key and the millionaire achievement have been
        // written.
        SaveTools.Save();
    }

    public ModeType GameMode
    {
        get => currentGameMode;
        set
        {
            currentGameMode = value;
            // Modes not listed leave xpPerKill at its previous value.
            switch (value)
            {
                case ModeType.Survival: xpPerKill = survivalXpPerKill; break;
                case ModeType.Td: xpPerKill = tdXpPerKill; break;
                case ModeType.Coop: xpPerKill = coopXpPerKill; break;
            }
        }
    }

    /// <summary>
    /// Clears match counters but leaves paused, the game mode and each entry's type field
    /// untouched; Resume is still needed to start timing.
    /// </summary>
    public void Reset()
    {
        DistanceMoved = 0;
        HealthBonusesCollected = 0;
        CarsDestroyed = 0;
        turretsSpawned = 0;
        ReviveSuccessed = 0;
        gameTime = 0;
        xpStateInfo.Reset();
        for (int i = 0; i < weaponsInfo.Length; ++i)
        {
            weaponsInfo[i].Reset();
        }
        for (int i = 0; i < weaponKillingInfo.Length; ++i)
        {
            weaponKillingInfo[i].count = 0;
        }
        for (int i = 0; i < perkUsingInfo.Length; ++i)
        {
            perkUsingInfo[i].count = 0;
        }
        for (int i = 0; i < killedZombies.Length; ++i)
        {
            killedZombies[i].count = 0;
        }
        ResetKillingAnnouncer();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    private void ResetKillingAnnouncer()
    {
        killingAnnouncerTime = 0;
        killingAnnouncerCount = 0;
        killingAnnouncerCountPrev = 0;
    }

    private void UpdateKillingAnnouncer(float deltaTime)
    {
        // The window timer runs from the first kill of a streak and later kills don't extend it.
        // With a 3 s duration, kills at 0 s and 2.5 s share one streak, while a kill at 3.5 s
        // starts a new streak after the reset.
        if (killingAnnouncerCount != 0)
        {
            killingAnnouncerTime += deltaTime;
            if (killingAnnouncerTime > killingAnnouncerDuration)
            {
                ResetKillingAnnouncer();
                return;
            }
            
            for (int i = 0; i < killingAnnouncerInfo.Length; ++i)
            {
                // A threshold fires when it lies above the previous count and at or below the
                // current one: going from 2 to 6 kills in one frame with thresholds 3 and 5
                // announces both.
                if (killingAnnouncerCount >= killingAnnouncerInfo[i].countToAnnounce && killingAnnouncerCountPrev < killingAnnouncerInfo[i].countToAnnounce)
                {
                    SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(killingAnnouncerInfo[i].announcement);
                }
            }

            killingAnnouncerCountPrev = killingAnnouncerCount;
        }
    }

    /// <summary>
    /// For one player, tracks how long the current weapon has been held without switching and the
    /// longest such stretch, whose weapon is that player's favorite.
    /// </summary>
    [Serializable] private struct WeponInfo
    {
        [SerializeField] public WeaponType favoriteWeapon;
        [SerializeField] public float favoriteWeaponTime;
        [SerializeField] public WeaponType currentWeapon;
        [SerializeField] public float currentWeaponTime;

        public void Update(float deltaTime)
        {
            currentWeaponTime += deltaTime;
            // The favorite changes only when the current stretch is strictly longer than the
            // record.
            if (currentWeaponTime > favoriteWeaponTime)
            {
                favoriteWeapon = currentWeapon;
                favoriteWeaponTime = currentWeaponTime;
            }
        }

        public void SetWeapon(WeaponType weapon)
        {
            // Reselecting the weapon already held keeps its running time.
            if (currentWeapon != weapon)
            {
                currentWeapon = weapon;
                currentWeaponTime = 0;
            }
        }

        public void Reset()
        {
            favoriteWeapon = WeaponType.None;
            favoriteWeaponTime = 0;
            currentWeapon = WeaponType.None;
            currentWeaponTime = 0;
        }
    }

    /// <summary>
    /// Combines saved lifetime kills per weapon with new kills and unlocks the achievement once
    /// every weapon other than None has reached the unlock condition.
    /// </summary>
    [Serializable] private class LockNLoadAchievement
    {
        private float unlockCondition;
        /// <summary>
        /// maskToUnlock holds one bit per weapon other than None, plus one; mask collects the bits
        /// of weapons that have met the condition.
        /// </summary>
        private uint maskToUnlock;
        private uint mask;
        private int[] values;
        public void Init()
        {
            OnLoad();
            // OnLoad runs again after each save load, so counts and mask are rebuilt from the
            // stored values.
            AutoSingletonBehaviour<SaveManager>.Instance.OnAfterLoad += OnLoad;
        }

        public void Release()
        {
            AutoSingletonBehaviour<SaveManager>.Instance.OnAfterLoad -= OnLoad;
        }

        public void Update(WeaponType type, int count)
        {
            var index = (int)type;
            // Once mask equals maskToUnlock the achievement is done and further kills are ignored.
            if (mask != maskToUnlock && type != WeaponType.None)
            {
                values[index] += count;
                if (values[index] >= unlockCondition)
                {
                    mask |= 1U << index;
                    // With weapon bits starting at bit 1, such as weapons on bits 1 to 3,
                    // maskToUnlock is 0b1110 + 1 = 0b1111, and a full mask 0b1110 plus one matches
                    // it.
                    if (mask + 1U == maskToUnlock)
                    {
                        mask = maskToUnlock;
                        AutoSingletonBehaviour<AchievementsManager>.Instance.Unlock(AchievementType.LockNLoad);
                    }
                }
            }
        }

        private void OnLoad()
        {
            // Stays float.MaxValue when the achievement is not found, so no weapon can qualify.
            unlockCondition = AutoSingletonBehaviour<AchievementsManager>.Instance.GetAchievement(AchievementType.LockNLoad)?.UnlockCondition ?? float.MaxValue;
            maskToUnlock = 0;
            mask = 0;
            var allWeaponTypes = Enum.GetValues(typeof(WeaponType));
            values = new int[allWeaponTypes.Length];
            foreach (WeaponType type in allWeaponTypes)
            {
                if (type != WeaponType.None)
                {
                    values[(int)type] = SaveTools.GetInt(SaveTools.WeaponTypeToPrefsKey(type), 0);
                    maskToUnlock |= 1U << (int)type;
                    if (values[(int)type] >= unlockCondition)
                    {
                        mask |= 1U << (int)type;
                    }
                }
            }

            // Slot 0 is pinned to int.MinValue, so counts added there stay far below any
            // condition.
            values[0] = int.MinValue;
            maskToUnlock += 1;
        }
    }

    [Serializable] private struct KilledZombies
    {
        public ZombieType type;
        public int count;
    }

    [Serializable] private struct KillingAnnouncerInfo
    {
        public AnnouncementInfo announcement;
        public int countToAnnounce;
    }

    [Serializable] private struct PerkUsingInfo
    {
        public PerkType type;
        public int count;
    }

    [Serializable] private struct WeaponKillingInfo
    {
        public WeaponType type;
        public int count;
    }
}
