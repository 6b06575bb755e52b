/*
 * Placeholder info source whose Info is always null, not an empty array.
 */
using UnityEngine;

public class EmptyAchievementInfoReceiver<T> : IAchievementInfoReceiver<T>
{
    public IAchievement<T>[] Info
    {
        get
        {
            return null;
        }
    }
}
