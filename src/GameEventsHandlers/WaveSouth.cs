/*
 * Starts a hex sector wave at (0, -30) moving along Vector2.up, so the wave heads toward (0, 0).
 * It then ties a repeating hole-creation call to each currently alive hero.
 */
using UnityEngine;

namespace GameEventsHandlers {
    public class WaveSouth : IGameEventHandler {
        public void OnStart(GameEventConfig info) {
            var waveInfo = new HexSectorWaveConfig(Vector2.up, 10, 2f, 0.5f, 5, 0, 40, true, true);
            SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(new Vector2(0, -30), ref waveInfo);
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {
                // The closure captures this iteration's hero, so each hero's calls track only that
                // hero's position.
                InvokeTools.InvokeRepeatingWithDuration(hero, () => {
                    SceneSingletonBehaviour<HexManager>.Instance.CreateHole(MathTools.XZ(hero.transform.localPosition), 0, 1, 0f, 0f, 0.25f);
                }, null, 0f, 0f, 2f);
            }
        }

        /// <summary>
        /// Because OnUpdate and OnFinish are empty, the wave and the scheduled calls are the only
        /// effects of this event.
        /// </summary>
        public void OnUpdate(GameEventConfig info, float deltaTime) {
        }

        public void OnFinish(GameEventConfig info) {
        }
    }
}
