/*
 * Game event that raises each alive player hero's speed multiplier by 0.2 at start and lowers it
 * by 0.2 at finish.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class SpeedPlus : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Works on the multiplier stored under the event's TypeName, adding rather than
                // overwriting; e.g. 1.0 becomes 1.2 here and finish brings it back to 1.0.
                heroController.SetSpeedMultiplier(info.TypeName, heroController.GetSpeedMultiplier(info.TypeName) + 0.2f);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.SetSpeedMultiplier(info.TypeName, heroController.GetSpeedMultiplier(info.TypeName) - 0.2f);
            }
        }
    }
}
