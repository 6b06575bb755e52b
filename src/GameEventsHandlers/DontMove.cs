/*
 * Game event that turns movement off for every alive player hero at start and turns it back on for
 * the alive heroes at finish.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class DontMove : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.MovingEnabled = false;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Sets the flag to true outright rather than restoring a value saved at start.
                heroController.MovingEnabled = true;
            }
        }
    }
}
