/*
 * Tracks one achievement's progress against its unlock condition and reports it to
 * AchievementsManager the first time progress reaches that condition. The constructor reads
 * progress and condition from the manager. It reads them again each time SaveManager raises
 * OnAfterLoad, and that reload also clears the unlocked flag so a later assignment can report
 * again.
 */
using System;

public class AchievementWrapper
{
    private AchievementType type;
    private float unlockCondition;
    private float progress;
    private bool unlocked;

    public float Progress
    {
        get => progress;
        set
        {
            progress = value;
            // Progress equal to or above the condition unlocks.
            if (!unlocked && progress >= unlockCondition)
            {
                Apply();
                unlocked = true;
            }
        }
    }

    public AchievementWrapper(AchievementType type)
    {
        this.type = type;

        // MaxValue keeps any progress from unlocking until OnLoad finds info for the type.
        unlockCondition = float.MaxValue;
        progress = 0.0f;
        unlocked = false;

        OnLoad();
        AutoSingletonBehaviour<SaveManager>.Instance.OnAfterLoad += OnLoad;
    }
    ~AchievementWrapper()
    {
        AutoSingletonBehaviour<SaveManager>.Instance.OnAfterLoad -= OnLoad;
    }

    public void Apply()
    {
        AutoSingletonBehaviour<AchievementsManager>.Instance.Set(type, progress);
    }

    private void OnLoad()
    {
        IAchievement<AchievementType> achievementInfo = AutoSingletonBehaviour<AchievementsManager>.Instance.GetAchievement(type);
        if (achievementInfo != null)
        {
            progress = AutoSingletonBehaviour<AchievementsManager>.Instance.Get(achievementInfo.Type);
            unlockCondition = achievementInfo.UnlockCondition;
            unlocked = false;
        }
    }
}
