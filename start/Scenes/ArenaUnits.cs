// The game scene's arena units: the hazards that drop on the floor during the waves, one prefab per kind, and the
// per-mode waves that weigh which kinds drop (named like the zombie waves, whose every-wave action hands the name on).
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Builds the arena-unit setup in code: Manager wires the prefabs and one wave config per mode
    /// into ArenaUnitsManager, and WaveName gives the wave-name action asset.
    /// </summary>
    internal static class ArenaUnits
    {
        /// <summary>
        /// The values go in as name, value pairs; Prefabs and Waves run anew for each field, so
        /// each mode's config is its own asset built from the same list.
        /// </summary>
        public static void Manager(GameObject go) => Make.Add<ArenaUnitsManager>(go, "unitsRootTag", GameScene.UnitsRoot, "unitsPrefabs", Prefabs(),
            "maxSpawnedUnits", 3, "maxUnitsToSpawn", 3, "spawnCooldown", 3f, "fissureCooldown", 8f, "minKillUnitCooldownDuration", 0.2f, "maxKillUnitCooldownDuration", 0.5f,
            "survivalWaveConfig", Waves("Survival"), "tdWaveConfig", Waves("Td"), "coopWaveConfig", Waves("Coop"));

        public static BaseGameAction WaveName() => Make.Asset<UpdateWaveNameArenaUnitsAction>("UpdateWaveNameArenaUnitsAction");

        // From Wave3 on (the boss waves too) every kind may drop; the minefield (the Minefield event's wave) drops naval mines, and at
        // Halloween (the additional content wave action) Wave5 drops pumpkins.
        private static ArenaUnitsWavesConfig Waves(string mode)
        {
            // Wave0 and Wave1 list no kinds, so their weights are empty; Wave2 lists six, and
            // MINEFIELD and HALLOWEEN sit among the numbered waves in the list.
            var waves = new List<ArenaUnitsWaveInfo>
            {
                Wave("Wave0"),
                Wave("Wave1"),
                Wave("Wave2", ArenaUnitType.D6, ArenaUnitType.Pumpkin, ArenaUnitType.FuelCan, ArenaUnitType.Nut, ArenaUnitType.Mine, ArenaUnitType.Hammer),
                Wave("MINEFIELD", ArenaUnitType.NavalExploding, ArenaUnitType.NavalHeavy),
                Wave("HALLOWEEN", ArenaUnitType.Pumpkin),
            };
            // Adds Wave3 through Wave11, nine waves of the same 21 kinds, making 14 waves per
            // mode; pumpkin, nut and mine are not among these 21.
            for (int i = 3; i <= 11; i++)
            {
                waves.Add(Wave("Wave" + i, ArenaUnitType.SmokingCar, ArenaUnitType.Swords, ArenaUnitType.TetrisL, ArenaUnitType.TetrisT, ArenaUnitType.TetrisI,
                    ArenaUnitType.Gun, ArenaUnitType.Saucer, ArenaUnitType.NavalExploding, ArenaUnitType.D6, ArenaUnitType.FuelCan, ArenaUnitType.Hammer,
                    ArenaUnitType.Panda, ArenaUnitType.Tons16, ArenaUnitType.Anvil, ArenaUnitType.Piano, ArenaUnitType.NavalHeavy, ArenaUnitType.NibblersShit,
                    ArenaUnitType.Satellite, ArenaUnitType.CarHp, ArenaUnitType.CarXp, ArenaUnitType.CarAmmo));
            }
            // The asset is named per mode, so the tower-defense one is "Arena Units Waves Td".
            return Make.Asset<ArenaUnitsWavesConfig>("Arena Units Waves " + mode, "waves", waves);
        }

        /// <summary>
        /// Gives every listed kind the same weight of 1f, so no kind is favoured within a wave; no
        /// kinds gives an empty weights array.
        /// </summary>
        private static ArenaUnitsWaveInfo Wave(string name, params ArenaUnitType[] types)
        {
            var weights = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                weights[i] = new ArenaUnitsWaveInfo.WeightInfo(types[i], 1f, 0f);
            }
            return Make.Item<ArenaUnitsWaveInfo>("name", name, "weights", weights);
        }

        /// <summary>
        /// One HexWaveConfig shared by the plain units, the smoking car, the bonus cars, the
        /// pumpkin, the nut, the D6, the saucer and the naval exploding unit, so changing it
        /// changes all their floor bumps.
        /// </summary>
        private static readonly HexWaveConfig Bump = new HexWaveConfig(0.3f, 0.3f, 0.4f, 1, 2, true, false, false, false);

        /// <summary>
        /// One prefab per kind, 24 in all, in a fixed order: Unit sets the shared fields and the
        /// kind's extra pairs, then Nut, Child, Muzzle and Looped wrap some results. Only the
        /// pumpkin gets float.PositiveInfinity as its duration.
        /// </summary>
        private static List<BaseArenaUnitController> Prefabs() => new List<BaseArenaUnitController>
        {
            Unit<D6ArenaUnitController>(ArenaUnitType.D6, 1f, 300, 20f, null, "bumpWaveConfig", Bump),
            Unit<PumpkinArenaUnitController>(ArenaUnitType.Pumpkin, 1f, 200, float.PositiveInfinity, null, "bumpWaveConfig", Bump,
                "minScale", 1.05f, "hitScaleFactor", 0.05f, "hitAudioClips", Scenes.Prefabs.Clips("Pumpkin Hit")),
            Nut(Unit<NutArenaUnitController>(ArenaUnitType.Nut, 1f, 300, 30f, null, "bumpWaveConfig", Bump,
                "minScale", 1.05f, "hitScaleFactor", 0.05f, "hitAudioClips", Scenes.Prefabs.Clips("Nut Hit"))),
            Unit<FuelCanArenaUnitController>(ArenaUnitType.FuelCan, 0.7f, 100, 25f, null, "fallingHeight", -3f, "explosionPoisonDamage", 20f, "explosionPoisonDuration", 3f),
            Child(Scenes.Prefabs.Looped(Unit<MineArenaUnitController>(ArenaUnitType.Mine, 0.5f, 50, 3f, null, "falling", false, "damageRadius", 2.5f, "heroDamage", 30f,
                "zombieDamage", 200f)), "blinkEffectGameObject", "Blink Effect"),
            Unit<HammerArenaUnitController>(ArenaUnitType.Hammer, 1f, 400, 15f, null, "pitConfig", new HexPitConfig(0.3f, 0.1f, -0.5f, 0.1f, 1, 1, false, false),
                "outWaveConfig", new HexWaveConfig(0.3f, 0.4f, 0.5f, 1, 2, true, false, false, false), "rotationDegreePerSecond", 180f),
            Scenes.Prefabs.Looped(Unit<SmokingCarArenaUnitController>(ArenaUnitType.SmokingCar, 1.5f, 500, 30f, null, "isCar", true, "bumpWaveConfig", Bump,
                "disappearingDuration", 1f, "disappearingHeight", -2f)),
            Scenes.Prefabs.Looped(Unit<SwordsArenaUnitController>(ArenaUnitType.Swords, 0.8f, 300, 15f, null, "deadly", true, "fallingHeight", -3f, "hitAnimatorSpeed", 2f)),
            Tetris(ArenaUnitType.TetrisL, new Vector2(0f, -1f), new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, -1f)),
            Tetris(ArenaUnitType.TetrisT, new Vector2(-1f, 0f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, -1f)),
            Tetris(ArenaUnitType.TetrisI, new Vector2(0f, -1.5f), new Vector2(0f, -0.5f), new Vector2(0f, 0.5f), new Vector2(0f, 1.5f)),
            Muzzle(Unit<GunArenaUnitController>(ArenaUnitType.Gun, 1f, 300, 12f, null, "fallingHeight", -3f, "shootingPreparingDuration", 0.3f, "shootingDuration", 0.3f,
                "reloadingDuration", 1f, "jumpDuration", 0.6f, "jumpHeight", 1f, "reloadingAudioClip", Scenes.Prefabs.Clip("Gun Reload"),
                "shotAudioClip", Scenes.Prefabs.Clip("Gun Shot"))),
            Unit<SaucerArenaUnitController>(ArenaUnitType.Saucer, 1.5f, 400, 12f, null, "bumpWaveConfig", Bump,
                "swingWaveConfig", new HexWaveConfig(0.2f, 0.3f, 0.2f, 1, 1, true, false, false, false), "finishWaveConfig", Bump,
                "rotationDegreePerSecond", 90f, "swingWaveDuration", 1f, "swingDistance", 0.3f, "swingTime", 1f),
            Unit<NavalExplodingArenaUnitController>(ArenaUnitType.NavalExploding, 1f, 150, 8f, null, "bumpWaveConfig", Bump,
                "maxScale", 1.2f, "scaleTime", 0.5f),
            Plain(ArenaUnitType.Panda, 1f, 300),
            Plain(ArenaUnitType.Tons16, 1.2f, 600),
            Plain(ArenaUnitType.Anvil, 0.7f, 400),
            Plain(ArenaUnitType.Piano, 1.2f, 300),
            Plain(ArenaUnitType.NavalHeavy, 1f, 600),
            Plain(ArenaUnitType.NibblersShit, 0.6f, 100),
            Plain(ArenaUnitType.Satellite, 1.5f, 500),
            Car(ArenaUnitType.CarHp, Make.Asset<SpawnBonusesAction>("SpawnBonusesAction Hp", "bonusType", BonusType.Hp)),
            Car(ArenaUnitType.CarXp, Make.Asset<SpawnBonusesAction>("SpawnBonusesAction Xp", "bonusType", BonusType.Xp)),
            Car(ArenaUnitType.CarAmmo, Make.Asset<SpawnRandomWeaponBonusesAction>("SpawnRandomWeaponBonusesAction"),
                Make.Asset<SpawnRandomRuneBonusesAction>("SpawnRandomRuneBonusesAction")),
        };

        // The plain dropping ones fall, bump the floor, stand a while and rise back, or burst when shot.
        private static BaseArenaUnitController Plain(ArenaUnitType type, float radius, int hp) =>
            Unit<DefaultArenaUnitController>(type, radius, hp, 20f, null, "bumpWaveConfig", Bump);

        // The cars leave their bonus where they burst.
        private static BaseArenaUnitController Car(ArenaUnitType type, params GameActionWithPosition[] actions) =>
            Scenes.Prefabs.Looped(Unit<SmokingCarArenaUnitController>(type, 1.5f, 500, 30f, null, "isCar", true, "bumpWaveConfig", Bump,
                "disappearingDuration", 1f, "disappearingHeight", -2f, "actionsOnExplosion", actions));

        private static BaseArenaUnitController Tetris(ArenaUnitType type, params Vector2[] blocks) =>
            Unit<TetrisArenaUnitController>(type, 0.5f, 300, 20f, blocks, "blipingAudioClip", Scenes.Prefabs.Clip("Tetris Blip"),
                "blippingDuration", 0.5f, "blippingHeight", 2f, "blippingMultiplier", 4f, "fadingAudioClip", Scenes.Prefabs.Clip("Tetris Fading"),
                "fadingDuration", 1f, "fadingVisibleDuration", 0.25f, "fadingInvisibleDuration", 0.25f);

        // A unit's footprint is one obstacle of the given radius, or one per block; it blocks (obstacles) and takes hits (damage obstacles).
        // The fuel can, the swords and the gun rise out of a hole, from below the floor; the hammer leaves a crater.
        private static T Unit<T>(ArenaUnitType type, float radius, int hp, float duration, Vector2[] blocks, params object[] fields) where T : BaseArenaUnitController
        {
            // The prefab root is named after the kind, such as Hammer, and carries the controller;
            // the Model child is what transformToAnimate points to.
            GameObject unit = Make.Prefab(Make.Object(type.ToString()));
            GameObject model = Make.Object("Model", unit.transform);
            // The Animator sits on Model, the same object the controller animates.
            Make.Add<Animator>(model);
            Make.Add<AudioSource>(Make.Object("Audio", unit.transform));
            // Without blocks a unit gets one block at its centre, so every kind but the Tetris
            // ones has a single round footprint.
            blocks ??= new[] { Vector2.zero };
            // Each obstacle is created once and the same array goes to both components, so the
            // blocking footprint and the damage footprint match.
            var obstacles = new object[blocks.Length];
            for (int i = 0; i < blocks.Length; i++)
            {
                obstacles[i] = new Obstacle(blocks[i], radius);
            }
            Make.Add<ObstaclesComponent>(Make.Object("Obstacles", unit.transform), "obstacles", obstacles);
            // Every unit's damage obstacles use the Metal material sound.
            Make.Add<DamageObstaclesComponent>(Make.Object("Damage Obstacles", unit.transform), "obstacles", obstacles,
                "materialSound", Make.Item<MaterialSoundInfo>("type", nameof(MaterialSound.Metal)));
            // Shared defaults as name, value pairs: a fall from 20f over 1f, an explosion over 1f,
            // and clips looked up by the kind's name, such as "Gun Falling", "Gun Bump" and "Gun
            // Explosion".
            var all = new List<object>
            {
                "type", type, "randomRotation", true, "falling", true, "hp", hp, "duration", duration, "fallingHeight", 20f, "fallingDuration", 1f,
                "explosionDuration", 1f, "fallingAudioClips", Scenes.Prefabs.Clips(type + " Falling"), "bumpAudioClips", Scenes.Prefabs.Clips(type + " Bump"),
                "explosionAudioClips", Scenes.Prefabs.Clips(type + " Explosion"), "explosionWaveConfig", new HexWaveConfig(0.3f, 0.3f, 0.6f, 1, 2, true, false, false, false),
                "fallingEffectGameObject", Make.Inactive("Falling Effect", unit.transform), "bumpEffectGameObject", Make.Inactive("Bump Effect", unit.transform),
                "explosionEffectGameObject", Make.Inactive("Explosion Effect", unit.transform), "transformToAnimate", model.transform,
            };
            // The kind's own pairs come after the defaults, so a repeated name, such as FuelCan's
            // fallingHeight of -3 against the default 20f, appears later in the array.
            all.AddRange(fields);
            // The controller is added last, to the root, after all its child objects already
            // exist.
            return Make.Add<T>(unit, all.ToArray());
        }

        // The mine's blink effect: a child object in the field.
        private static T Child<T>(T unit, string field, string name) where T : Component
        {
            // Creates an inactive child under the unit's root with the given name and sets it into
            // the named field; the mine uses this for "Blink Effect".
            EngineLoop.SetField(unit, field, Make.Inactive(name, unit.transform));
            return unit;
        }

        // The gun's muzzle: at the front of its model, which turns between shots, out of the gun's own radius.
        private static GunArenaUnitController Muzzle(GunArenaUnitController gun)
        {
            // Find relies on Unit naming the model child "Model"; placed under it, the muzzle
            // turns with the model, and its 1.5 forward offset lies past the gun's 1f radius.
            Transform muzzle = Make.Object("Muzzle", gun.transform.Find("Model")).transform;
            muzzle.localPosition = new Vector3(0f, 0.5f, 1.5f);
            EngineLoop.SetField(gun, "effectTransform", muzzle);
            return gun;
        }

        // The nut draws the zombies near it to itself.
        private static NutArenaUnitController Nut(NutArenaUnitController nut)
        {
            // Adds the area on a child object of its own, with zero offsets and 5f as its last
            // value.
            Make.Add<TargetAreasComponent>(Make.Object("Target Areas", nut.transform), "targetAreas", new[] { new TargetArea(Vector2.zero, Vector2.zero, 5f) });
            return nut;
        }
    }
}
