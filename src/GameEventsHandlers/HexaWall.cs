/*
 * Raises a circular wall on the hex grid around each alive player hero's position when the event
 * starts, with the same size and timing values for every hero.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class HexaWall : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                HexManager.Instance.CreateCircleWall(hero.transform.localPosition.XZ(), 3, 5f, 1f);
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
