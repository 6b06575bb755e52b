/*
 * Starts a hex sector wave at (30, 0) with direction Vector2.left, which is (-1, 0) and points
 * back toward (0, 0). It then schedules a repeating hole-creation call for each hero alive at that
 * moment. OnUpdate and OnFinish are empty.
 */
using UnityEngine;

namespace GameEventsHandlers {
    public class WaveEast : IGameEventHandler {
        public void OnStart(GameEventConfig info) {
            var waveInfo = new HexSectorWaveConfig(Vector2.left, 10, 2f, 0.5f, 5, 0, 40, true, true);
            SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(new Vector2(30, 0), ref waveInfo);
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {
                // Each loop pass gives the lambda its own hero, and the lambda reads that hero's
                // localPosition each time it runs, so each hole is placed at the hero's current
                // spot.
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
