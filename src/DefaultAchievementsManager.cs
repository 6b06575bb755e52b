/*
 * Tracks float progress per achievement key and marks an achievement unlocked once progress
 * reaches its UnlockCondition, raising OnAfterUnlock. Init must run before any other call. It
 * builds the progress table, subscribes OnSave and OnLoad to the SaveManager's save and load
 * events, and loads stored progress at once. Each entry is saved to prefs under its own key built
 * from the prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefaultAchievementsManager<T> : IAchievementsManager<T> 
{
    protected const string namePrefix = "Ach_";
    public Action<IAchievement<T>> OnAfterUnlock = delegate { };
    [Serializable]
    protected sealed class Achievement
    {
        public bool Unlocked { get; set; }
        public string SaveName { get; set; }
        public T id;
        public float progress;
        public IAchievement<T> info;
    }
    /// <summary>
    /// Rebuilt by Init; every accessor below uses the indexer, so a key not passed to Init throws
    /// KeyNotFoundException.
    /// </summary>
    protected Dictionary<T, Achievement> progress;

    public virtual void Init(IAchievement<T>[] achievements)
    {
        progress = new Dictionary<T, Achievement>();
        foreach (IAchievement<T> achievement in achievements)
        {
            // Assignment through the indexer means a duplicate Type replaces the earlier entry
            // instead of throwing; a key Kills is saved as Ach_Kills.
            progress[achievement.Type] = new Achievement { id = achievement.Type, progress = 0.0f, Unlocked = false, info = achievement, SaveName = namePrefix + achievement.Type.ToString() };
        }
        SaveManager.InstantiateSingleton();
        SaveManager.Instance.OnBeforeSave += OnSave;
        SaveManager.Instance.OnAfterLoad += OnLoad;
        OnLoad();

    }
    ~DefaultAchievementsManager()
    {
        SaveManager.Instance.OnBeforeSave -= OnSave;
        SaveManager.Instance.OnAfterLoad -= OnLoad;
    }
    public void Add(T achievement, float value)
    {
        // Zero or negative amounts are ignored, and an unlocked achievement stops accumulating.
        if (value > 0)
        {
            Achievement achieve = progress[achievement];
            if (achieve.Unlocked)
                return;
            achieve.progress += value;
            CheckUnlockState(achievement);
        }
    }
    public void Set(T achievement, float value)
    {
        Achievement item = progress[achievement];
        // Progress only rises: a lower or equal value is ignored. Example: with progress 4, Set to
        // 3 does nothing, and Set to 12 with a condition of 10 unlocks. Unlike Add, Unlocked is
        // not checked here.
        if (item.progress < value)
        {
             item.progress = value;
            CheckUnlockState(achievement);
        }
    }
    protected virtual void CheckUnlockState(T achievement)
    {
        var item = progress[achievement];
        // Example: condition 10, progress 9.5, then Add 0.5 gives 10, which unlocks and fires the
        // event.
        if (item.progress >= item.info.UnlockCondition)
        {
            item.Unlocked = true;
            OnAfterUnlock(item.info);
        }
    }
    public void Unlock(T achievement)
    {
        // Has no effect when progress already meets or exceeds the condition, because Set needs a
        // strictly higher value.
        Set(achievement, progress[achievement].info.UnlockCondition);
    }

    public float Get(T achievement)
    {
        return progress[achievement].progress;
    }

    public bool GetStatus(T achievement)
    {
        return progress[achievement].Unlocked;
    }

    public IAchievement<T> GetAchievement(T achievement)
    {
        return progress[achievement].info;
    }



    private void OnSave()
    {
        // Only progress is written; Unlocked is recomputed from it on load.
        foreach (var item in progress.Values)
        {
            SaveManager.Instance.Prefs.SetFloat(item.SaveName, item.progress);
        }
    }

    /// <summary>
    /// Loading restores progress and recomputes Unlocked from it without firing OnAfterUnlock.
    /// </summary>
    private void OnLoad()
    {
        foreach (var item in progress.Values)
        {
            // A missing key loads as 0.
            item.progress = SaveManager.Instance.Prefs.GetFloat(item.SaveName, 0.0f); 
            item.Unlocked = item.progress >= item.info.UnlockCondition;
        }
    }
}
