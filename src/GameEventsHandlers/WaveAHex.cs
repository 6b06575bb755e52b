/*
 * Sends a hex grid wave out from each alive player hero's position when the event starts; one
 * config, built once before the loop, is passed by ref to every CreateWave call.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class WaveAHex : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            var waveConfig = new HexWaveConfig(2f, 0.2f, 4f, 4, 32, true, true, true, true);
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                HexManager.Instance.CreateWave(hero.transform.localPosition.XZ(), ref waveConfig);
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
