using System;
using System.Collections.Generic;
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

        // Runs frames until the condition holds, at most the given seconds.
        private static void Until(Session session, Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 30 && !condition(); i++)
            {
                session.Do("frames 1");
            }
            Assert.True(condition());
        }

        // Points the hero's aim axes at the target (none: true, nothing to aim at).
        private static bool AimAt(Session session, Transform target)
        {
            if (target != null)
            {
                Vector2 aim = (target.position.XZ() - Hero.transform.position.XZ()).normalized;
                session.Do(FormattableString.Invariant($"axis AimHorizontal {aim.x}"), FormattableString.Invariant($"axis AimVertical {aim.y}"));
            }
            return true;
        }

        private static Transform Nearest(IEnumerable<Component> targets) =>
            targets.OrderBy(t => (t.transform.position - Hero.transform.position).sqrMagnitude).FirstOrDefault()?.transform;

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
            Until(session, () => AimAt(session, Nearest(zombies.AliveZombies)) && td.Money > 1250 && turret.GetWeapon().MagazineBullets < heroBullets, 30f);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0");
            float money = td.Money;
            session.Do("button Buy down", "frames 1", "button Buy up", "frames 1");
            Assert.Empty(td.AliveTurrets);
            Assert.True(td.Money >= money + 250 * 0.8f);

            Until(session, () => Game.CurrentGameState == GameState.Finished, 60f);
            Assert.False(td.Bunker.IsAlive);
            Assert.Contains("menu Result", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }
    
        [Fact]
        public void ArenaUnitsDropDuringTheWavesBlockAndExplodeWhenShot()
        {
            var session = PlayTests.Started("Survival");
            var units = SceneSingletonBehaviour<ArenaUnitsManager>.Instance;
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            Until(session, () => AimAt(session, Nearest(zombies.AliveZombies)) && units.AliveArenaUnits.Any(unit => unit.Type != ArenaUnitType.Mine), 20f);
            session.Do("seconds 2");
            BaseArenaUnitController unit = units.AliveArenaUnits.First(u => u.Type != ArenaUnitType.Mine);
            Vector2 at = unit.transform.position.XZ();
            Assert.True(Tools.CheckCollisionWithObstacles(at, 0.1f));

            AimAt(session, unit.transform);
            Until(session, () => !unit.IsAlive, 10f);
            Assert.True(unit.transform.Find("Explosion Effect").gameObject.activeSelf);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "seconds 1.2");
            Assert.False(Tools.CheckCollisionWithObstacles(at, 0.1f));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
