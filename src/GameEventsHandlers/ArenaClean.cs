/*
 * Flashes a white color wave across the hex grid from the arena center, then clears the arena
 * units; update and finish do nothing.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class ArenaClean : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            var colorWaveConfig = new HexColorWaveConfig(2.5f, 0u, 35u, 7u, true, false);
            // The config is passed by ref, which needs a variable, hence the local above.
            HexManager.Instance.CreateColorWave(Vector2.zero, new Color(1f, 1f, 1f), false, ref colorWaveConfig);
            ArenaUnitsManager.Instance.Clean();
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
