/*
 * Coroutine versions of Invoke and InvokeRepeating that take a delegate instead of a method name.
 * Each public method starts an iterator on the given MonoBehaviour and returns the Coroutine,
 * which is the handle for StopCoroutine. The coroutine also ends when the host is destroyed or its
 * GameObject is deactivated. A zero delay skips the wait entirely.
 */
using System;
using System.Collections;
using UnityEngine;

public static class InvokeTools
{

    public static Coroutine Invoke(this MonoBehaviour monoBehaviour, Action action, float time)
    {
        return monoBehaviour.StartCoroutine(InvokeImpl(action, time));
    }

    static IEnumerator InvokeImpl(Action action, float time)
    {
        // With no yield before it, the action runs inside StartCoroutine, before Invoke returns.
        if(time != 0f)
            yield return new WaitForSeconds(time);

        action();
    }

    /// <summary>
    /// Not an extension method, so it must be called as InvokeTools.InvokeRepeating(behaviour,
    /// ...).
    /// </summary>
    public static Coroutine InvokeRepeating(MonoBehaviour monoBehaviour, Action action, float time, float repeatTime)
    {
        return monoBehaviour.StartCoroutine(InvokeRepeatingImpl(action, time, repeatTime));
    }

    static IEnumerator InvokeRepeatingImpl(Action action, float time, float repeatTime)
    {
        if (time != 0f)
            yield return new WaitForSeconds(time);

        // Never ends by itself; it runs until the coroutine is stopped or its host goes away.
        while (true)
        {
            action();

            yield return new WaitForSeconds(repeatTime);
        }
    }

    public static Coroutine InvokeRepeatingRealtime(MonoBehaviour monoBehaviour, Action action, float time, float repeatTime)
    {
        return monoBehaviour.StartCoroutine(InvokeRepeatingRealtimeImpl(action, time, repeatTime));
    }

    static IEnumerator InvokeRepeatingRealtimeImpl(Action action, float time, float repeatTime)
    {
        // Both the first delay and the repeats ignore Time.timeScale.
        if (time != 0f)
            yield return new WaitForSecondsRealtime(time);

        while (true)
        {
            action();

            yield return new WaitForSecondsRealtime(repeatTime);
        }
    }

    public static Coroutine InvokeRepeatingWithDuration(this MonoBehaviour monoBehaviour, Action repeatAction, Action exitAction, float time, float repeatTime, float duration)
    {
        return monoBehaviour.StartCoroutine(InvokeRepeatingImplWithDuration(repeatAction, exitAction, time, repeatTime, duration));
    }

    static IEnumerator InvokeRepeatingImplWithDuration(Action repeatAction, Action exitAction, float time, float repeatTime, float duration)
    {
        if (time != 0f)
            yield return new WaitForSeconds(time);

        // A zero repeatTime switches to once-per-frame calls, counting duration down by each
        // frame's scaled deltaTime.
        if (repeatTime == 0f)
        {
            while (duration > 0f)
            {
                repeatAction();
                duration -= Time.deltaTime;
                yield return null;
            }
        }
        else
        {
            // Example: for duration 1 and repeatTime 0.3, duration falls 1, 0.7, 0.4, 0.1, −0.2.
            // That gives four calls, and exitAction runs after the fourth wait.
            while (duration > 0f)
            {
                repeatAction();
                duration -= repeatTime;
                yield return new WaitForSeconds(repeatTime);
            }
        }

        // exitAction is optional and runs only when the loop ends by itself, not when the
        // coroutine is stopped.
        if (exitAction != null)
            exitAction();
    }

    public static Coroutine InvokeRepeatingWithDurationAndExitPredicate(this MonoBehaviour monoBehaviour, Action repeatAction, Action exitAction, Func<bool> exitPredicate, float time, float repeatTime, float duration)
    {
        return monoBehaviour.StartCoroutine(InvokeRepeatingImplWithDurationAndExitPredicate(repeatAction, exitAction, exitPredicate, time, repeatTime, duration));
    }

    static IEnumerator InvokeRepeatingImplWithDurationAndExitPredicate(Action repeatAction, Action exitAction, Func<bool> exitPredicate, float time, float repeatTime, float duration)
    {
        if (time != 0f)
            yield return new WaitForSeconds(time);

        if (repeatTime == 0f)
        {
            // exitPredicate is called before every repeat and must not be null. If it is already
            // true at the start, no repeat runs but exitAction still does.
            while (duration > 0f && !exitPredicate())
            {
                repeatAction();
                duration -= Time.deltaTime;
                yield return null;
            }
        }
        else
        {
            while (duration > 0f && !exitPredicate())
            {
                repeatAction();
                duration -= repeatTime;
                yield return new WaitForSeconds(repeatTime);
            }
        }

        if (exitAction != null)
            exitAction();
    }
}
