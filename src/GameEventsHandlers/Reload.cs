/*
 * Game event that, at start, sets the current action of every alive player hero to Reload; update
 * and finish are empty.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Reload : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.CurrentAction = HeroAction.Reload;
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
