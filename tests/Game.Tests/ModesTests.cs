using System;
using System.Linq;
using UnityEngine;
using VELTENOR.Entities;
using VELTENOR.Tiltfive;
using Xunit;

namespace Game.Tests
{
    public class ModesTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        // Three weapons unlocked: the hero walks onto the left one with the stick still held, and the bunker that drops as the
        // game starts pushes him out onto its board ring, not onto the arsenal's wall, which lifts him too high to live.
        [Fact]
        public void TdStartedFromASideWeaponOfTheArsenalLeavesTheHeroAlive()
        {
            var first = Session.AtMainMenu();
            SaveTools.SetString(PrefsKey.Arsenal_Weapons, "{\"weapons\":[{\"type\":\"WeaponPistol\"},{\"type\":\"WeaponShotgun\"},{\"type\":\"WeaponSpreadgun\"}]}");
            first.Do("quit");
            Session.AtMainMenu(first.PrefsFolder).Do("click Play", "seconds 1", "click VaultDefence", "seconds 1", "stick 1 0.935 0.354", "seconds 4");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.True(Hero.IsAlive);
        }

        [Fact]
        public void TdBunkerFallsUnderTheZombiesWhileTurretsBoughtSwappedAndSoldEarnFromKills()
        {
            var session = PlayTests.Started("VaultDefence");
            var td = SceneSingletonBehaviour<TdManager>.Instance;
            Assert.True(td.Bunker.IsAlive);

            session.Do("axis MoveVertical 1", "seconds 0.8", "axis MoveVertical 0", "button Buy down", "frames 1", "button Buy up", "frames 1");
            TurretController turret = td.AliveTurrets.Single();
            Assert.Equal(1500 - 250, td.Money);

            session.Do("axis AimHorizontal 1", "seconds 1", "axis AimHorizontal 0", "frames 1");
            WeaponController heroWeapon = Hero.GetWeapon(), turretWeapon = turret.GetWeapon();
            int heroBullets = heroWeapon.MagazineBullets;
            Assert.True(heroBullets < turretWeapon.MagazineBullets);
            session.Do("button Swap down", "frames 1", "button Swap up", "frames 1");
            Assert.Equal(turretWeapon.MagazineSize, Hero.GetWeapon().MagazineBullets);
            Assert.Equal(heroBullets, turret.GetWeapon().MagazineBullets);

            // The turret shoots at the zombies near it; the hero helps, and every kill pays.
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            session.Until(() => session.AimAt(Session.Nearest(zombies.AliveZombies)) && td.Money > 1250 && turret.GetWeapon().MagazineBullets < heroBullets, 30f);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0");
            // The hero steps off the turret and walks back against it: touching it, he stands near enough to sell it.
            session.Do("axis MoveVertical 1", "seconds 0.5", "axis MoveVertical -1", "seconds 0.5", "axis MoveVertical 0", "frames 1");
            Assert.InRange(Vector2.Distance(Hero.transform.position.XZ(), turret.transform.position.XZ()), 0.7f, 0.9f);
            float money = td.Money;
            session.Do("button Buy down", "frames 1", "button Buy up", "frames 1");
            Assert.Empty(td.AliveTurrets);
            Assert.True(td.Money >= money + 250 * 0.8f);
            // With fifteen turrets standing (the most) and money enough, the hero buys no sixteenth.
            td.AddMoney(20000f);
            for (int i = 0; i < 15; i++) td.InstantiateTurret(new Vector2(20f, i * 2f - 14f));
            session.Do("button Buy down", "frames 1", "button Buy up", "frames 1");
            Assert.Equal(15, td.AliveTurrets.Count());
            foreach (TurretController placed in td.AliveTurrets.ToList()) td.DestroyTurret(placed);

            // The zombies' hits make the bunker flinch.
            session.Until(() => td.Bunker.transform.Find("Model").localScale.x != 1f, 60f);
            session.Until(() => Game.CurrentGameState == GameState.Finished, 60f);
            Assert.False(td.Bunker.IsAlive);
            Assert.Contains("menu Result", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        // A turret holds its fire while no zombie is alive.
        [Fact]
        public void TdTurretHoldsItsFireWhileNoZombieIsAlive()
        {
            var session = PlayTests.Started("VaultDefence");
            TurretController turret = SceneSingletonBehaviour<TdManager>.Instance.InstantiateTurret(new Vector2(0f, 7f));
            SceneSingletonBehaviour<ZombiesManager>.Instance.KillAll();
            session.Do("seconds 3");
            Assert.Equal(turret.GetWeapon().MagazineSize, turret.GetWeapon().MagazineBullets);
        }

        [Fact]
        public void ArenaUnitsDropDuringTheWavesBlockAndExplodeWhenShot()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys);
            var units = SceneSingletonBehaviour<ArenaUnitsManager>.Instance;
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            session.Until(() => session.AimAt(Session.Nearest(zombies.AliveZombies)) && units.AliveArenaUnits.Any(unit => unit.Type != ArenaUnitType.Mine), 20f);
            var unit = Session.Nearest(units.AliveArenaUnits.Where(u => u.Type != ArenaUnitType.Mine)).GetComponent<BaseArenaUnitController>();
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "seconds 2");
            Vector2 at = unit.transform.position.XZ();
            Assert.True(Tools.CheckCollisionWithObstacles(at, 0.1f));

