/*
 * A countdown timer advanced by the caller. Check adds the passed delta time and returns true
 * once, on the call where elapsed time first exceeds duration, then false until reset. Being a
 * struct, it must be advanced through a field, not a copy.
 */
using System;
using UnityEngine;

[Serializable]
public struct TimeEvent
{
    float duration;
    float time;

    bool finished;

    public TimeEvent(float duration)
    {
        this.duration = duration;
        time = 0f;
        finished = false;
    }

    /// <summary>
    /// Leaves finished unset, so the next Check with a positive delta returns true.
    /// </summary>
    public void Finish()
    {
        time = duration;
    }

    public void Reset()
    {
        time = 0f;
        finished = false;
    }

    public void Reset(float duration)
    {
        this.duration = duration;
        time = 0f;
        finished = false;
    }

    public bool Check(float deltaTime)
    {
        if (finished)
            return false;

        time += deltaTime;

        if (time > duration)
        {
            time = duration;
            finished = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Duration 2 at time 0.5 gives 0.25. A zero duration divides by zero.
    /// </summary>
    public float Progress { get { return time / duration; } }

    public float Duration { get { return duration; } }

    public float TimeLeft { get { return duration - time; } }
}
