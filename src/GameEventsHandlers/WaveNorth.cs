/*
 * Starts a hex sector wave at (0, 30) with direction Vector2.down, which points back toward (0,
 * 0). It then schedules hole creation under each hero in AlivePlayerHeroes. The list is read once,
 * so heroes that become alive later get no holes.
 */
using UnityEngine;

namespace GameEventsHandlers {
    public class WaveNorth : IGameEventHandler {
        public void OnStart(GameEventConfig info) {
            var waveInfo = new HexSectorWaveConfig(Vector2.down, 10, 2f, 0.5f, 5, 0, 40, true, true);
            SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(new Vector2(0, 30), ref waveInfo);
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {
                // Position is read when the scheduled call runs, not when it is scheduled, so
                // holes follow the hero as it moves.
                InvokeTools.InvokeRepeatingWithDuration(hero, () => {
                    SceneSingletonBehaviour<HexManager>.Instance.CreateHole(MathTools.XZ(hero.transform.localPosition), 0, 1, 0f, 0f, 0.25f);
                }, null, 0f, 0f, 2f);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime) {
        }

        public void OnFinish(GameEventConfig info) {
        }
    }
}
