using System;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;
using Xunit;

namespace Game.Tests
{
    public class ContentTests
    {
        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        private static GameStatisticManager Stats => SceneSingletonBehaviour<GameStatisticManager>.Instance;

        private static readonly WeaponType[] NewWeapons =
            { WeaponType.Revolver, WeaponType.Uzi, WeaponType.Crossbow, WeaponType.Plasmagun, WeaponType.Flaregun, WeaponType.M16, WeaponType.M60, WeaponType.Razorgun };

        // Weapons unlocked by play time in an earlier game: the arsenal lays out every one, and each of the new ones fires and kills.
        [Fact]
        public void EveryWeaponLiesInTheArsenalAndKills()
        {
            var first = Session.AtMainMenu();
            var all = Enum.GetValues<WeaponType>().Where(t => t != WeaponType.None).Select(BonusTools.ConvertWeaponToBonus).ToArray();
            SaveTools.SetString(PrefsKey.Arsenal_Weapons, "{\"weapons\":[" + string.Join(",", all.Select(b => "{\"type\":\"" + b + "\"}")) + "]}");
            SaveTools.Save();
            var session = Session.AtMainMenu(first.PrefsFolder).Do("click Play", "seconds 1", "click Survival", "seconds 1");
            var pickups = SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses.ToList();
            Assert.Equal(all.OrderBy(b => b), pickups.Select(b => b.Type).OrderBy(b => b));

            session.Do("axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            Assert.Equal(GameState.Started, SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState);
            foreach (WeaponType type in NewWeapons)
            {
                Hero.SetWeapon(type);
                int kills = Stats.GetKilledZombies();
                session.Until(() => session.AimAt(Session.Nearest(SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies)) && Stats.GetKilledZombies() > kills, 20f);
                Assert.Equal(type, Hero.GetWeapon().Type);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The kinds that drop as the events and waves call them land, block and show; burst, the cars leave their bonuses where they burst.
        [Fact]
        public void EveryArenaUnitKindDropsBlocksAndTheCarsLeaveTheirBonus()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys);
            var units = SceneSingletonBehaviour<ArenaUnitsManager>.Instance;
            var kinds = new[] { ArenaUnitType.Panda, ArenaUnitType.Tons16, ArenaUnitType.Anvil, ArenaUnitType.Piano, ArenaUnitType.NavalHeavy,
                ArenaUnitType.NibblersShit, ArenaUnitType.Satellite, ArenaUnitType.CarHp, ArenaUnitType.CarXp, ArenaUnitType.CarAmmo, ArenaUnitType.SmokingCar, ArenaUnitType.Swords };
            foreach (ArenaUnitType kind in kinds)
            {
                units.Instantiate(kind);
            }
            session.Do("seconds 3");
            var dropped = units.AliveArenaUnits.Where(u => kinds.Contains(u.Type)).ToList();
            Assert.Equal(kinds.OrderBy(k => k), dropped.Select(u => u.Type).OrderBy(k => k));
            string show = session.Show();
            Assert.All(dropped, u => Assert.True(VELTENOR.Entities.Tools.CheckCollisionWithObstacles(u.transform.position.XZ(), 0.1f)));
            Assert.All(kinds, k => Assert.Contains("unit " + k + " at", show));
            // The cars and the swords loop their own sound while they stand.
            Assert.All(dropped.Where(u => u is SmokingCarArenaUnitController or SwordsArenaUnitController), u => Assert.True(u.GetComponentInChildren<AudioSource>().isPlaying));

            var bonuses = SceneSingletonBehaviour<BonusesManager>.Instance;
            var before = bonuses.AliveBonuses.ToList();
            foreach (BaseArenaUnitController unit in dropped)
            {
                unit.Kill();
            }
            session.Do("frames 2");
            var left = bonuses.AliveBonuses.Except(before).Select(b => b.Type).ToList();
            Assert.Contains(BonusType.Hp, left);
            Assert.Contains(BonusType.Xp, left);
            Assert.Contains(left, t => BonusTools.ConvertBonusToWeapon(t) != WeaponType.None);
            Assert.Contains(left, t => t >= BonusType.RuneDoubleDamage && t <= BonusType.RuneInvisibility);
            Assert.Equal(4, Stats.CarsDestroyed);

            // The swords kill a hero who walks into them.
            units.Instantiate(ArenaUnitType.Swords, Hero.transform.position.XZ() + new Vector2(3f, 0f));
            session.Do("seconds 2", "axis MoveHorizontal 1", "seconds 1", "axis MoveHorizontal 0");
            Assert.False(Hero.IsAlive);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The cheat menu's Wave4 brings the fat zombie on; shot down, it counts among the kills (saved under Stats_Kills_Fat).
        [Fact]
        public void TheFatZombieComesWithItsWaveAndIsKilled()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God", "click Wave4").Do(Session.CheatKeys);
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            session.Until(() => zombies.AliveZombiesByType(ZombieType.Boss).Any(), 15f);
            Assert.Contains("zombie Boss at", session.Show());
            BaseZombieController fat = zombies.AliveZombiesByType(ZombieType.Boss).First();
            session.Until(() => session.AimAt(fat.transform) && !fat.IsAlive, 30f);
            Assert.True(Stats.GetKilledZombies(ZombieType.Boss) >= 1);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The wave actions: each wave the zombies and units grow tougher, Wave4 quickens them and richens the xp and bonuses, from Wave2
        // the quake drawings paint the floor, the first boss wave clears the arena and is announced; a new game's first wave sets it all back.
        [Fact]
        public void TheWaveActionsRaiseTheWavesDrawTheFloorAndAnnounceTheBoss()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys);
            var waves = SceneSingletonBehaviour<ZombiesWavesManager>.Instance;
            // Past level 10, Wave4 still sets the bonuses to x1.5.
            while (Stats.XpStateInfo.Level <= 10)
            {
                Stats.XpStateInfo.AddXp(100f);
            }
            int quaked = 0;
            session.Until(() => (quaked = Math.Max(quaked, Painted(new Color(0.4f, 0.35f, 0.3f, 1f)))) >= 0 && waves.PassedWavesCount == 4 && Stats.XpStateInfo.XpPerKillMultiplier > 1f, 90f);
            Assert.Contains("wave 4: zombies hp x1.4 damage x1.2 speed x1.2, units hp x1.4, xp per kill x1.5, bonuses x1.5, 1 fissures", session.Show());
            Assert.True(quaked >= 61, quaked + " hexes in the quake's colour");
            string seen = "";
            // As the boss wave comes, the weapons waves' pickups are all gone or going (a bonus car dropped in it may leave one later).
            session.Until(() => (seen += session.Show()) != "" && waves.PassedWavesCount == 6, 60f);
            Assert.Contains("pickup Weapon", seen);
            Assert.DoesNotContain(session.Show().Split('\n'), line => line.StartsWith("pickup Weapon") && !line.TrimEnd().EndsWith("disappearing"));
            session.Until(() => (seen += session.Show()).Contains("label New encounter!") || seen.Contains("label Let's rock!"), 60f);
            Assert.Equal(6, waves.PassedWavesCount);

            session.Do("click Pause", "frames 2", "click Restart", "frames 2", "axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "seconds 2");
            Assert.Contains("wave 1: zombies hp x1 damage x1 speed x1, units hp x1, xp per kill x1, bonuses x1, 0 fissures", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Hexes in that colour (e.g. the quake drawings'), as the hex manager's own colour manager holds them.
        internal static int Painted(Color color)
        {
            var colors = (HexColorManager)typeof(HexManager).GetField("colorManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(SceneSingletonBehaviour<HexManager>.Instance);
            int count = 0;
            for (uint q = 0; q < 81; q++)
            {
                for (uint r = 0; r < 81; r++)
                {
                    count += colors.GetColor(q, r).Equals(color) ? 1 : 0;
                }
            }
            return count;
        }

        private static int Hexes(Func<float, bool> height)
        {
            SceneSingletonBehaviour<HexManager>.Instance.GetHexesDataArraysUnsafe(out HexagonArrayData hexes);
            int count = 0;
            for (int i = 0; i < hexes.heights.Length; i++)
            {
                count += height(hexes.heights[i]) ? 1 : 0;
            }
            return count;
        }

        // From Wave3 the fissures open each fissure cooldown (some start off the floor): a crack runs on, hex after hex rising or sinking the full height,
        // well past the 7 hexes of a unit's hole.
        [Fact]
        public void FissuresOpenInPlay()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys);
            session.Until(() => SceneSingletonBehaviour<ArenaUnitsManager>.Instance.FissuresPerSpawn == 1, 60f);
            session.Until(() => Hexes(h => Mathf.Abs(h) > 1.9f) > 20, 40f);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
