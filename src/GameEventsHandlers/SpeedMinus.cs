/*
 * Game event that lowers each alive player hero's speed multiplier by 0.2 at start and raises it
 * by 0.2 at finish.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class SpeedMinus : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Reads and writes the multiplier stored under the event's TypeName, adjusting it
                // rather than overwriting it; e.g. 1.0 becomes 0.8 here and goes back to 1.0 at
                // finish.
                heroController.SetSpeedMultiplier(info.TypeName, heroController.GetSpeedMultiplier(info.TypeName) - 0.2f);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.SetSpeedMultiplier(info.TypeName, heroController.GetSpeedMultiplier(info.TypeName) + 0.2f);
            }
        }
    }
}
