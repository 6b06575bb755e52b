/*
 * Runs an ongoing earthquake over the hex grid. Each update marks the area under every live player
 * hero as used, sets off bursts of random waves or quake drawings with shake effects at random
 * intervals, and loops the event's sound if one was supplied. OnStart only picks up the clip and
 * sets the sound timing, and OnFinish releases the used areas.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Quake : IGameEventHandler
    {
        private static HexDrawingType[] quakes = new HexDrawingType[]
        {
            HexDrawingType.Quake1,
            HexDrawingType.Quake2,
            HexDrawingType.Quake3,
            HexDrawingType.Quake4
        };

        /// <summary>
        /// One slot per player hero, in AllPlayerHeroes order; each slot holds the area last added
        /// for that hero.
        /// </summary>
        private HexUsedArea[] usedAreas = new HexUsedArea[4];

        /// <summary>
        /// Both start at zero, so the first update sets off a burst at once; later gaps are drawn
        /// between 0.2 and 1.2 seconds.
        /// </summary>
        private float repeatDuration;
        private float repeatTime;

        private float soundDuration;
        private float soundTime;
        private AudioClip audioClip;

        public void OnStart(GameEventConfig info)
        {
            if (info is AudioClipGameEventConfig)
            {
                audioClip = (info as AudioClipGameEventConfig).AudioClip;
            }
            // Without a clip the duration stays at float.MaxValue, so UpdateSound never plays;
            // with one, soundTime starts full so the first update plays it.
            soundDuration = float.MaxValue;
            if (audioClip)
            {
                soundDuration = audioClip.length;
                soundTime = soundDuration;
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
            UpdateUsedArea();
            UpdateWaves(deltaTime);
            UpdateSound(deltaTime);
        }

        public void OnFinish(GameEventConfig info)
        {
            for (var i = 0; i < usedAreas.Length; i++)
            {
                HexManager.Instance.RemoveUsedArea(usedAreas[i]);
            }
        }

        private void UpdateUsedArea()
        {
            var index = 0;
            foreach (var hero in HeroesManager.Instance.AllPlayerHeroes)
            {
                if (hero.gameObject.activeSelf && hero.IsAlive)
                {
                    // The old area is removed before the new one is added, so each hero holds one
                    // area that follows it.
                    HexManager.Instance.RemoveUsedArea(usedAreas[index]);
                    // The radius is rounded up, so 1.2 becomes 2.
                    usedAreas[index] = HexManager.Instance.AddUsedArea(hero.transform.localPosition.XZ(), (uint)Mathf.CeilToInt(hero.Config.Radius));
                }
                // Counted for inactive or dead heroes too, keeping every hero on its own slot;
                // such a hero's slot keeps its last area until OnFinish.
                index++;
            }
        }

        private void UpdateWaves(float deltaTime)
        {
            repeatTime += deltaTime;
            if (repeatTime >= repeatDuration)
            {
                repeatTime = 0f;
                repeatDuration = Random.Range(0.2f, 1.2f);
                // Integer Random.Range excludes its upper bound, so each burst has 7 or 8 points.
                for (int count = Random.Range(7, 9), i = 0; i < count; i++)
                {
                    // Points fall in a 30 by 30 square centered on the arena origin.
                    var position = new Vector2(Random.Range(-15f, 15f), Random.Range(-15f, 15f));
                    EffectsManager.Instance.AddShakeEffect(position);
                    if (Random.value > 0.5f) // 50% wave 50% drawing
                    {
                        // The last integer argument is 4, 5 or 6, since the upper bound 7 is
                        // excluded.
                        var waveConfig = new HexWaveConfig(0.2f, 0.2f, Random.Range(-4f, 3f), 0, (uint)Random.Range(4, 7), false, true, true, true);
                        HexManager.Instance.CreateWave(position, ref waveConfig);
                    }
                    else
                    {
                        // Picks one of the four quake drawings, each equally likely.
                        HexManager.Instance.CreateDrawing(position, quakes[Random.Range(0, quakes.Length)]);
                    }
                }
            }
        }

        private void UpdateSound(float deltaTime)
        {
            soundTime += deltaTime;
            if (soundTime >= soundDuration)
            {
                // Replays once per clip length, so a 3 s clip restarts every 3 s.
                soundTime = 0f;
                AudioManager.Instance.PlaySound(audioClip);
            }
        }
    }
}
