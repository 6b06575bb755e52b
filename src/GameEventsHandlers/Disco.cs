/*
 * Starts white color waves over the hex grid, one per alive player hero, all from the arena center
 * and sharing one config; nothing runs on update or finish.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Disco : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            var colorWaveConfig = new HexColorWaveConfig(2.5f, 0u, 35u, 12u, true, true);
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                HexManager.Instance.CreateColorWave(Vector2.zero, new Color(1f, 1f, 1f), false, ref colorWaveConfig);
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
