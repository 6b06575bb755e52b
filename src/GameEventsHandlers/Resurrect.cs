/*
 * Game event that sets the Revive flag on each alive player hero at start; it never clears the
 * flag itself.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Resurrect : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.Revive = true;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
