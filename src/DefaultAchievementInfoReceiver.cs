/*
 * Builds one achievement entry per AchievementType value from the Achievements resource, indexed
 * by the value's integer, so the enum values must run from 0 to count-1.
 */
using System;
using UnityEngine;

public class DefaultAchievementInfoReceiver : IAchievementInfoReceiver<AchievementType>
{
    private const string achievementsAsset = "Achievements/Achievements";

    private Achievement[] info;
    public IAchievement<AchievementType>[] Info => info;

    public DefaultAchievementInfoReceiver()
    {
        Achievements achievements = Resources.Load<Achievements>(achievementsAsset);
        Array values = Enum.GetValues(typeof(AchievementType));
        info = new Achievement[values.Length];
        foreach (AchievementType item in values)
        {
            int index = Array.FindIndex(achievements.AchievementsInfo, (Achievement value) => value.Type == item);
            // Types missing from the asset get a placeholder with condition float.MaxValue and id
            // 0.
            info[(int)item] = ((index >= 0) ? achievements.AchievementsInfo[index] : new Achievement(item, float.MaxValue, 0));
        }
    }
}