            session.AimAt(unit.transform);
            session.Until(() => !unit.IsAlive, 15f);
            Assert.True(unit.transform.Find("Explosion Effect").gameObject.activeSelf);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "seconds 1.2");
            Assert.False(Tools.CheckCollisionWithObstacles(at, 0.1f));

            // The arena clean perk kills the units and holds the drops while it runs (10 s); once it is over they drop again.
            session.Do(Session.CheatKeys).Do("click Perks/ArenaClean").Do(Session.CheatKeys);
            session.Until(() => !units.AliveArenaUnits.Any(), 5f);
            session.Until(() => units.AliveArenaUnits.Any(), 20f);

            // The miner perk drops mines at the hero's feet, which blow up under him; the waves still drop at most three units.
            session.Do(Session.CheatKeys).Do("click Miner").Do(Session.CheatKeys);
            session.Until(() => units.AliveArenaUnits.Any(u => u.Type == ArenaUnitType.Mine), 2f);
            // The mine's own sound loops on until it blows up (3 s).
            var mine = units.AliveArenaUnits.First(u => u.Type == ArenaUnitType.Mine);
            session.Do("seconds 2");
            Assert.True(mine.IsAlive && mine.GetComponentInChildren<AudioSource>().isPlaying);
            bool hit = false;
            session.Until(() => (hit |= session.Show().Contains("vignette")) && !units.AliveArenaUnits.Any(u => u.Type == ArenaUnitType.Mine), 10f);
            for (int i = 0; i < 30; i++)
            {
                Assert.InRange(units.AliveArenaUnits.Count(), 0, 3);
                session.Do("seconds 1");
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Theory]
        [InlineData("Wave6", ZombieType.BigBoss)]
        [InlineData("Wave7", ZombieType.BigdumbBoss)]
        [InlineData("Wave8", ZombieType.TwoheadedBoss)]
        [InlineData("Wave9", ZombieType.DinosaurBoss)]
        [InlineData("Wave10", ZombieType.FlyingBoss)]
        [InlineData("Wave11", ZombieType.RhinoBoss)]
        public void ABossWaveFromTheCheatMenuSpawnsABossThatFightsAndFallsToTheHero(string wave, ZombieType type)
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God", "click " + wave).Do(Session.CheatKeys);
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            Assert.True(SceneSingletonBehaviour<ZombiesWavesManager>.Instance.BossSpawning);
            session.Until(() => zombies.AliveZombiesByType(type).Any(), 10f);
            BaseZombieController boss = zombies.AliveZombiesByType(type).Single();
            Assert.Contains("boss " + type, session.Show());
            // The flying boss's attack plays its own sound.
            Assert.True(type != ZombieType.FlyingBoss || session.RunUntil(() => boss.GetComponentInChildren<AudioSource>() is { clip: not null, isPlaying: true }, 10f));
            // The rhino's clips call its sound handlers: it breathes as it appears, before its first charge.
            Assert.True(type != ZombieType.RhinoBoss || session.RunUntil(() => boss.GetComponentInChildren<AudioSource>().isPlaying, 0.9f));

            // The hero, kept alive by god mode, is hit (the damage vignette) and shoots back; once hit he flanks the rhino, whose horn
            // ricochets.
            bool hit = false;
            session.Until(() => session.AimAt(boss.transform, hit && type == ZombieType.RhinoBoss) && (hit |= session.Show().Contains("vignette"))
                && !boss.IsAlive, 60f);
            Assert.Equal(1, SceneSingletonBehaviour<GameStatisticManager>.Instance.GetKilledZombies(type));
            session.Do("seconds 11");
            Assert.False(boss.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // A big boss felled at one blow from full health dies and leaves, like one worn down.
        [Fact]
        public void ABigBossFelledAtOneBlowDiesAndLeaves()
        {
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God", "click Wave6").Do(Session.CheatKeys);
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            session.Until(() => zombies.AliveZombiesByType(ZombieType.BigBoss).Any(), 10f);
            BaseZombieController boss = zombies.AliveZombiesByType(ZombieType.BigBoss).Single();
            session.Until(() =>
            {
                Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.BigBoss, boss.transform.position.XZ(), 1f, Tools.killingDamage);
                return !boss.IsAlive;
            }, 10f);
            session.Do("seconds 11");
            Assert.False(boss.gameObject.activeSelf);
        }

        // A two-headed boss's heavy bullet that misses explodes where it ends, up to 40 past the spawn points: still inside the damage map.
        [Fact]
        public void HeavyBulletsFiredOutwardFromTheArenasEdgeExplodeInsideTheDamageMap()
        {
            var session = PlayTests.Started("Survival");
            for (int i = 0; i < 16; i++)
            {
                var outward = new Vector3(Mathf.Sin(i * Mathf.PI / 8f), 0f, Mathf.Cos(i * Mathf.PI / 8f));
                SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(ProjectileType.TwoheadedHeavyBullet, WeaponType.None,
                    CollisionLayer.TwoheadedBoss, CollisionLayer.Heroes, outward * 25f + Vector3.up, outward, 1f);
            }
            session.Do("seconds 5");
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WithChatOnEventsStartFromTheCheatMenuAndTheFateDicesPerkAndEndAfterTheirDuration()
        {
            var session = Session.AtMainMenu().Do("click Options", "seconds 1", "click Chat", "click Back", "seconds 1", "click Play", "seconds 1",
                "click Survival", "seconds 1", "axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            var stats = SceneSingletonBehaviour<GameStatisticManager>.Instance;
            session.Do(Session.CheatKeys).Do("click God", "click SpeedPlus", "click ExpBoost", "frames 1");
            Assert.Contains("label Speed up!", session.Show());
            Assert.Equal(1.2f, Hero.GetSpeedMultiplier("SpeedPlus"), 3);
            Assert.Equal(2f, stats.XpStateInfo.XpMultiplier);
            session.Do("seconds 10.5");
            Assert.Equal(1f, Hero.GetSpeedMultiplier("SpeedPlus"), 3);
            Assert.Equal(1f, stats.XpStateInfo.XpMultiplier);
            // The rainbow blast's shot flies out and ends, bringing the battle music back and painting a background over its start's mandala.
            Assert.Contains("music Battle Theme", session.Do("click Perks/RainbowBlast", "axis AimVertical 1", "seconds 3", "axis AimVertical 0").Show());
            Assert.Equal(0, ContentTests.Painted(new Color(0.5f, 0.2f, 0.6f, 1f)));

            // The fate dices start one of the events, whose name is announced (kill all's name may give way to the kill streak it makes).
            string[] names = SceneSingletonBehaviour<GameEventsManager>.Instance.GameEvents.Select(e => "label " + LocalizationManager.Instance.Get(e.NameId)).ToArray();
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            session.Do("click FateDices");
            session.Until(() => names.Any(session.Show().Contains) || !zombies.AliveZombies.Any(), 3f);

            // Old film doubles the time scale; leaving the game while it runs brings it back to 1.
            session.Do("click OldFilm", "frames 1");
            Assert.Equal(2f, Time.timeScale);
            session.Do(Session.CheatKeys).Do("click Pause", "frames 1", "click MainMenu", "seconds 1");
            Assert.Equal(GameState.Menu, Game.CurrentGameState);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
