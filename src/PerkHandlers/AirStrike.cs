/*
 * Runs a timed bombing run over the arena. While enough of the perk's duration remains, OnUpdate
 * drops a bomb at a random arena point every 0.2–0.6 s and shows a falling effect and sound for
 * it. Each bomb is kept in airBombs with its own timer. When a bomb has fallen for fallingDuration
 * seconds, the same loop dents the hex floor, damages zombies in a random radius, plays the
 * explosion effect, shake and sound, and removes the bomb from the list. OnStart only stores the
 * config for its audio clips, and OnFinish clears nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PerkHandlers
{
    public class AirStrike : IPerkHandler
    {
        /// <summary>
        /// Per-bomb state: the seconds since the bomb was dropped and its ground position, checked
        /// against fallingDuration in OnUpdate.
        /// </summary>
        private class AirBomb
        {
            public float time = 0;
            public Vector2 position = Vector2.zero;
        }

        public bool IsActive => true;

        private List<AirBomb> airBombs = new List<AirBomb>();
        private float spawnCooldownTime = 0;
        /// <summary>
        /// Total seconds since the perk began, compared with info.Duration to stop spawning near
        /// the end.
        /// </summary>
        private float time = 0;
        private float explosionDamage = 500;
        private float fallingDuration = 3;
        /// <summary>
        /// Starts at 0, so the first bomb spawns on the first update; after that it is rerolled on
        /// every drop.
        /// </summary>
        private float spawnCooldownDuration = 0;
        private AirStrikePerkConfig airStrikeInfo = default;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // If info is another config type, airStrikeInfo stays null and the ?. calls below pass
            // a null clip instead of throwing here.
            if (info is AirStrikePerkConfig airStrikePerkConfig)
            {
                airStrikeInfo = airStrikePerkConfig;
            }
            
            SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(airStrikeInfo?.StartAudioClip);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            time += Time.deltaTime;
            // Spawning stops once less than 3.6 s (3 × 1.2) remain, e.g. at time 6.4 of a 10 s
            // perk, so the last bomb lands with about 0.6 s of duration left.
            if (info.Duration - time > fallingDuration * 1.2f)
            {
                spawnCooldownTime += Time.deltaTime;
                if (spawnCooldownTime >= spawnCooldownDuration)
                {
                    spawnCooldownTime = 0;
                    spawnCooldownDuration = Random.Range(0.2f, 0.6f);
                    // These are the int overloads, which exclude the maximum, so each coordinate
                    // is a whole number from -15 to 14.
                    var position = new Vector3(Random.Range(-15, 15), 0,
                        Random.Range(-15, 15));

                    SceneSingletonBehaviour<EffectsManager>.Instance
                        .InstantiateEffect(EffectType.AirStrike).transform.position = position;

                    airBombs.Add(new AirBomb()
                    {
                        position = MathTools.XZ(position),
                        time = 0
                    });
                    SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(airStrikeInfo?.FallingAudioClip, position);
                }
            }


            // Walks backwards so that RemoveAt(i) does not shift an unvisited bomb into the
            // current index.
            for (int i = airBombs.Count - 1; i >= 0; i--)
            {
                airBombs[i].time += Time.deltaTime;
                if (airBombs[i].time >= fallingDuration)
                {
                    // Int overloads again: depth is -1 or -2 and rad is 4, 5 or 6, and the same
                    // values feed the wave, the hole and the damage area.
                    var depth = -Random.Range(1, 3);
                    var rad = (uint)Random.Range(4, 7);
                    
                    var config = new HexWaveConfig(0.4f, 0.4f, depth, 0, rad, false, true, true, true);
                    SceneSingletonBehaviour<HexManager>.Instance.CreateWave(airBombs[i].position, ref config);
                    SceneSingletonBehaviour<HexManager>.Instance
                        .CreateHole(airBombs[i].position, 0, 1, depth, 0, 0.4f);
                    VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.AllZombies, 
                        airBombs[i].position, rad, explosionDamage);

                    var effectPosition = MathTools.XAY(airBombs[i].position, 0);
                    SceneSingletonBehaviour<EffectsManager>.Instance
                        .InstantiateEffect(EffectType.AirStrikeExplosion).transform.position = effectPosition;
                    SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(effectPosition);
                    SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(airStrikeInfo?.ExplosionAudioClip, effectPosition);

                    // Removal happens only after the explosion, so each bomb explodes exactly
                    // once.
                    airBombs.RemoveAt(i);
                }
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
