/*
 * Do-nothing achievements manager: it ignores every update and reports zero progress, locked
 * status and a null achievement for any key, so callers can use it where achievements are
 * unavailable.
 */
using UnityEngine;

public class EmptyAchievementsManager<T> : IAchievementsManager<T>
{
    public void Init(IAchievement<T>[] achievements)
    {
    }

    public void Add(T achievement, float value)
    {
    }

    public void Set(T achievement, float value)
    {
    }

    public void Unlock(T achievement)
    {
    }

    public float Get(T achievement)
    {
        return 0;
    }

    public bool GetStatus(T achievement)
    {
        return false;
    }

    public IAchievement<T> GetAchievement(T achievement)
    {
        return null;
    }
}
