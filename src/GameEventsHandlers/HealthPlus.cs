/*
 * Game event that adds 20 Hp to each alive player hero once at start, e.g. 40 becomes 60; finish
 * does not take it back.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class HealthPlus : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.Hp += 20f;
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
