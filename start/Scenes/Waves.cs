// The game scene's zombie waves per mode: Wave0 comes at once when the game starts, the next ones from the spawn points,
// each announced and counted down on the HUD.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start.Scenes
{
    internal static class Waves
    {
        public static ZombiesWavesConfig Zombies(string mode) =>
            Make.Asset<ZombiesWavesConfig>("Zombies Waves " + mode, "actionsOnPrepareEeveryWave", Actions(Make.Asset<PrepareEveryWaveActon>("PrepareEveryWaveActon",
                "color", new Color(1f, 0.2f, 0.2f), "config", new HexColorWaveConfig(1f, 0, 2, 20, true, false), "firstWaveToCreateColorWave", 1,
                "announcementsInfo", new[] { new AnnouncementInfo(true, "ANNOUNCER_NEW_WAVE", Prefabs.Clips("New Wave")) }, "firstWaveToStartAnnouncer", 1),
                ArenaUnits.WaveName()),
                "waves", new[]
            {
                Wave("Wave0", 1f, 0f, ZombieType.Easy, 3),
                Wave("Wave1", 6f, 4f, ZombieType.Easy, 4, ZombieType.Runner, 2),
                Wave("Wave2", 8f, 6f, ZombieType.Easy, 4, ZombieType.Woman, 2, ZombieType.Bomberman, 1),
                Wave("Wave3", 10f, 6f, ZombieType.Easy, 6, ZombieType.Runner, 3, ZombieType.Woman, 3, ZombieType.Bomberman, 2),
                Wave("Wave4", 10f, 6f, ZombieType.Easy, 8, ZombieType.Runner, 4, ZombieType.Woman, 3, ZombieType.Bomberman, 2),
                Wave("Wave5", 10f, 6f, ZombieType.Easy, 8, ZombieType.Runner, 4, ZombieType.Woman, 4, ZombieType.Bomberman, 3),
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
