/*
 * Puts either a Donger or a Rhino wave at the front of the zombie waves at event start, unless a
 * boss is spawning or the game runs in Td mode.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Dongers : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            if (ZombiesWavesManager.Instance.BossSpawning || GameManager.Instance.CurrentGameMode == ModeType.Td) return;
            // Random.value lies in [0, 1], so each name is picked about half the time.
            if (Random.value > 0.5f)
            {
                ZombiesWavesManager.Instance.AddWaveToBeginWithName("Donger");
            }
            else
            {
                ZombiesWavesManager.Instance.AddWaveToBeginWithName("Rhino");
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
