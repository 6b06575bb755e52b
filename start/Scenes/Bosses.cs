// The game scene's bosses: a prefab and per-mode config for each boss type, the boss spawn action, and the auto waves
// after the first six, one per boss (Wave6 the big boss ... Wave11 the rhino), which the cheat menu's wave buttons also start.
using System.Collections.Generic;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Builds the game scene's bosses in code. Info turns a boss type into a ZombiesManager entry:
    /// the switch picks a controller type, Boss&lt;T&gt; makes the prefab root with its animator,
    /// model, audio child and controller, and Config supplies one health config per mode. State,
    /// Step, Raise, Melee, Scream and Animator build the animator controllers, tying each state to
    /// an Action number. Waves yields one wave per entry of Types, in order, each spawning its boss
    /// through Action and sharing one prepare, start and finish set; Named yields a lone boss wave.
    /// Projectiles yields the shot assets.
    /// </summary>
    internal static class Bosses
    {
        /// <summary>
        /// The order here is the wave order: Waves names entry i "Wave" + (first + i), so with
        /// first 6 the big boss is Wave6 and the rhino Wave11. Each type also needs a case in
        /// Info's switch, or Info returns null and no zombiesInfo entry exists for it.
        /// </summary>
        private static readonly ZombieType[] Types =
            { ZombieType.BigBoss, ZombieType.BigdumbBoss, ZombieType.TwoheadedBoss, ZombieType.DinosaurBoss, ZombieType.FlyingBoss, ZombieType.RhinoBoss };

        // The ZombiesManager entry of a boss type, or null for the common zombies.
        public static object Info(ZombieType type)
        {
            // Each case gives Boss<T> an animator controller and a lambda that takes the new
            // model's transform and returns alternating field name and value pairs. Child calls
            // inside the lambda therefore parent hands, necks, guns, emitters and sockets under
            // the model. The flying boss's prefab also passes through Prefabs.Looped, and the
            // rhino's through Rhino.
            BaseZombieController prefab = type switch
            {
                ZombieType.BigBoss => Boss<BigBossZombieController>(type, Animator(Melee(3f), Scream(2f), State("ReceiveDamage", 4f, 0.8f)), model => new object[] {
                    "handTransform", Child(model, "Hand", Hand), "neckTransform", Child(model, "Neck"), "attackAudioClips", Prefabs.Clips("Big Boss Attack"),
                    "screamAudioClip", Prefabs.Clip("Big Boss Scream"), "specialPreAttackDrawing", Drawing("Target1"), "specialAttackDrawing", Drawing("Target2"),
                    "specialAttackDrawingWaves", new[] { Drawing("Mandala") }, "specialAttackDrawingWaveConfig", new HexDrawingWaveConfig(1f, 4),
                    "attackWaveConfig", Wave, "bossInvulnerableAttackToLose", 2, "bossInvulnerableCulldownDuration", 6f,
                    "noiseAudioClip", Prefabs.Clip("Big Boss Noise"), "stepAudioClips", Prefabs.Clips("Big Boss Step") }),
                ZombieType.BigdumbBoss => Boss<BigDumbBossZombieController>(type, Animator(Melee(3f)), model => new object[] {
                    "handTransform", Child(model, "Hand", Hand), "attackCooldownDuration", 1f, "attackAudioClips", Prefabs.Clips("Big Dumb Boss Attack"),
                    "attackWaveConfig", Wave, "stepAudioClips", Prefabs.Clips("Big Dumb Boss Step") }),
                ZombieType.TwoheadedBoss => Boss<TwoheadedBossZombieController>(type,
                    Animator(Scream(2f), State("Attack", 3f, 1f, "Attack", 0.4f), State("Pickup", 4f, 0.8f, "Pickup", 0.5f)), model => new object[] {
                    "handTransform", Child(model, "Hand"), "neckTransform", Child(model, "Neck"), "screamDuration", 1.5f, "pickupDuration", 0.8f,
                    "attackDuration", 1f, "takeDamageScreamChance", 0.2f, "attacksToHeavy", 3, "screamWaveConfig", Wave,
                    "attackWaveConfig", new HexSectorWaveConfig(Vector2.up, 60f, 0.3f, 0.3f, 0.5f, 6, 1, true, false), "attackWaveOffset", 1f,
                    "screamAudioClips", Prefabs.Clips("Twoheaded Scream"), "stepAudioClips", Prefabs.Clips("Twoheaded Step"),
                    "takeDamageScreamAudioClips", Prefabs.Clips("Twoheaded Take Damage Scream") }),
                // The dinosaur's own rockets hurt it: they chase the hero, who leads them back onto it.
                ZombieType.DinosaurBoss => Boss<DinosaurBossZombieController>(type, Prefabs.Controller(State("Idle", 0f, 1f), Step(State("Walk", 1f, 1f)),
                    State("Tracking", 2f, 1f), State("Attack", 3f, 1f), State("Dying", 4f, 2f, "Death", 0.6f), State("Dead", 5f, 1f)), model => new object[] {
                    "attackBulletsDuration", 1.5f, "receiveRocketDamageDuration", 1f, "trackingeDuration", 1f, "attackBulletsInterval", 0.5f,
                    "stepDamageForHeroes", 5f, "stepDamageForZombies", 50f, "attacksCountToRocket", 1,
                    "gunsTransforms", new[] { Child(model, "Gun Left"), Child(model, "Gun Right") }, "rocketTransform", Child(model, "Rocket"),
                    "attackBulletsAudioClips", Prefabs.Clips("Dinosaur Bullets"), "rocketHitAudioClips", Prefabs.Clips("Dinosaur Rocket Hit"),
                    "rocketAttackAudioClips", Prefabs.Clips("Dinosaur Rocket"), "stepAudioClips", Prefabs.Clips("Dinosaur Step") }),
                ZombieType.FlyingBoss => Prefabs.Looped(Boss<FlyingBossZombieController>(type, Prefabs.Controller(State("Idle", 0f, 1f),
                    State("Attack", 1f, 1f, "Attack", 0.5f), State("ShieldBreak", 2f, 1f), State("Dying", 3f, 1f), State("Dead", 4f, 1f)), model => new object[] {
                    "maxShield", 500f, "obstacleRadius", 1.5f, "idleDuration", 2f, "attackDuration", 2f, "shieldBreakDuration", 4f,
                    "idleSoundCooldownDuration", 1f, "attackRotationSpeed", 180f, "attackCooldownDuration", 0.5f, "idleRotationSpeed", 2f,
                    "busgsEmitionTransforms", new[] { Child(model, "Emitter Left", new Vector3(-0.6f, 1f, -1.5f), 180f), Child(model, "Emitter Right", new Vector3(0.6f, 1f, -1.5f), 180f) },
                    "idleAudioClips", Prefabs.Clips("Flying Idle"), "shieldHitAudioClips", Prefabs.Clips("Flying Shield Hit"),
                    "shieldExplodeAudioClip", Prefabs.Clip("Flying Shield Explode"), "shieldRecoverAudioClip", Prefabs.Clip("Flying Shield Recover") })),
                // The rhino charges; its parts (head, neck, body) are the obstacles it pushes through the swarm, and shots along its
                // horn ricochet.
                // Its clips call its sound handlers by name: it breathes standing, roars and trots before a charge, and steps in it.
                ZombieType.RhinoBoss => Rhino(Boss<RhinoBossZombieController>(type, Prefabs.Controller(Raise(State("Idle", 0f, 1f), 0.5f, "OnAnimationEventBreathe"),
                    Raise(Raise(State("PreRun", 1f, 1f), 0.1f, "OnAnimationEventRoar"), 0.6f, "OnAnimationEventTrot"), Raise(State("Run", 2f, 1f), 0.5f, "OnAnimationEventStep"),
                    Melee(3f), State("Impact", 4f, 0.8f), State("Dying", 5f, 2f, "Death", 0.6f), State("Dead", 6f, 1f)), model => new object[] {
                    "damagedSectorWaveConfig", new HexSectorWaveConfig(Vector2.up, 60f, 0.3f, 0.3f, 0.5f, 5, 1, true, false),
                    "attackSectorWaveConfig", new HexSectorWaveConfig(Vector2.up, 60f, 0.3f, 0.3f, 0.5f, 5, 1, true, false), "damagedSectorWaveOffset", 1f,
                    "poisonRadiuses", new[] { 0f, 1f, 2f, 3f }, "poisonDamage", 2f, "postRunDistance", 3f,
                    "searchRotationSpeedMultiplier", 1f, "runRotationSpeedMultiplier", 0.3f, "postRunRotationSpeedMultiplier", 1f,
                    "preRunDuration", 1.5f, "runDuration", 3f, "postRunDuration", 1f, "impactDuration", 1f, "preTeleportDuration", 0.5f, "teleportDuration", 0.5f,
                    "maxDirectionSwaps", 4, "maxCheckDirectionSwapsTime", 2f, "headDamage", 100f, "headDamageRadius", 1f, "minDamageAngle", 20f,
                    "impactAttackRadius", 2f, "impactDamage", 20f, "teleportAudioClip", Prefabs.Clip("Rhino Teleport"),
                    "runAudioClips", Prefabs.Clips("Rhino Run"), "attackAudioClips", Prefabs.Clips("Rhino Attack"), "preRunAudioClips", Prefabs.Clips("Rhino Pre Run"),
                    "ricochetAudioClips", Prefabs.Clips("Rhino Ricochet"), "stepAudioClips", Prefabs.Clips("Rhino Step"), "breatheAudioClips", Prefabs.Clips("Rhino Breathe"),
                    "preattackRoarAudioClips", Prefabs.Clips("Rhino Preattack Roar"), "preattackTrotAudioClips", Prefabs.Clips("Rhino Preattack Trot"),
                    "effectSockets", new[] { Child(model, "Socket Left"), Child(model, "Socket Right") } })),
                _ => null,
            };
            // Null only for types without a case, so common zombies get no prefab and no mode
            // configs.
            if (prefab == null)
            {
                return null;
            }
            // The rhino is hurt only from the side (shots along its horn ricochet), so it has less health.
            float hp = type == ZombieType.RhinoBoss ? 600f : 1500f;
            // Each mode gets its own asset from a separate Config call. Coop has 1.5 times the
            // solo health: 1500 becomes 2250, and the rhino's 600 becomes 900.
            return Make.Item(typeof(ZombiesManager), "zombiesInfo", "type", type, "prefabs", new[] { prefab }, "initialPoolSize", 0,
                "survivalConfig", Config(type, hp), "tdConfig", Config(type, hp), "coopConfig", Config(type, hp * 1.5f));
        }

        // A wave per boss: the boss action spawns the boss, then a few zombies follow. Past the last wave the waves manager
        // takes the wave named after the middle of the whole list (21 waves with the named ones: RoundToInt(10.5) = 10), so the
        // game replays Wave10 and Wave11 in turn and the bosses keep coming. The arena is cleared of units and pickups
        // for the boss, the announcer calls it in, and once it is over spikes rise from the floor.
        public static IEnumerable<ZombiesWaveInfo> Waves(int first)
        {
            // Built once, before the loop, so all six waves share these prepare, start and finish
            // sets; Actions takes action and number pairs.
            GameActions prepare = Scenes.Waves.Actions(Scenes.Waves.Action<ExplodeAllArenaUnitsAction>(), 1f, Scenes.Waves.Action<ResetBonusesAction>(), 1f);
            // The announcer's pool: two announcements, each a localization id with its clips.
            GameActions start = Scenes.Waves.Actions(Make.Asset<RandomLocalizedAnnouncerAction>("RandomLocalizedAnnouncerAction", "announcementsInfo", new[] {
                new AnnouncementInfo(true, "ANNOUNCER_NEW_ENCOUNTER", Prefabs.Clips("New Encounter")), new AnnouncementInfo(true, "ANNOUNCER_LETS_ROCK", Prefabs.Clips("Lets Rock")) }), 1f);
            // The Spikes drawing reuses HexDrawingWaveConfig(1f, 4), as do the big boss's special
            // attack and every spawn drawing in Action.
            GameActions finish = Scenes.Waves.Actions(Make.Asset<CreateDrawingWaveHexesAction>("CreateDrawingWaveHexesAction", "config", new HexDrawingWaveConfig(1f, 4),
                "drawing", Drawing("Spikes")), 1f);
            for (int i = 0; i < Types.Length; i++)
            {
                // Every boss wave lasts 8 with a cooldown of 6, may use any SpawnPointType value
                // and adds four Easy zombies. For example, first 6 and i 3 give "Wave9" with the
                // dinosaur's action.
                yield return Make.Item<ZombiesWaveInfo>("name", "Wave" + (first + i), "duration", 8f, "cooldown", 6f,
                    "spawnPoints", (SpawnPointType[])System.Enum.GetValues(typeof(SpawnPointType)),
                    "zombies", new[] { Make.Item<ZombiesWaveInfo.ZombiesCountInfo>("type", ZombieType.Easy, "count", 4) }, "bossAction", Action(Types[i]),
                    "actionsOnPrepare", prepare, "actionsOnStart", start, "actionsOnFinish", finish);
            }
        }

        // A boss wave that an event or a perk adds by its name.
        public static IEnumerable<ZombiesWaveInfo> Named(string name, ZombieType type)
        {
            // Unlike Waves, this wave has a cooldown of 0 and no prepare, start or finish actions,
            // so nothing clears, announces or spikes the arena.
            yield return Make.Item<ZombiesWaveInfo>("name", name, "duration", 8f, "cooldown", 0f,
                "spawnPoints", (SpawnPointType[])System.Enum.GetValues(typeof(SpawnPointType)),
                "zombies", new[] { Make.Item<ZombiesWaveInfo.ZombiesCountInfo>("type", ZombieType.Easy, "count", 4) }, "bossAction", Action(type));
        }

        /// <summary>
        /// One asset per call, named after the type, for example "RhinoBoss Action", so a boss used
        /// by both Waves and Named gets two. Every field except the boss type is shared. These
        /// include a hero wall of radius 1 and height 1, a boss hole of radius 2 and height -1,
        /// Target1 for the spawn, Target2 when there is no boss, and 5 position attempts.
        /// </summary>
        private static BaseBossAction Action(ZombieType type) => Make.Asset<BaseBossAction>(type + " Action", "bossType", type,
            "preSpawnDrawing", Drawing("None"), "preSpawnWaveColor", Color.red, "preSpawnColorWaveConfig", new HexColorWaveConfig(1f, 0, 2, 10, true, false),
            "preSpawnWaveConfig", new HexWaveConfig(0.5f, 0.5f, 0.5f, 0, 2, true, false, false, false),
            "heroWallRadius", 1u, "heroWallHeight", 1f, "heroWallMovingDuration", 0.5f, "bossHoleRadius", 2u, "bossHoleHeight", -1f, "bossHoleMovingDuration", 0.5f,
            "spawnDrawingWaveConfig", new HexDrawingWaveConfig(1f, 4), "spawnDrawings", new[] { Drawing("Target1") }, "noBossDrawing", Drawing("Target2"),
            "findPositionAttempts", 5, "findPositionDuration", 0.5f, "preSpawnWaveDuration", 0.5f, "hudDuration", 1f,
            "preSpawnWaveAudioClip", Prefabs.Clip("Boss Pre Spawn"), "spawnAudioClip", Prefabs.Clip("Boss Spawn"));

        /// <summary>
        /// The ground wave shared by three bosses: it is the big boss's and the big dumb boss's
        /// attack wave and the two-headed boss's scream wave.
        /// </summary>
        private static readonly HexWaveConfig Wave = new HexWaveConfig(0.3f, 0.3f, 0.5f, 0, 2, true, false, false, false);

        /// <summary>
        /// Wraps a drawing name in the HexDrawingTypeInfo that the fields take. The names used are
        /// Target1, Target2, Mandala, Spikes and None.
        /// </summary>
        private static object Drawing(string type) => Make.Item<HexDrawingTypeInfo>("type", type);

        /// <summary>
        /// Every boss gets the same stats apart from maximum health. Each call makes a fresh asset
        /// named type + " Config", for example "BigBoss Config".
        /// </summary>
        private static ZombieConfigWrapper Config(ZombieType type, float hp) =>
            Make.Asset<ZombieConfigWrapper>(type + " Config", "config", Make.Item<ZombieConfig>("type", type, "maxHp", hp, "damage", 20f,
                "attackDistance", 2.5f, "attackRadius", 1.5f, "distanceToMakeDamage", 1f, "hotTemperedDamage", 50f, "walkSpeed", 1.5f, "runSpeed", 2.5f,
                "radius", 1.2f, "targetDetectDistanceToWalk", 100f, "targetDetectDistanceToRun", 10f, "invisibleTargetDetectDistanceToRun", 4f));

        // The animator's states, entered by the Action value the boss controllers set; the curves cross zero where the controllers look for them.
        private static AnimatorControllerState State(string name, float action, float length, params object[] crossings) =>
            Prefabs.State(name, length, length == 1f, "Action", action, Prefabs.Curves(crossings));

        /// <summary>
        /// Replaces any curves that State gave with a single Step crossing at 0.5. It is applied
        /// only to walk states built without crossings, so nothing is lost, and it returns the same
        /// state for nesting.
        /// </summary>
        private static AnimatorControllerState Step(AnimatorControllerState state)
        {
            state.curves = Prefabs.Curves("Step", 0.5f);
            return state;
        }

        /// <summary>
        /// Appends an event that calls the named handler at the given time and returns the same
        /// state, so calls chain: the rhino's PreRun gets the roar at 0.1 and the trot at 0.6.
        /// </summary>
        private static AnimatorControllerState Raise(AnimatorControllerState state, float time, string function)
        {
            state.events.Add(Prefabs.Event(time, function));
            return state;
        }

        /// <summary>
        /// A 1.2-long attack whose curves cross at 0.5 and 0.9. Every boss that uses it enters it
        /// at Action 3.
        /// </summary>
        private static AnimatorControllerState Melee(float action) => State("Attack", action, 1.2f, "Attack", 0.5f, "AttackFinish", 0.9f);

        /// <summary>
        /// A 1.5-long scream crossing at 0.3 and 0.9. The big boss and the two-headed boss both
        /// enter it at Action 2.
        /// </summary>
        private static AnimatorControllerState Scream(float action) => State("Scream", action, 1.5f, "Scream", 0.3f, "ScreamFinish", 0.9f);

        // Idle, walk, dying and dead as the big bosses and the two-headed boss number them, with the boss's own states.
        private static RuntimeAnimatorController Animator(params AnimatorControllerState[] states)
        {
            // The shared numbering is 0 idle, 1 walk, 5 dying and 6 dead, which leaves 2 to 4 for
            // the caller. The big boss fills them with Scream, Melee and ReceiveDamage, the
            // two-headed boss with Scream, Attack and Pickup. The dinosaur, flying boss and rhino
            // number their states differently, so they call Prefabs.Controller directly.
            var all = new List<AnimatorControllerState> { State("Idle", 0f, 1f), Step(State("Walk", 1f, 1f)), State("Dying", 5f, 2f, "Death", 0.6f), State("Dead", 6f, 1f) };
            all.AddRange(states);
            return Prefabs.Controller(all.ToArray());
        }

        // The bosses' shots; the arena gun's lasers too.
        public static IEnumerable<ProjectileConfig> Projectiles()
        {
            // The arguments after the name are speed, damage, move type, hit type and alive
            // effect.
            yield return Projectile("TwoheadedBullet", 12f, 20f, "Simple", "Simple", "TwoheadedBullet");
            // The heavy shot is slower than the normal one (10 against 12) but does double the
            // damage (40). It uses the Twoheaded hit type and reuses the normal shot's effect.
            yield return Projectile("TwoheadedHeavyBullet", 10f, 40f, "Simple", "Twoheaded", "TwoheadedBullet");
            // The two bug shots differ only in their effect.
            yield return Projectile("FlyingBossPink", 6f, 10f, "FlyingBug", "Simple", "FlyingBossPinkBugBullet");
            yield return Projectile("FlyingBossGreen", 6f, 10f, "FlyingBug", "Simple", "FlyingBossGreenBugBullet");
            yield return Projectile("DinoBullet", 15f, 5f, "Simple", "Simple", "DinoBullet");
            // A slow rocket (6) that pursues the hero and deals 500, one third of a boss's 1500.
            yield return Projectile("DinoRocket", 6f, 500f, "PursueHero", "DinosaurExplosion", "DinoRocket");
            // Both lasers share speed 30 and the LaserGun effect. The one that targets the hero
            // deals 20 instead of 100.
            yield return Projectile("Laser", 30f, 100f, "Simple", "Simple", "LaserGun");
            yield return Projectile("LaserTargetHero", 30f, 20f, "Simple", "Simple", "LaserGun");
        }

        /// <summary>
        /// The shared parts are radius 0.3, duration 4, the BulletHitFlesh effect and the three hit
        /// clip sets. The one hit type given is used for flesh, obstacles and destroy alike.
        /// </summary>
        private static ProjectileConfig Projectile(string type, float speed, float damage, string move, string hit, string effect) =>
            Make.Asset<ProjectileConfig>(type, "projectile", Make.Item<ProjectileTypeInfo>("type", type), "radius", 0.3f, "duration", 4f, "speed", speed,
                "damage", damage, "aliveEffects", new[] { Make.Item<EffectTypeInfo>("type", effect) }, "hitEffect", Make.Item<EffectTypeInfo>("type", "BulletHitFlesh"),
                "moveType", Make.Item<ProjectileMoveTypeInfo>("type", move), "hitFleshType", Make.Item<ProjectileHitTypeInfo>("type", hit),
                "hitObstacleType", Make.Item<ProjectileHitTypeInfo>("type", hit), "destroyType", Make.Item<ProjectileHitTypeInfo>("type", hit),
                "hitFleshAudioClips", Prefabs.Clips("Hit Flesh"), "hitConcreteAudioClips", Prefabs.Clips("Hit Concrete"), "hitMetalAudioClips", Prefabs.Clips("Hit Metal"));

        /// <summary>
        /// Parts holds three obstacles along the Vector2 y axis: head at 1.5 with radius 0.8, neck
        /// at 0.5 with radius 1, body at -1 with radius 1.2. Target Areas holds one area from y 3
        /// to y 6.
        /// </summary>
        private static RhinoBossZombieController Rhino(RhinoBossZombieController rhino)
        {
            Make.Add<ObstaclesComponent>(Make.Object("Parts", rhino.transform), "obstacles",
                new[] { new Obstacle(new Vector2(0f, 1.5f), 0.8f), new Obstacle(new Vector2(0f, 0.5f), 1f), new Obstacle(new Vector2(0f, -1f), 1.2f) });
            Make.Add<TargetAreasComponent>(Make.Object("Target Areas", rhino.transform), "targetAreas", new[] { new TargetArea(new Vector2(0f, 3f), new Vector2(0f, 6f), 3f) });
            return rhino;
        }

        // A big boss's hand strikes in front of it, as far as its attack reaches.
        private static readonly Vector3 Hand = new Vector3(0f, 1.5f, 2f);

        /// <summary>
        /// Makes an empty child at a local position, turned yaw degrees about the vertical axis; by
        /// default it sits at the parent's origin, unrotated. The flying boss's emitters use 180,
        /// so their forward points along the parent's -z.
        /// </summary>
        private static Transform Child(Transform parent, string name, Vector3 position = default, float yaw = 0f)
        {
            Transform child = Make.Object(name, parent).transform;
            child.localPosition = position;
            child.localRotation = Quaternion.Euler(0f, yaw, 0f);
            return child;
        }

        // The boss carries its animator, so its clips' events reach its handlers (the rhino's sounds); its model carries its renderer and
        // the transforms its attacks start from (hands, neck, guns).
        private static T Boss<T>(ZombieType type, RuntimeAnimatorController controller, System.Func<Transform, object[]> fields) where T : BaseZombieController
        {
            // The root is named after the enum value, for example "RhinoBoss". The material and
            // the Sounds clips are looked up by that same name.
            GameObject boss = Make.Prefab(Make.Object(type.ToString()));
            // The renderer and every transform the lambda makes go on this child, not on the root.
            GameObject model = Make.Object("Model", boss.transform);
            Make.Add<Animator>(boss, "runtimeAnimatorController", controller);
            Make.Add<SkinnedMeshRenderer>(model).sharedMaterial = Prefabs.Material(type.ToString());
            Make.Add<AudioSource>(Make.Object("Audio", boss.transform));
            // The two configs come first, then the boss's own pairs. The visual config lists only
            // the type's one material.
            var all = new List<object>
            {
                "soundConfig", Sounds(type), "visualConfig", Make.Asset<ZombieVisualConfig>(type + " Visual", "materials", new[] { Prefabs.Material(type.ToString()) }),
            };
            // The lambda runs here, once, after the model exists, so its Child calls have a
            // parent.
            all.AddRange(fields(model.transform));
            // Adds the controller to the root and returns it; Info uses it as the prefab.
            return Make.Add<T>(boss, all.ToArray());
        }

        /// <summary>
        /// Each clip name is the enum name plus a suffix, for example "DinosaurBoss Take Damage
        /// Ice". meleeAttackVariants holds a single variant with the type + " Melee" clips.
        /// </summary>
        private static ZombieSoundsConfig Sounds(ZombieType type) => Make.Asset<ZombieSoundsConfig>(type + " Sounds",
            "deathAudioClips", Prefabs.Clips(type + " Death"), "deathFallAudioClips", Prefabs.Clips(type + " Death Fall"),
            "takeDamageAudioClips", Prefabs.Clips(type + " Take Damage"), "takeDamageIceAudioClips", Prefabs.Clips(type + " Take Damage Ice"),
            "takeDamageToxicAudioClips", Prefabs.Clips(type + " Take Damage Toxic"),
            "meleeAttackVariants", Make.Item<SoundsVariants>("variants", new[] { Make.Item(typeof(SoundsVariants), "variants", "audioClips", Prefabs.Clips(type + " Melee")) }));
    }
}
