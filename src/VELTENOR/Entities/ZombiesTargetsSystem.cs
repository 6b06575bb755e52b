/*
 * Chooses which entities zombies target and hands out that system's data arrays through one
 * interface. TargetType selects between the bunker system and the heroes system, and OnUpdate
 * schedules nothing.
 */
using UnityEngine;
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    public sealed class ZombiesTargetsSystem : SystemBase
    {
        public ZombieTargetType TargetType { get; set; }

        public override void OnCreateManager(int capacitys)
        {

        }

        public override void OnDestroyManager()
        {

        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            return inputDeps;
        }

        public IZombiesTargetsArrayData GetDataArraysUnsafe()
        {
            // Any value other than Bunker falls through to the heroes' data.
            if (TargetType == ZombieTargetType.Bunker)
            {
                var bunkerSystem = SceneSingletonBehaviour<SystemsManager>.Instance.BunkerSystem;
                bunkerSystem.GetDataArraysUnsafe(out BunkerArrayData bunkerData);
                // Returning the struct as an interface boxes a copy of it, though its native
                // arrays still point at the same data.
                return bunkerData;
            }
            else
            {
                var heroesSystem = SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem;
                heroesSystem.GetDataArraysUnsafe(out HeroArrayData heroData);
                return heroData;
            }
        }
    }
}
