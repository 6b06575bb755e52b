/*
 * Play tests that boot the game through Session and drive it with scripted input lines: clicks,
 * axes, wand and glasses switches, and frame or second steps. They check the text dump returned by
 * Show, or scene objects found directly. Several start a Survival game with PlayTests.Started and
 * open the cheat menu with Session.CheatKeys, then send the same keys again to close it after
 * their clicks. Every test ends by asserting that EngineLoop recorded no exceptions. The tests
 * share static scene singletons, which is why Session turns off parallel test runs for the whole
 * assembly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScenePartsTests
    {
        /// <summary>
        /// Read again from the singleton on every access, so each test sees the hero of the session
        /// it just booted.
        /// </summary>
        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        [Fact]
        public void CheatButtonsDropAUnitAndABonusGiveAWeaponPlaceATurretAndRemoveTheUnits()
        {
            // The clicks run in order within one Do call, and the two seconds at the end let the
            // dropped unit, the bonus, the weapon and the turret appear before Show is called.
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click Gun", "click Hp", "click Tesla", "click Turret", "seconds 2");
            string shown = session.Show();
            Assert.Contains("unit Gun at", shown);
            Assert.Contains("pickup Hp at", shown);
            Assert.Equal(WeaponType.Tesla, Hero.GetWeapon().Type);
            Assert.Contains("1 turrets", shown);
            // Two frames give the removal time to take effect, after which no line of the dump
            // names a unit.
            Assert.DoesNotContain("unit ", session.Do("click RemoveAllUnits", "frames 2").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AWandLostAloneShowsMissingWandUntilItIsBack()
        {
            // Switches player one's wand off with no other input, and two frames let the monitor
            // menu open.
            var session = PlayTests.Started("Survival").Do("wand 1 off", "frames 2");
            string shown = session.Show();
            Assert.Contains("menu Tilt5PlayerMonitor", shown);
            Assert.Contains("label Missing Wand", shown);
            // Once the wand is back, the same dump offers Resume in place of the missing-wand
            // label.
            Assert.Contains("label Resume", session.Do("wand 1 on", "frames 2").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheMainMenuShowsATipAndChangesIt()
        {
            var session = Session.AtMainMenu();
            // Builds the expected dump lines from every localized id with the MENU_TIPS_ prefix,
            // in the same "label " form that Show prints.
            var tips = LocalizationManager.Instance.GetIdsWithPrefix("MENU_TIPS_").Select(id => "label " + LocalizationManager.Instance.Get(id)).ToList();
            // Fixes the number of tip strings, so a change to the tip table fails here first.
            Assert.Equal(18, tips.Count);
            // Single both finds the tip on screen and asserts that exactly one tip line is shown;
            // TrimEnd('\r') lets lines from a CRLF dump match the expected strings.
            string first = session.Show().Split('\n').Select(l => l.TrimEnd('\r')).Single(tips.Contains);
            // Eight seconds later a different tip must be showing; Session's fixed Random seed
            // makes the pair the same on every run.
            string next = session.Do("seconds 8").Show().Split('\n').Select(l => l.TrimEnd('\r')).Single(tips.Contains);
            Assert.NotEqual(first, next);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MenuButtonsSoundWhenClickedAndSelected()
        {
            var session = Session.AtMainMenu();
            Assert.Contains("sounds 0 playing", session.Show());
            // The sound count reads 0 at rest, 1 just after a click, and 0 again a second later.
            Assert.Contains("sounds 1 playing", session.Do("click Options").Show());
            Assert.Contains("sounds 0 playing", session.Do("seconds 1").Show());
            // Holding Vertical at -1 for one frame moves the selection down one button, which
            // plays a sound just as a click does.
            Assert.Contains("sounds 1 playing", session.Do("axis Vertical -1", "frames 1", "axis Vertical 0").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Zombies just out of a spawn point make for the arena's centre while in its target area (radius 3), not for the hero standing aside.
        [Fact]
        public void TheSpawnPointsTargetAreasLeadTheZombiesIn()
        {
            // Opens the cheat menu, clicks God so the zombies can't end the run, and closes it.
            // Then the hero walks up for 3 seconds and right for 2.1 seconds, with each axis reset
            // to 0 afterwards.
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys)
                .Do("axis MoveVertical 1", "seconds 3", "axis MoveVertical 0", "axis MoveHorizontal 1", "seconds 2.1", "axis MoveHorizontal 0");
            var zombies = SceneSingletonBehaviour<ZombiesManager>.Instance;
            // Zombies already alive are stored with null, so they are never counted: only zombies
            // that appear later get a recorded spawn position.
            var spawns = zombies.AliveZombies.ToDictionary(z => z, z => (Vector2?)null);
            float toCentre = 0f, toHero = 0f;
            int left = 0;
            // Runs for at most 600 frames and stops early once eight new zombies have been
            // counted.
            for (int i = 0; i < 600 && left < 8; i++)
            {
                session.Do("frames 1");
                foreach (BaseZombieController zombie in zombies.AliveZombies)
                {
                    Vector2 at = zombie.transform.position.XZ();
                    // On a zombie's first sighting its current position is stored as its spawn
                    // point; after that the stored value is used, and null means the zombie is
                    // already counted or was there from the start.
                    Vector2? spawn = spawns.TryGetValue(zombie, out Vector2? seen) ? seen : spawns[zombie] = at;
                    // A zombie is counted once it is more than 3 units from its spawn point, which
                    // matches the target-area radius given above.
                    if (spawn is Vector2 from && (at - from).magnitude > 3f)
                    {
                        Vector2 way = (at - from).normalized;
                        // Dot product of the heading with the direction from the spawn point to
                        // the origin, which serves here as the arena's centre. For example, a
                        // zombie spawned at (10,0) that is now at (6.5,0) has way (-1,0) against
                        // (-1,0), which gives 1.
                        toCentre += Vector2.Dot(way, -from.normalized);
                        toHero += Vector2.Dot(way, (Hero.transform.position.XZ() - from).normalized);
                        // Null marks the zombie as done, so each zombie adds to the sums only
                        // once.
                        spawns[zombie] = null;
                        left++;
                    }
                }
            }
            Assert.Equal(8, left);
            // Both sums add eight dot products, each between -1 and 1. Heading for the centre has
            // to win over heading for the hero.
            Assert.True(toCentre > toHero, toCentre + " towards the centre, " + toHero + " towards the hero");
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AStreetLampTakesTheHerosShots()
        {
            // The aim axes 0.8 and 0.6 form a unit vector, and the hero fires along it for 1.5
            // seconds.
            var session = PlayTests.Started("Survival").Do("axis AimHorizontal 0.8", "axis AimVertical 0.6", "seconds 1.5");
            Assert.Contains("Street Lamp 1 hit", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ABossCardAppearsAsItsHudShowsAndItsClipPlaysTheStingerWhileTheMusicWaits()
        {
            // God keeps the hero alive while the Wave6 cheat is clicked, and the second CheatKeys
            // closes the menu.
            var session = PlayTests.Started("Survival").Do(Session.CheatKeys).Do("click God", "click Wave6").Do(Session.CheatKeys);
            string shown = "";
            // Polls frame by frame, for up to 150 frames, until the boss card's label shows, so
            // the next checks start on the frame the card appears.
            for (int i = 0; i < 150 && !shown.Contains("label Dongerino"); i++)
            {
                shown = session.Do("frames 1").Show();
            }
            // On that frame the HUD plays no sound yet; 0.3 seconds later the stinger is playing
            // and no music line is listed.
            Assert.DoesNotContain("hud sound", shown);
            shown = session.Do("seconds 0.3").Show();
            Assert.Contains("hud sound Boss Stinger", shown);
            Assert.DoesNotContain("music ", shown);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheLampsAndTheLogoWakeWithTheirPrefabsAndTheLogoFacesPlayerOnesGlassesElseTheScreen()
        {
            var session = Session.AtMainMenu();
            StaticObstacleController[] lamps = Object.FindObjectsOfType<StaticObstacleController>();
            // The main menu scene is expected to hold four static obstacles, each with an
            // AudioSource among its children.
            Assert.Equal(4, lamps.Length);
            Assert.All(lamps, lamp => Assert.NotNull(lamp.GetComponentInChildren<AudioSource>()));
            Billboard art = Session.Find<Billboard>();
            Assert.NotNull(art.transform.parent.GetComponentInChildren<ObstaclesComponent>());
            // Turns player one's glasses pose root 90 degrees about Y, so its forward becomes +X,
            // which is what the billboard must match after one frame.
            TiltFive.Glasses.GetPoseRoot(TiltFive.PlayerIndex.One).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            session.Do("frames 1");
            Assert.True(Vector3.Distance(Vector3.right, art.transform.forward) < 0.01f);
            // With the glasses off, the billboard turns to the main camera's forward instead,
            // within 0.01.
            session.Do("glasses 1 off", "frames 1");
            Assert.True(Vector3.Distance(Camera.main.transform.forward, art.transform.forward) < 0.01f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheStatisticsShowEachModesBadgeFromItsBestWaves()
        {
            var session = Session.AtMainMenu();
            // Set before the Statistics screen opens so that the screen reads it. The fresh prefs
            // folder leaves Survival_Waves unset, and its badge still shows Bronze.
            SaveManager.Instance.Prefs.SetInt("TD_Waves", 2);
            string shown = session.Do("click Statistics", "seconds 1").Show();
            Assert.Contains("badge Bronze (Survival_Waves Badge)", shown);
            Assert.Contains("badge Silver (TD_Waves Badge)", shown);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheSelectedMenuButtonIsHighlightedWithItsTextRecolouredAndTheSelectorGoesToIt()
        {
            var session = Session.AtMainMenu();
            // The selected button's text is drawn black.
            Assert.Contains("selected Play, text RGBA(0.000, 0.000, 0.000, 1.000)", session.Show());
            // One frame of Vertical at -1 moves the selection down one button, and the trailing
            // frame lets the highlight update.
            string shown = session.Do("axis Vertical -1", "frames 1", "axis Vertical 0", "frames 1").Show();
            Assert.Contains("selected Options, text RGBA(0.000, 0.000, 0.000, 1.000)", shown);
            Assert.DoesNotContain("selected Play", shown);
            // The selector moves over time: one frame after the move it is still 27 px from
            // Options, and after 0.5 seconds it sits on it.
            Assert.Contains("selector moving to Options, 27 px away", shown);
            Assert.Contains("selector on Options", session.Do("seconds 0.5").Show());
            // The button that lost the selection gets its white text back.
            Assert.Equal(Color.white, Session.Find<MainMenuHandler>().transform.Find("Play").GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheMenusAndTheControlsShowTheWandsButtons()
        {
            var session = Session.AtMainMenu();
            Assert.Contains("hint Wand B (Back)", session.Do("click Options", "seconds 1").Show());
            // Goes back to the main menu and then through Play to Survival; three seconds let the
            // game's HUD show its control hints.
            string shown = session.Do("click Back", "seconds 1", "click Play", "seconds 2", "click Survival", "seconds 3").Show();
            Assert.Contains("hint Wand Stick (ControlsMove Hint)", shown);
            Assert.Contains("hint Wand One (ControlsShowPerks Hint)", shown);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
