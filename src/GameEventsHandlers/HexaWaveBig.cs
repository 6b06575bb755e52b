/*
 * Game event that, at start, launches one hex wave at each alive player hero's position, all with
 * the same fixed wave configuration.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class HexaWaveBig : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            // Built once outside the loop and passed by ref, so any change CreateWave makes to it
            // carries into the next hero's wave.
            HexWaveConfig config = new HexWaveConfig(2f,
                    0.2f,
                    4f,
                    4,
                    32,
                    false,
                    true,
                    true,
                    true);

            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                HexManager.Instance.CreateWave(heroController.transform.localPosition.XZ(), ref config);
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
