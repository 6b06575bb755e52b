/*
 * Game event that takes 20 Hp from each alive player hero once at start, e.g. 75 becomes 55;
 * finish does not give it back.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class HealthMinus : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.Hp -= 20f;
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
