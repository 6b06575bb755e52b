// The game scene's zombies: one entry per zombie type for ZombiesManager, with prefabs and per-mode configs for the common types.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Builds the entries for ZombiesManager's zombiesInfo list. Each entry, prefab and config is
    /// passed to Make as field-name and value pairs.
    /// </summary>
    internal static class Zombies
    {
        /// <summary>
        /// Yields one entry per ZombieType value, in enum order. A type that Bosses.Info answers
        /// for gets that entry. The five types in the switch get a prefab with tuned configs. Any
        /// other type gets an entry with no prefab and a pool size of 0.
        /// </summary>
        public static object[] Infos()
        {
            // One sound config and one visual config are made here, once, and every prefab built
            // below shares them.
            ZombieSoundsConfig sounds = Make.Asset<ZombieSoundsConfig>("ZombieSoundsConfig", "deathAudioClips", Prefabs.Clips("Zombie Death"),
                "deathFallAudioClips", Prefabs.Clips("Zombie Death Fall"), "takeDamageAudioClips", Prefabs.Clips("Zombie Take Damage"),
                "takeDamageIceAudioClips", Prefabs.Clips("Zombie Take Damage Ice"), "takeDamageToxicAudioClips", Prefabs.Clips("Zombie Take Damage Toxic"),
                "meleeAttackVariants", Variants("Zombie Attack"));
            ZombieVisualConfig visual = Make.Asset<ZombieVisualConfig>("ZombieVisualConfig", "materials", new[] { Prefabs.Material("Zombie") });
            var infos = new List<object>();
            foreach (ZombieType type in Enum.GetValues(typeof(ZombieType)))
            {
                // Bosses.Info is checked before the switch, so its answer wins even for a type
                // that the switch also lists.
                if (Bosses.Info(type) is object boss)
                {
                    infos.Add(boss);
                    continue;
                }
                BaseZombieController prefab = type switch
                {
                    ZombieType.Easy => Zombie<SimpleZombieController>("Zombie Easy", sounds, visual),
                    ZombieType.Woman => Zombie<SimpleZombieController>("Zombie Woman", sounds, visual),
                    ZombieType.Runner => Zombie<SimpleZombieController>("Zombie Runner", sounds, visual, "attackFinishDuration", 0.4f),
                    ZombieType.Bomberman => Zombie<BombermanZombieController>("Zombie Bomberman", sounds, visual,
                        "receiveDamageVariants", Variants("Bomberman Take Damage"), "explosionWave", new HexWaveConfig(0.2f, 0.2f, 0.5f, 3, 1, true, false, false, false),
                        "explosionAudioClips", Prefabs.Clips("Bomberman Explosion")),
                    // The fat zombie: slow and tough, each hit staggers it.
                    ZombieType.Boss => Zombie<BossZombieController>("Zombie Fat", sounds, visual, "receiveDamageVariants", Variants("Fat Take Damage")),
                    _ => null,
                };
                // A type with no prefab still gets an entry with its type set, but with an empty
                // pool.
                if (prefab == null)
                {
                    infos.Add(Make.Item(typeof(ZombiesManager), "zombiesInfo", "type", type, "initialPoolSize", 0));
                    continue;
                }
                // Health is 500 for Boss, 150 for Bomberman, 80 for Woman and 100 otherwise. Run
                // speed is 4.5 for Runner, 2 for Boss and 3 otherwise. Coop multiplies health and
                // damage by 1.5, so Woman has 80 health and 10 damage in survival and 120 health
                // and 15 damage in coop.
                float hp = type == ZombieType.Boss ? 500f : type == ZombieType.Bomberman ? 150f : type == ZombieType.Woman ? 80f : 100f,
                    run = type == ZombieType.Runner ? 4.5f : type == ZombieType.Boss ? 2f : 3f;
                // Each type with a prefab starts with a pool of 4. Survival and td differ only in
                // reach (1 against 3.5), and coop differs only in the 1.5 scaling.
                infos.Add(Make.Item(typeof(ZombiesManager), "zombiesInfo", "type", type, "prefabs", new[] { prefab }, "initialPoolSize", 4,
                    "survivalConfig", Config(type, hp, run, 1f), "tdConfig", Config(type, hp, run, 1f, 3.5f), "coopConfig", Config(type, hp * 1.5f, run, 1.5f)));
            }
            return infos.ToArray();
        }

        /// <summary>
        /// The prefab root holds the controller T. Its "Model" child holds an Animator and a
        /// SkinnedMeshRenderer with the Zombie material, and its "Audio" child holds an
        /// AudioSource.
        /// </summary>
        private static T Zombie<T>(string name, ZombieSoundsConfig sounds, ZombieVisualConfig visual, params object[] fields) where T : BaseZombieController
        {
            GameObject zombie = Make.Prefab(Make.Object(name));
            GameObject model = Make.Object("Model", zombie.transform);
            Make.Add<Animator>(model);
            Make.Add<SkinnedMeshRenderer>(model).sharedMaterial = Prefabs.Material("Zombie");
            Make.Add<AudioSource>(Make.Object("Audio", zombie.transform));
            // The shared sound and visual configs come first, and the caller's extra pairs (such
            // as Runner's attackFinishDuration) are appended after them.
            var all = new List<object> { "soundConfig", sounds, "visualConfig", visual };
            all.AddRange(fields);
            return Make.Add<T>(zombie, all.ToArray());
        }

        // In Td the zombies attack the bunker from outside its obstacle ring (2.7 + their radius), hence the longer reach.
        private static ZombieConfigWrapper Config(ZombieType type, float hp, float run, float damage, float reach = 1f) =>
            Make.Asset<ZombieConfigWrapper>(type + " Config", "config", Make.Item<ZombieConfig>("type", type, "maxHp", hp, "damage", 10f * damage,
                "attackDistance", reach, "attackRadius", 0.8f, "distanceToMakeDamage", 0.5f, "hotTemperedDamage", 10f,
                "walkSpeed", 1.5f, "runSpeed", run, "radius", 0.5f,
                "targetDetectDistanceToWalk", 100f, "targetDetectDistanceToRun", 12f, "invisibleTargetDetectDistanceToRun", 3f));

        /// <summary>
        /// Wraps the named clips as the single variant inside a SoundsVariants item. The melee
        /// attack and the take-damage sounds of Bomberman and the fat zombie use this.
        /// </summary>
        private static object Variants(string name) =>
            Make.Item<SoundsVariants>("variants", new[] { Make.Item(typeof(SoundsVariants), "variants", "audioClips", Prefabs.Clips(name)) });
    }
}
