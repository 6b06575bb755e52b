/*
 * Opens a hole in the hex grid at each alive player hero's position when the event starts; the
 * call differs from HexaDig and HexaPit only in its second argument, here 1.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class HexaHole : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                HexManager.Instance.CreateHole(hero.transform.localPosition.XZ(), 3u, 1u, 5f, 1f);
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
