// The game scene's zombie waves per mode: Wave0 comes at once when the game starts, the next ones from the spawn points,
// each announced and counted down on the HUD.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    internal static class Waves
    {
        public static ZombiesWavesConfig Zombies(string mode) =>
            Make.Asset<ZombiesWavesConfig>("Zombies Waves " + mode, "actionsOnPrepareEeveryWave", Actions(Make.Asset<PrepareEveryWaveActon>("PrepareEveryWaveActon",
                "color", new Color(1f, 0.2f, 0.2f), "config", new HexColorWaveConfig(1f, 0, 2, 20, true, false), "firstWaveToCreateColorWave", 1,
                "announcementsInfo", new[] { new AnnouncementInfo(true, "ANNOUNCER_NEW_WAVE", Prefabs.Clips("New Wave")) }, "firstWaveToStartAnnouncer", 1),
                ArenaUnits.WaveName(), Make.Asset<UpdateWaveNameBonusesAction>("UpdateWaveNameBonusesAction")),
                // Each wave the zombies and the units grow tougher, and from Wave2 on the floor quakes; each wave's end gives the perks back.
                "actionsOnStartEeveryWave", Actions(Make.Asset<StartEveryWaveAction>("StartEveryWaveAction", "config", new HexDrawingWaveConfig(1f, 4),
                    "drawings", new[] { Drawing("Quake1"), Drawing("Quake2") }, "firstWaveToCreateDrawingWave", 2), 1f,
                    Action<AddHpMultiplierZombiesAction>(), 0.1f, Action<AddDamageMultiplierZombiesAction>(), 0.05f, Action<AddHpMultiplierArenaUnitsAction>(), 0.1f),
                "actionsOnFinishEeveryWave", Actions(Action<RestorePerksHeroesAction>()),
                "waves", new[]
            {
                // The game's first wave sets back what the later ones raise.
                On(Wave("Wave0", 1f, 0f, ZombieType.Easy, 3), "actionsOnPrepare", Actions(Action<SetMaxSpeedZombiesAction>(), 1f, Action<SetXpPerKillMultiplierHeroesAction>(), 1f,
                    Action<SetStatMultiplierBonusesAction>(), 1f, Action<SetHpMultiplierArenaUnitsAction>(), 1f, Action<SetFissuresPerSpawnArenaUnitsAction>(), 0f)),
                Wave("Wave1", 6f, 4f, ZombieType.Easy, 4, ZombieType.Runner, 2),
                On(Wave("Wave2", 8f, 6f, ZombieType.Easy, 4, ZombieType.Woman, 2, ZombieType.Bomberman, 1), "actionsOnFinish", Actions(Make.Asset<CreateDrawingWaveRandomHexesAction>(
                    "CreateDrawingWaveRandomHexesAction", "config", new HexDrawingWaveConfig(1f, 4), "drawings", new[] { Drawing("Quake3"), Drawing("Quake4") }), 1f)),
                // From Wave3 the floor cracks: fissures open each fissure cooldown.
                On(Wave("Wave3", 10f, 6f, ZombieType.Easy, 6, ZombieType.Runner, 3, ZombieType.Woman, 3, ZombieType.Bomberman, 2), "actionsOnStart",
                    Actions(Action<SetFissuresPerSpawnArenaUnitsAction>(), 1f, Make.Asset<CreateColorWaveHexesAction>("CreateColorWaveHexesAction", "color", new Color(1f, 0.5f, 0f),
                        "config", new HexColorWaveConfig(1f, 0, 2, 20, true, false)), 1f)),
                On(Wave("Wave4", 10f, 6f, ZombieType.Easy, 8, ZombieType.Runner, 4, ZombieType.Woman, 3, ZombieType.Bomberman, 2, ZombieType.Boss, 1), "actionsOnStart",
                    Actions(Action<SetMaxSpeedZombiesAction>(), 1.2f, Action<SetXpPerKillMultiplierHeroesAction>(), 1.5f, Action<SetStatMultiplierBonusesAction>(), 1.5f)),
                // At Halloween the units of Wave5 are the pumpkins.
                On(On(Wave("Wave5", 10f, 6f, ZombieType.Easy, 8, ZombieType.Runner, 4, ZombieType.Woman, 4, ZombieType.Bomberman, 3, ZombieType.Boss, 2), "actionsOnPrepare",
                    Actions(Make.Asset<AdditionalContentWaveArenaUnitsAction>("AdditionalContentWaveArenaUnitsAction", "contentType", AdditionalContentType.Halloween,
                        "waveName", "HALLOWEEN"), 1f)), "actionsOnStart", Actions(Action<SetFissuresPerSpawnArenaUnitsAction>(), 2f)),
            }.Concat(Bosses.Waves(6)).Concat(Named()).ToArray());

        // The waves that events and perks add by name, after the auto waves: the dogs are runners, the fastest zombies, and the
        // boss waves (Donger: the big boss) those that the dongers event and the boss burning phoenix perk bring on.
        private static IEnumerable<ZombiesWaveInfo> Named() => new[]
        {
            Wave("Runners", 4f, 0f, ZombieType.Runner, 4),
            Wave("SmallDogs", 4f, 0f, ZombieType.Runner, 3),
            Wave("Dogs", 4f, 0f, ZombieType.Runner, 6),
            Wave("MoreZombies", 6f, 0f, ZombieType.Easy, 8, ZombieType.Woman, 2),
            Wave("WayMoreZombies", 8f, 0f, ZombieType.Easy, 12, ZombieType.Runner, 4, ZombieType.Woman, 4, ZombieType.Bomberman, 2),
        }.Concat(Bosses.Named("Donger", ZombieType.BigBoss)).Concat(Bosses.Named("Rhino", ZombieType.RhinoBoss))
            .Concat(Bosses.Named("Dinosaur", ZombieType.DinosaurBoss)).Concat(Bosses.Named("FlyingBoss", ZombieType.FlyingBoss));

        private static GameActions Actions(params BaseGameAction[] actions) =>
            new GameActions(System.Array.ConvertAll(actions, action => new GameActions.ActionInfo { action = action, value = 1f }));

        // Actions with their values, in pairs (action, value).
        public static GameActions Actions(params object[] pairs)
        {
            var infos = new GameActions.ActionInfo[pairs.Length / 2];
            for (int i = 0; i < infos.Length; i++)
            {
                infos[i] = new GameActions.ActionInfo { action = (BaseGameAction)pairs[2 * i], value = (float)pairs[2 * i + 1] };
            }
            return new GameActions(infos);
        }

        public static T Action<T>() where T : BaseGameAction => Make.Asset<T>(typeof(T).Name);

        public static ZombiesWaveInfo On(ZombiesWaveInfo wave, string actions, GameActions list) => (ZombiesWaveInfo)Make.Set(wave, actions, list);

        private static object Drawing(string type) => Make.Item<HexDrawingTypeInfo>("type", type);

        private static ZombiesWaveInfo Wave(string name, float duration, float cooldown, params object[] zombies)
        {
            var counts = new object[zombies.Length / 2];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = Make.Item<ZombiesWaveInfo.ZombiesCountInfo>("type", zombies[2 * i], "count", zombies[2 * i + 1]);
            }
            return Make.Item<ZombiesWaveInfo>("name", name, "duration", duration, "cooldown", cooldown,
                "spawnPoints", (SpawnPointType[])System.Enum.GetValues(typeof(SpawnPointType)), "zombies", counts);
        }
    }
}
