/*
 * Drives the game through Session scripts (menu clicks, axes, wand buttons, timed waits) and then
 * checks the game state, the hero, his weapons and the zombies through the scene singletons and
 * EngineLoop.Exceptions. Started is the shared entry point, and it is public so other test classes
 * can reuse it. ShootNearest picks a target with Covers and steers the aim axes toward it in 0.1 s
 * steps. Line writes the numbers into those script lines.
 */
using System.Collections.Generic;
using System.Globalization;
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
            // The checks come before the walk: at this point the game is only Prepare, and the
            // Shoot hint is on screen.
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Contains("label Shoot", session.Show());
            // The axis goes back to 0 so the hero stops. Only Prepare is asserted here, so callers
            // that need the Started state check it themselves.
            session.Do("axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            return session;
        }

        // Aims with the Unity axes at the nearest zombie that no street lamp covers until it falls (or the time runs out).
        private static BaseZombieController ShootNearest(Session session, float seconds)
        {
            // A zombie is skipped when any StaticObstacleController lies within 2 of the line from
            // the hero to it. The nearest of the rest wins by 3D distance. First() throws if no
            // alive zombie is left uncovered.
            var target = SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies.Where(z => !Object.FindObjectsOfType<StaticObstacleController>().Any(l => Covers(l.transform, z.transform)))
                .OrderBy(z => Vector3.Distance(z.transform.position, Hero.transform.position)).First();
            // With seconds = 3 this gives about 30 aim steps of 0.1 s. The loop stops early once
            // the target dies.
            for (float t = 0f; t < seconds && target.IsAlive; t += 0.1f)
            {
                // The direction is worked out again on every step because the zombie moves. Only x
                // and z go to the aim axes.
                Vector3 aim = (target.transform.position - Hero.transform.position).normalized;
                session.Do(Line("axis AimHorizontal {0}", aim.x), Line("axis AimVertical {0}", aim.z), "seconds 0.1");
            }
            // The aim is released whether or not the target fell, so callers assert IsAlive
            // themselves.
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "frames 2");
            return target;
        }

        private static bool Covers(Transform lamp, Transform zombie)
        {
            Vector3 from = Hero.transform.position, to = zombie.position - from;
            // This projects the lamp onto the hero-to-zombie segment, clamped to 0..1 so points
            // beyond either end are measured from that end. Example: hero at the origin, zombie at
            // (10,0,0), lamp at (5,0,1.5) gives along 0.5 and a distance of 1.5, so the zombie is
            // covered. A lamp at (12,0,1) clamps along to 1 and gives a distance of about 2.24, so
            // it is not.
            float along = Mathf.Clamp01(Vector3.Dot(lamp.position - from, to) / to.sqrMagnitude);
            return Vector3.Distance(from + to * along, lamp.position) < 2f;
        }

        /// <summary>
        /// The invariant culture writes decimals with a dot whatever the machine's culture, e.g.
        /// 0.707 rather than 0,707.
        /// </summary>
        private static string Line(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        private static GameStatisticManager Statistics => SceneSingletonBehaviour<GameStatisticManager>.Instance;

        /// <summary>
        /// Each mode button name is paired with the ModeType the game should report after the
        /// pickup.
        /// </summary>
        [Theory]
        [InlineData("Survival", ModeType.Survival)]
        [InlineData("VaultDefence", ModeType.Td)]
        public void PickingUpTheArsenalWeaponStartsTheGame(string button, ModeType mode)
        {
            var session = Started(button);
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Equal(mode, Game.CurrentGameMode);
            Assert.Equal(WeaponType.Pistol, Hero.GetWeapon().Type);
            // Stopped, he takes no step (his last one, 1 s long, has ended); walking again, he steps.
            AudioSource steps = Hero.transform.Find("Audio").GetComponent<AudioSource>();
            session.Do("seconds 1");
            // RunUntil returns false when the condition never holds within the time given.
            Assert.False(session.RunUntil(() => steps.isPlaying, 1f));
            session.Do("axis MoveHorizontal 1");
            Assert.True(session.RunUntil(() => steps.isPlaying, 1f));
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
            // When the game starts, the first wave has already put three zombies on the field and
            // counts as passed.
            Assert.Equal(3, seen.Count);
            Assert.Equal(1, waves.PassedWavesCount);

            // There is no timeout here: the loop steps frame by frame until wave 2 passes.
            // seen.Add is true only for a zombie not met before, so each new zombie is checked
            // once against the spawn points.
            while (waves.PassedWavesCount < 2)
            {
                session.Do("frames 1");
                foreach (var zombie in zombies.AliveZombies.Where(seen.Add))
                {
                    Assert.True(points.Min(p => Vector3.Distance(p, zombie.transform.position)) < 1f, zombie.name + " away from the spawn points");
                }
            }
            // The second wave adds six zombies, making nine distinct ones.
            Assert.Equal(3 + 6, seen.Count);
            Assert.Equal("Wave2", waves.GetAutoWaveName());

            // God mode is off in this test, so eight seconds of chasing must cost the hero some
            // HP.
            session.Do("seconds 8");
            Assert.True(Hero.Hp < Hero.MaxHp);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AimAxesShootAZombieDeadAndTheReloadButtonRefills()
        {
            var session = Started("Survival");
            Vector3 start = Hero.transform.position;
            session.Do("axis MoveHorizontal 1", "seconds 0.3", "axis MoveHorizontal 0");
            // 0.3 s of full right input must carry him more than one unit along x.
            Assert.True(Hero.transform.position.x > start.x + 1f);

            BaseZombieController zombie = ShootNearest(session, 3f);
            Assert.False(zombie.IsAlive);
            Assert.True(Statistics.GetKilledZombies() > 0);
            WeaponController pistol = Hero.GetWeapon();
            Assert.True(pistol.MagazineBullets < pistol.MagazineSize);

            session.Do("button Reload down", "frames 1", "button Reload up");
            // The Reload action starts on the frame after the press, and the magazine is full
            // again 1.2 s later.
            Assert.Equal(HeroAction.Reload, Hero.CurrentAction);
            session.Do("seconds 1.2");
            Assert.Equal(pistol.MagazineSize, pistol.MagazineBullets);

            // The M60's reload (3 s) loops its sound after the 1 s pre clip to its end, past one loop clip; no music, that.
            Hero.SetWeapon(WeaponType.M60);
            session.Do("button Reload down", "frames 1", "button Reload up", "seconds 2.5");
            Assert.True(Hero.GetWeapon().GetComponentInChildren<AudioSource>().isPlaying);
            Assert.DoesNotContain("music M60", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheWandMovesAimsShootsReloadsAndStrikes()
        {
            var session = Started("Survival");
            Vector3 start = Hero.transform.position;
            session.Do("stick 1 1 0", "seconds 0.3", "stick 1 0 0");
            // The stick's first value moves the hero along +z, as this assert shows.
            Assert.True(Hero.transform.position.z > start.z + 1f);

            WeaponController pistol = Hero.GetWeapon();
            // Holding Y for a second fires shots, and the trigger then reloads.
            session.Do("wand 1 Y down", "seconds 1", "wand 1 Y up", "frames 2");
            Assert.True(pistol.MagazineBullets < pistol.MagazineSize);
            session.Do("trigger 1 1", "frames 2", "trigger 1 0", "seconds 1.2");
            Assert.Equal(pistol.MagazineSize, pistol.MagazineBullets);

            session.Do("wand 1 Stick down", "frames 1", "wand 1 Stick up");
            Assert.Equal(HeroAction.Melee, Hero.CurrentAction);
            session.Do("seconds 1");
            Assert.Equal(HeroAction.Idle, Hero.CurrentAction);

            // Pushed out to the arena's border and then aslant along it, the hero stays inside its inner edge (22.5).
            session.Do("stick 1 1 0", "seconds 5", "stick 1 0.95 0.3", "seconds 3", "stick 1 0 0");
            // The upper bound is the arena's inner edge. The lower bound shows he was really
            // pushed out to the border.
            Assert.InRange(Hero.transform.position.XZ().magnitude, 21f, 22.5f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Weapons unlocked in an earlier game are laid out by the arsenal; the hero walks onto the one named.
        [Theory]
        [InlineData(WeaponType.Shotgun)]
        [InlineData(WeaponType.Spreadgun)]
        [InlineData(WeaponType.Pipyakagun)]
        [InlineData(WeaponType.Tesla)]
        [InlineData(WeaponType.Volcano)]
        public void ASpecialWeaponFromTheArsenalKillsAZombie(WeaponType type)
        {
            // This builds one JSON entry per weapon, all six unlocked at once, so the arsenal lays
            // out every pickup.
            string unlocked = string.Join(",", new[] { "Pistol", "Shotgun", "Spreadgun", "Pipyakagun", "Tesla", "Volcano" }.Select(w => "{\"type\":\"Weapon" + w + "\"}"));
            var first = Session.AtMainMenu();
            SaveTools.SetString(PrefsKey.Arsenal_Weapons, "{\"weapons\":[" + unlocked + "]}");
            // Save writes the key before the second session reopens the same prefs folder.
            SaveTools.Save();
            var session = Session.AtMainMenu(first.PrefsFolder).Do("click Play", "seconds 1", "click Survival", "seconds 1");
            // Single requires exactly one pickup of the requested weapon's bonus type.
            var pickup = SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses.Single(b => b.Type == BonusTools.ConvertWeaponToBonus(type));
            Vector3 walk = (pickup.transform.position - Hero.transform.position).normalized;
            // He walks 1.2 s straight toward that pickup and then stops.
            session.Do(Line("axis MoveHorizontal {0}", walk.x), Line("axis MoveVertical {0}", walk.z), "seconds 1.2", "axis MoveHorizontal 0", "axis MoveVertical 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Equal(type, Hero.GetWeapon().Type);

            ShootNearest(session, 15f);
            Assert.True(Statistics.GetKilledZombies() > 0);
            // The weapon type must still be the special one after up to 15 s of shooting.
            Assert.Equal(type, Hero.GetWeapon().Type);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
