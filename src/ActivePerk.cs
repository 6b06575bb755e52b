/*
 * Tracks one running perk on a hero. It holds the perk's config, handler and duration, adds
 * elapsed time on each Update, and forwards to the handler's OnUpdate while the perk runs or to
 * OnFinish once it stops. Finish calls OnFinish directly, without the time check.
 */
using UnityEngine;
using System;

public class ActivePerk
{
    #region Variables

    private float time;
    private float duration;
    private PerkConfig info;
    private HeroController hero;
    private IPerkHandler handler;

    #endregion Variables



    #region Properties

    public PerkConfig Info
    {
        get { return info; }
    }

    public HeroController Hero
    {
        get { return hero; }
    }

    public IPerkHandler Handler
    {
        get { return handler; }
    }

    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    public float Progress
    {
        get
        {
            // Zero or infinite durations report 0 instead of dividing. Otherwise it is a plain
            // ratio, e.g. time 1.5 of duration 3 gives 0.5.
            if (duration == 0 || float.IsInfinity(duration))
            {
                return 0;
            }
            return time / duration;
        }
    }

    #endregion Properties



    #region Public functions

    public ActivePerk(HeroController hero, PerkConfig info, IPerkHandler handler, float duration)
    {
        this.info = info;
        this.hero = hero;
        this.handler = handler;
        this.duration = duration;
        time = 0;
    }

    /// <summary>
    /// Time is added before the check, so the tick that reaches the duration calls OnFinish instead
    /// of OnUpdate. With duration 1 and 0.5 ticks, the first tick updates and returns true; the
    /// second reaches 1.0, finishes and returns false. A handler reporting IsActive false also ends
    /// it on that tick.
    /// </summary>
    public bool Update(float deltaTime)
    {
        time += deltaTime;

        if (time < duration && handler.IsActive)
        {
            handler.OnUpdate(hero, info, deltaTime);
            return true;
        }

        handler.OnFinish(hero, info);
        return false;
    }

    public void Finish()
    {
        handler.OnFinish(hero, info);
    }

    #endregion Public functions
}
