// The game scene: cameras, tagged roots and the scene singletons, created in the order their Awake/Init calls need.
using System;
using Cinemachine;
using TiltFive;
using UnityEngine;
using UnityEngine.Audio;
using VELTENOR.Entities;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    public static class GameScene
    {
        public const string Name = "Game";

        internal const string MenuRoot = "MenuRoot", HudRoot = "HudRoot", AnnouncerRoot = "AnnouncerRoot", VirtualCameras = "VirtualCameras",
            HeroesRoot = "HeroesRoot", ZombiesRoot = "ZombiesRoot", BonusesRoot = "BonusesRoot", UnitsRoot = "UnitsRoot",
            WeaponsRoot = "WeaponsRoot", EffectsRoot = "EffectsRoot", LogoRoot = "LogoRoot", SpawnPoint = "SpawnPoint",
            TargetArea = "TargetArea", Obstacle = "Obstacle", HeroObstacle = "HeroObstacle";

        /// <summary>
        /// The tagged roots, spawn points and target areas all exist before Managers() runs. Each
        /// tag handed to a manager therefore already names an object.
        /// </summary>
        public static void Build()
        {
            LoaderScene.EventSystem(Make.Object("EventSystem"));
            World.Players(Make.Add<TiltFiveManager2>(Make.Object("Tilt Five Manager")));
            // Only two boards are made, for the first and second player, while four tilt cameras
            // are made.
            GameBoard[] boards = { Board("Game Board 1"), Board("Game Board 2") };
            GameObject cameras = Make.Object("Cameras");
            // Only the onscreen camera is tagged MainCamera, the tag Camera.main looks up.
            Make.Add<CamerasManager>(cameras,
                "tiltCamera", Camera("Tilt Camera 1", cameras, null), "secondPlayerCamera", Camera("Tilt Camera 2", cameras, null),
                "thirdPlayerCamera", Camera("Tilt Camera 3", cameras, null), "fourthPlayerCamera", Camera("Tilt Camera 4", cameras, null),
                "onscreenCamera", Camera("Onscreen Camera", cameras, "MainCamera"),
                "firstPlayerTiltGameBoard", boards[0], "secondPlayerTiltGameBoard", boards[1]);

            Arena();
            GameObject canvas = Make.Object("Canvas");
            Make.Add<Canvas>(canvas);
            Make.Object("Menus", canvas, MenuRoot);
            Make.Add<PlayerIdentifier>(Make.Object("Hud", canvas, HudRoot), "PlayerIndex", PlayerIndex.One);
            Make.Object("Announcer", canvas, AnnouncerRoot);

            // The canvas roots come first because CheatsManager and AnnouncerManager receive
            // MenuRoot, HudRoot and AnnouncerRoot as tags.
            Managers();
            World.Lamps();
        }

        private static void Arena()
        {
            // The object's name drops "Root", so HeroesRoot becomes "Heroes" and VirtualCameras
            // keeps its name.
            foreach (string tag in new[] { VirtualCameras, HeroesRoot, ZombiesRoot, BonusesRoot, UnitsRoot, WeaponsRoot, EffectsRoot, LogoRoot })
            {
                Make.Tagged(tag.Replace("Root", ""), tag);
            }
            GameObject spawns = Make.Object("Spawn Points");
            var types = (SpawnPointType[])Enum.GetValues(typeof(SpawnPointType));
            for (int i = 0; i < types.Length; i++)
            {
                // Spawn points sit a quarter turn apart at radius 23.5: i = 0 at (0, 0, 23.5), i =
                // 1 at (23.5, 0, 0), i = 2 at (0, 0, -23.5). A fifth type would land on the first.
                float angle = i * Mathf.PI * 0.5f;
                GameObject point = Make.Object(types[i].ToString(), spawns.transform, SpawnPoint);
                point.transform.localPosition = new Vector3(Mathf.Sin(angle) * 23.5f, 0f, Mathf.Cos(angle) * 23.5f);
                Make.Add<SpawnPointComponent>(point, "type", types[i]);
                // Zombies just spawned there make for the arena's centre first (ZombiesManager registers what carries the target area tag).
                Make.Add<TargetAreaComponent>(Make.Object(types[i] + " Target Area", spawns.transform, TargetArea),
                    "position", point.transform.localPosition.XZ(), "target", Vector2.zero, "radius", 3f);
            }
            // The 36 circles are 10 degrees apart, centred 72.5 out with radius 50. Spawn point i
            // faces circle 9i, and at 23.5 out it is 49 from that circle's centre, inside it.
            var border = new object[36];
            for (int i = 0; i < border.Length; i++)
            {
                // Step 2π/36: i = 9 gives π/2, centre (72.5, 0).
                float angle = i * Mathf.PI * 2f / border.Length;
                // Big circles whose inner edge, 22.5 out, is all but straight: a push out of one never lands inside its neighbour.
                border[i] = new Obstacle(new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 72.5f, 50f);
            }
            Make.Add<ObstaclesComponent>(Make.Tagged("Arena Border", HeroObstacle), "obstacles", border);
            World.Props();
        }

        private static void Managers()
        {
            // The damage map is 160/3 cells a side, a little over 53. The obstacles map is 100/3,
            // a little over 33, the same worldSize of 100 that the zombie swarm uses.
            GameObject managers = Make.Object("Managers");
            // Room for a damage a frame from each of the floor's 1657 hexes (a deep hole's sinking deadly hexes) beside the shots' damages.
            Make.Add<SystemsManager>(Make.Object("SystemsManager", managers), "damagesSystemCapacitys", 4096,
                "zombiesSwarmSettings", Make.Item<SwarmSystem.Constants>("cohesionRadius", 3f, "separationRadius", 1f, "innerSeparationRadius", 0.5f,
                    "cohesionFactor", 0.5f, "alignmentFactor", 0.5f, "separationFactor", 2f, "innerSeparationFactor", 4f, "targetFactor", 1f,
                    "targetAreaFactor", 1f, "collisionFactor", 4f, "targetPredictedPositionFactor", 0.5f, "worldSize", 100,
                    "maxAcceleration", 20f, "rotationSpeed", 360f, "maxDotSpeedRotationAngle", 0.5f, "maxDotRotationAngle", 0.2f),
                "rhinoSwarmSettings", Make.Item<RhinosSwarmSystem.Constants>("baseMaxRotationSpeed", 90f, "blockedMaxRotationSpeed", 30f,
                    "rotationAcceleration", 1.05f, "speedAcceleration", 5f, "speedAngleDecelerationWeight", 2f),
                // The damage map reaches 80 out: a two-headed boss's heavy bullet (10 a second for 4 s) explodes where
                // it ends, up to 40 past a spawn point 23.5 out.
                // A cell takes all within a cell of it, and only the obstacles map drops what passes a cell's count: the perks' big hex waves raise (or sink,
                // deadly) all 105 hexes there at once, so 105 obstacles, and 100 damages with heavy fire (a 3-player Co-op's lobby: 60 obstacles).
                "damageSystemConstants", Make.Item<CalculateDamageDatasSystem.Constants>("cellSize", 3f, "worldSize", 160f, "maxDamagePerCell", 160),
                "obstaclesMapSystemConstants", Make.Item<ObstaclesMapSystem.Constants>("cellSize", 3f, "worldSize", 100f, "maxObstaclesPerCell", 128));
            Make.Add<ObstaclesManager>(Make.Object("ObstaclesManager", managers), "obstacleTag", Obstacle, "heroObstacleTag", HeroObstacle);
            Make.Add<HexManager>(Make.Object("HexManager", managers),
                "field", Make.Item<HexFieldTypeInfo>("type", nameof(HexFieldType.City)),
                "dynamicHexagonRendererInfo", Hexagons("Hexagon"), "staticHexagonRendererInfo", Hexagons("Hexagon Static"));
            // Volume 0 maps to -80, the lowest level a Unity AudioMixer takes; 50 maps to -10 and
            // 100 to 0. Points in between follow the curve's tangents.
            Make.Add<AudioManager>(Make.Object("AudioManager", managers),
                "mixer", new AudioMixer { name = "Mixer" },
                "soundAudioSourcePrefab", Prefabs.Audio("Sound", false), "soundAudioSource3DPrefab", Prefabs.Audio("Sound 3D", false),
                "musicAudioSourcePrefab", World.Music(), "simultaneouslyPlayingMusic", 2, "soundAudioSource3DInitialCount", 4,
                "volumeCurve", new AnimationCurve(new Keyframe(0f, -80f), new Keyframe(50f, -10f), new Keyframe(100f, 0f)));
            Make.Add<EffectsManager>(Make.Object("EffectsManager", managers), "effectsInfo", Prefabs.Effects(), "rootTag", EffectsRoot,
                "vignetteDuration", 0.2f, "shakeAmplitudeMultiplier", 1f, "shakeDuration", 0.5f, "weakShakeAmplitudeMultiplier", 0.5f, "weakShakeDuration", 0.3f);
            Make.Add<AnnouncerManager>(Make.Object("AnnouncerManager", managers), "announcementPrefab", Prefabs.Announcement(), "announcerRootTag", AnnouncerRoot);
            Make.Add<ProjectilesManager>(Make.Object("ProjectilesManager", managers), "defaultProjectileHeight", 1f, "projectilesConfigs", System.Linq.Enumerable.Concat(Weapons.Projectiles(), Bosses.Projectiles()),
                "explosionConfig", new HexWaveConfig(0.2f, 0.2f, 0.5f, 3, 1, true, false, false, false), "explosionDamage", 100f,
                "spredgunExplosionRadius", 2f, "spredgunExplosionDamage", 50f, "explosionAudioClips", Prefabs.Clips("Explosion"),
                "rainbowConfig", new HexDrawingWaveConfig(2f, 35), "rainbowDrawings", Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => Make.Item<HexDrawingTypeInfo>("type", "Background" + i)));
            Make.Add<WeaponsManager>(Make.Object("WeaponsManager", managers), "weaponsRootTag", WeaponsRoot, "weaponsPrefabs", Weapons.Prefabs());
            Prefabs.Heroes(Make.Object("HeroesManager", managers));
            Prefabs.Game(Make.Object("GameManager", managers));
            Hud.Manager(Make.Object("HudManager", managers));
            // targetAreaTag names the target area objects that Arena() made beside each spawn
            // point.
            Make.Add<ZombiesManager>(Make.Object("ZombiesManager", managers), "zombiesInfo", Zombies.Infos(), "maxZombiesInScene", 200, "zombiesRootTag", ZombiesRoot, "targetAreaTag", TargetArea);
            Make.Add<ZombiesWavesManager>(Make.Object("ZombiesWavesManager", managers), "spawnPointTag", SpawnPoint,
                "survivalWaveConfig", Waves.Zombies("Survival"), "tdWaveConfig", Waves.Zombies("Td"), "coopWaveConfig", Waves.Zombies("Coop"));
            Make.Add<BonusesManager>(Make.Object("BonusesManager", managers), "bonusesRootTag", BonusesRoot, "bonusesPrefabs", Bonuses.Pickups(),
                "bonusesSurvivalWaveConfig", Bonuses.Bonus("Survival"), "bonusesTdWaveConfig", Bonuses.Bonus("Td"), "bonusesCoopWaveConfig", Bonuses.Bonus("Coop"),
                "weaponsSurvivalWaveConfig", Bonuses.Weapons("Survival"), "weaponsTdWaveConfig", Bonuses.Weapons("Td"), "weaponsCoopWaveConfig", Bonuses.Weapons("Coop"),
                "runesSurvivalWaveConfig", Bonuses.Runes("Survival"), "runesTdWaveConfig", Bonuses.Runes("Td"), "runesCoopWaveConfig", Bonuses.Runes("Coop"));
            ArenaUnits.Manager(Make.Object("ArenaUnitsManager", managers));
            Td.Manager(Make.Object("TdManager", managers));
            Perks.Manager(Make.Object("PerksManager", managers));
            Progress.Statistics(Make.Object("GameStatisticManager", managers));
            Make.Add<GameEventsManager>(Make.Object("GameEventsManager", managers), "config", Events.Config());
            // There is one arsenal marker per weapon type.
            Make.Add<ArsenalManager>(Make.Object("ArsenalManager", managers), "markers", Configs.ArsenalMarkers(Weapons.Types.Length), "weaponsUnlockInfo", Progress.Unlocks());
            Make.Add<LogoManager>(Make.Object("LogoManager", managers), "textMenuPrefab", Prefabs.Logo(), "logoRootTag", LogoRoot);
            // This must stay after ArenaUnits.Manager and BonusesManager, whose managers the cheat
            // menu finds with FindObjectOfType while it is built.
            Cheats.Manager(Make.Object("CheatsManager", managers));
            Make.Add<TiltFivePlayerMonitor>(Make.Object("TiltFivePlayerMonitor", managers));
            Menus.Manager(Make.Object("MenuManager", managers));
        }

        private static GameBoard Board(string name)
        {
            GameObject board = Make.Object(name);
            Make.Add<TargetObjectFollower>(board);
            return Make.Add<GameBoard>(board);
        }

        /// <summary>
        /// Only a tagged camera, the onscreen one, gets the AudioListener, the CinemachineBrain and
        /// the spectator setup. Unity expects just one active AudioListener in a scene.
        /// </summary>
        private static Camera Camera(string name, GameObject parent, string tag)
        {
            GameObject go = Make.Object(name, parent, tag);
            Camera camera = Make.Add<Camera>(go);
            Make.Add<GamePostEffect>(go, "effects", World.Filters());
            Make.Add<PostBrightness>(go, "material", Prefabs.Material("Brightness"));
            Make.Add<PostVignette>(go, "material", Prefabs.Material("Vignette"));
            if (tag != null)
            {
                Make.Add<AudioListener>(go);
                Make.Add<CinemachineBrain>(go);
                World.Spectator(camera);
            }
            return camera;
        }

        /// <summary>
        /// Two batches of 1023 make 2046, room for the floor's 1657 hexes. Each call creates a new
        /// mesh.
        /// </summary>
        private static MeshRendererInitInfo Hexagons(string name) =>
            Make.Item<MeshRendererInitInfo>("mesh", new Mesh { name = name }, "material", Prefabs.Material(name), "batchSize", 1023, "batchCount", 2);
    }
}
