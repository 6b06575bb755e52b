using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModesTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        // Runs frames until the condition holds, at most the given seconds.
        private static void Until(Session session, Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 30 && !condition(); i++)
            {
                session.Do("frames 1");
            }
            Assert.True(condition());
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

            Until(session, () => td.Money > 1250, 20f);
            Assert.True(turret.GetWeapon().MagazineBullets < heroBullets || turret.GetWeapon().NeedReload);
            float money = td.Money;
            session.Do("button Buy down", "frames 1", "button Buy up", "frames 1");
            Assert.Empty(td.AliveTurrets);
            Assert.True(td.Money >= money + 250 * 0.8f);

            Until(session, () => Game.CurrentGameState == GameState.Finished, 60f);
            Assert.False(td.Bunker.IsAlive);
            Assert.Contains("menu Result", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
