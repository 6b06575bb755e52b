/*
 * Holds a player's experience state: a level table built from a power curve, the running XP total,
 * multipliers, regeneration and the count of unspent perks. Init builds the table and then resets.
 * AddXp, called directly or through Update regeneration, scales the XP and advances as many levels
 * as it covers. It raises OnLevelUp and OnPerksChanged once for each level gained.
 */
using System;
using UnityEngine;
using CustomAttributes;

[Serializable]
public class XpStateInfo
{
    [Serializable]
    public struct LevelConfig
    {
        [SerializeField] private int maxLevel;
        [SerializeField] private float multiplier;
        [SerializeField] private float adder;
        [SerializeField] private float power;
        public int MaxLevel { get { return maxLevel; } }
        public float Multiplier { get { return multiplier; } }
        public float Adder { get { return adder; } }
        public float Power { get { return power; } }
    }

    [Serializable]
    public struct LevelXp
    {
        public int maxXp;
        public int prevXp;
    }

    [Header("Dev")]
    [SerializeField, ReadOnly] private float xp;
    [SerializeField, ReadOnly] private float xpRegen;
    [SerializeField, ReadOnly] private float xpMultiplier;
    [SerializeField, ReadOnly] private float xpPerKillMultiplier;
    [SerializeField, ReadOnly] private bool xpBlocker;
    [SerializeField, ReadOnly] private int level;
    [SerializeField, ReadOnly] private int availablePerksQuantity;

    [SerializeField, ReadOnly] private LevelXp[] levelsXp;
    
    private AchievementWrapper levelUpAchievement;
    private AchievementWrapper highscoreAchievement;

    public void Init(LevelConfig levelConfig)
    {
        levelUpAchievement = new AchievementWrapper(AchievementType.LevelUp);
        highscoreAchievement = new AchievementWrapper(AchievementType.Highscore);

        // Index 0 is a placeholder and play starts at level 1; Level is used as an index, so
        // MaxLevel must be at least 2.
        levelsXp = new LevelXp[levelConfig.MaxLevel];
        levelsXp[0].maxXp = 0;
        levelsXp[0].prevXp = 0;
        for (int i = 1; i < levelConfig.MaxLevel; ++i)
        {
            // maxXp is the XP needed within level i, rounded to the nearest whole number, and
            // prevXp is the total needed to reach that level. With multiplier 10, adder 0 and
            // power 2, maxXp is 10 and 40 for levels 1 and 2, and prevXp is 0, 10 and 50 for
            // levels 1 to 3.
            levelsXp[i].maxXp = (int)(levelConfig.Multiplier * (levelConfig.Adder + Mathf.Pow(i, levelConfig.Power)) + 0.5f);
            levelsXp[i].prevXp = levelsXp[i - 1].maxXp + levelsXp[i - 1].prevXp;
        }

        Reset();
    }

    public void Reset()
    {
        xp = 0;
        xpRegen = 0;
        xpMultiplier = 1;
        xpPerKillMultiplier = 1;
        xpBlocker = false;
        level = 1;
        availablePerksQuantity = 0;
        // Raised so listeners see the perk count return to zero.
        OnPerksChanged();
    }

    public void Update(float deltaTime)
    {
        if (xpRegen != 0)
        {
            // Regeneration goes through AddXp, so the blocker and multiplier apply to it too.
            AddXp(deltaTime * xpRegen);
        }
    }

    public int Xp => Mathf.FloorToInt(xp);

    public float XpRegen
    {
        get { return xpRegen; }
        set { xpRegen = value; }
    }

    public float XpMultiplier
    {
        get { return xpMultiplier; }
        set { xpMultiplier = value; }
    }
    
    public float XpPerKillMultiplier
    {
        get { return xpPerKillMultiplier; }
        set { xpPerKillMultiplier = value; }
    }

    public bool XpBlocker
    {
        get { return xpBlocker; }
        set { xpBlocker = value; }
    }

    public int Level => level;
    public int CurrentLevelXp => Xp - levelsXp[level].prevXp;
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event Action OnLevelUp = () => { };
    public void AddXp(float value, bool forceUnblock = false)
    {
        // At the last table level, index MaxLevel - 1, no more XP is added at all.
        if ((!xpBlocker || forceUnblock) && level < levelsXp.Length - 1)
        {
            xp += value * xpMultiplier;
            // One grant can cover several levels. With the table above, going from 0 to 55 XP
            // passes levels 1 and 2 and stops at level 3 with 5 of 90, granting two perks.
            while (level < levelsXp.Length - 1 && Xp - levelsXp[level].prevXp >= levelsXp[level].maxXp)
            {
                ++level;
                ++availablePerksQuantity;
                OnLevelUp();
                OnPerksChanged();
            }
            levelUpAchievement.Progress = level;
            highscoreAchievement.Progress = xp;
        }
    }
    
    public int Perks => availablePerksQuantity;
    public event Action OnPerksChanged = () => { };
    public void AddPerks(int value)
    {
        // Negative values remove perks, but the count is clamped at zero.
        availablePerksQuantity = Mathf.Max(availablePerksQuantity + value, 0);
        OnPerksChanged();
    }

    public void UsePerk()
    {
        availablePerksQuantity = Mathf.Max(availablePerksQuantity - 1, 0);
        OnPerksChanged();
    }

    public int CurrentLevelMaxXp => levelsXp[level].maxXp;
}
