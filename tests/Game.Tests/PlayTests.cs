using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        // Main menu -> mode select -> Prepare; the hero walks onto the pistol pickup (and, in Td, out of the bunker).
        public static Session Started(string mode)
        {
            var session = Session.AtMainMenu().Do("click Play", "seconds 1", "click " + mode, "seconds 1");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Contains("label Shoot", session.Show());
            session.Do("axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            return session;
        }

        [Theory]
        [InlineData("Survival", ModeType.Survival)]
        [InlineData("VaultDefence", ModeType.Td)]
        public void PickingUpTheArsenalWeaponStartsTheGame(string button, ModeType mode)
        {
            Started(button);
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Equal(mode, Game.CurrentGameMode);
            Assert.Equal(WeaponType.Pistol, Hero.GetWeapon().Type);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void BackFromModeSelectReturnsToTheMainMenu()
        {
            var session = Session.AtMainMenu().Do("click Play", "seconds 1", "click Back", "seconds 1");
            Assert.Contains("menu Main", session.Show());
            Assert.Equal(GameState.Menu, Game.CurrentGameState);
        }

        [Fact]
        public void WavesSpawnZombiesAtTheSpawnPointsThatChaseAndHurtTheHero()
        {
            var session = Started("Survival");
            var waves = SceneSingletonBehaviour<ZombiesWavesManager>.Instance;
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            var points = Object.FindObjectsOfType<SpawnPointComponent>().Select(p => p.transform.position).ToList();
            var seen = new HashSet<BaseZombieController>(zombies.AliveZombies);
            Assert.Equal(3, seen.Count);
            Assert.Equal(1, waves.PassedWavesCount);

            while (waves.PassedWavesCount < 2)
            {
                session.Do("frames 1");
                foreach (var zombie in zombies.AliveZombies.Where(seen.Add))
                {
                    Assert.True(points.Min(p => Vector3.Distance(p, zombie.transform.position)) < 1f, zombie.name + " away from the spawn points");
                }
            }
            Assert.Equal(3 + 6, seen.Count);
            Assert.Equal("Wave2", waves.GetAutoWaveName());

            session.Do("seconds 8");
            Assert.True(Hero.Hp < Hero.MaxHp);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
