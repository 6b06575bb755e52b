/*
 * Game event that disables both movement and aiming for every alive player hero at start and
 * re-enables both at finish; nothing happens per frame.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Freeze : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.MovingEnabled = false;
                heroController.AimingEnabled = false;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // Both flags are set to true outright, not restored from values saved at start.
                heroController.MovingEnabled = true;
                heroController.AimingEnabled = true;
            }
        }
    }
}
