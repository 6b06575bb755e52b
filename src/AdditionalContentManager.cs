/*
 * Decides from the local clock whether seasonal content is unlocked, and registers itself as an
 * auto-created singleton before the first scene loads. HasAccess reads DateTime.Now on each call,
 * so the answer follows the current date with no cached state.
 */
using System;
using UnityEngine;


[AddComponentMenu("")]
public class AdditionalContentManager : AutoSingletonBehaviour<AdditionalContentManager>
{
    #region Properties

    #endregion



    #region Methods All
    public bool HasAccess(AdditionalContentType type)
    {
        if (type == AdditionalContentType.Halloween)
        {
            DateTime curTime = DateTime.Now;
            // Only the days after the 24th of month 10 pass.
            return (curTime.Month == 10) && (curTime.Day > 24);
        }

        if (type == AdditionalContentType.Christmas)
        {
            DateTime curTime = DateTime.Now;
            // The window crosses the year boundary, so the December and January checks are joined
            // with OR; any other type falls through to false.
            return ((curTime.Month == 12) && (curTime.Day > 19)) || ((curTime.Month == 1) && (curTime.Day < 8));
        }

        return false;
    }
    #endregion



    #region Implementation of BaseSingletonBehaviour
    protected override void Init()
    {

    }
    #endregion



    #region Singleton methods
    private AdditionalContentManager()
    {
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
    #endregion
}
