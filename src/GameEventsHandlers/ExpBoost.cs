/*
 * Game event that doubles the experience multiplier while it runs and sets it back to 1 at finish.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class ExpBoost : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier = 2f;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            // Writes 1 outright, not the value that was there at start.
            GameStatisticManager.Instance.XpStateInfo.XpMultiplier = 1f;
        }
    }
}
