using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScenePartsTests
    {
        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        [Fact]
        public void CheatButtonsDropAUnitAndABonusGiveAWeaponPlaceATurretAndRemoveTheUnits()
        {
            var session = PlayTests.Started("Survival").Do("button Reload down", "frames 1", "button Melee down", "frames 1", "button Melee up", "button Reload up", "frames 1",
                "click Gun", "click Hp", "click Tesla", "click Turret", "seconds 2");
            string shown = session.Show();
            Assert.Contains("unit Gun at", shown);
            Assert.Contains("pickup Hp at", shown);
            Assert.Equal(WeaponType.Tesla, Hero.GetWeapon().Type);
            Assert.Contains("1 turrets", shown);
            Assert.DoesNotContain("unit ", session.Do("click RemoveAllUnits", "frames 2").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AWandLostAloneShowsMissingWandUntilItIsBack()
        {
            var session = PlayTests.Started("Survival").Do("wand 1 off", "frames 2");
            string shown = session.Show();
            Assert.Contains("menu Tilt5PlayerMonitor", shown);
            Assert.Contains("label Missing Wand", shown);
            Assert.Contains("label Resume", session.Do("wand 1 on", "frames 2").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheMainMenuShowsATipAndChangesIt()
        {
            var session = Session.AtMainMenu();
            var tips = LocalizationManager.Instance.GetIdsWithPrefix("MENU_TIPS_").Select(id => "label " + LocalizationManager.Instance.Get(id)).ToList();
            Assert.Equal(18, tips.Count);
            string first = session.Show().Split('\n').Select(l => l.TrimEnd('\r')).Single(tips.Contains);
            string next = session.Do("seconds 8").Show().Split('\n').Select(l => l.TrimEnd('\r')).Single(tips.Contains);
            Assert.NotEqual(first, next);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MenuButtonsSoundWhenClickedAndSelected()
        {
            var session = Session.AtMainMenu();
            Assert.Contains("sounds 0 playing", session.Show());
            Assert.Contains("sounds 1 playing", session.Do("click Options").Show());
            Assert.Contains("sounds 0 playing", session.Do("seconds 1").Show());
            Assert.Contains("sounds 1 playing", session.Do("axis Vertical -1", "frames 1", "axis Vertical 0").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheSpawnPointsTargetAreasLeadTheZombiesIn()
        {
            PlayTests.Started("Survival").Do("seconds 5");
            VELTENOR.Entities.SystemsManager.Instance.TargetAreasSystem.GetDataArraysUnsafe(out VELTENOR.Entities.TargetAreaArrayData areas);
            Assert.Equal(4, areas.count);
            Assert.Equal(Vector2.zero, areas.targets[0]);
            Assert.Contains(SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies, z => z.transform.position.magnitude < 20f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AStreetLampTakesTheHerosShots()
        {
            var session = PlayTests.Started("Survival").Do("axis AimHorizontal 0.8", "axis AimVertical 0.6", "seconds 1.5");
            Assert.Contains("Street Lamp 1 hit", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ABossCardAppearsAsItsHudShowsAndItsClipPlaysTheStingerWhileTheMusicWaits()
        {
            string[] cheats = { "button Reload down", "frames 1", "button Melee down", "frames 1", "button Melee up", "button Reload up", "frames 1" };
            var session = PlayTests.Started("Survival").Do(cheats).Do("click God", "click Wave6").Do(cheats);
            string shown = "";
            for (int i = 0; i < 150 && !shown.Contains("label Dongerino"); i++)
            {
                shown = session.Do("frames 1").Show();
            }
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
            Assert.All(Object.FindObjectsOfType<StaticObstacleController>(), lamp => Assert.NotNull(lamp.GetComponentInChildren<AudioSource>()));
            Billboard art = Session.Find<Billboard>();
            Assert.NotNull(art.transform.parent.GetComponentInChildren<ObstaclesComponent>());
            TiltFive.Glasses.GetPoseRoot(TiltFive.PlayerIndex.One).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            session.Do("frames 1");
            Assert.True(Vector3.Distance(Vector3.right, art.transform.forward) < 0.01f);
            session.Do("glasses 1 off", "frames 1");
            Assert.True(Vector3.Distance(Camera.main.transform.forward, art.transform.forward) < 0.01f);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheStatisticsShowEachModesBadgeFromItsBestWaves()
        {
            var session = Session.AtMainMenu();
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
            Assert.Contains("selected Play, text RGBA(0.000, 0.000, 0.000, 1.000)", session.Show());
            string shown = session.Do("axis Vertical -1", "frames 1", "axis Vertical 0", "frames 1").Show();
            Assert.Contains("selected Options, text RGBA(0.000, 0.000, 0.000, 1.000)", shown);
            Assert.DoesNotContain("selected Play", shown);
            Assert.Contains("selector moving to Options, 27 px away", shown);
            Assert.Contains("selector on Options", session.Do("seconds 0.5").Show());
            Assert.Equal(Color.white, Session.Find<MainMenuHandler>().transform.Find("Play").GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheMenusAndTheControlsShowTheWandsButtons()
        {
            var session = Session.AtMainMenu();
            Assert.Contains("hint Wand B (Back)", session.Do("click Options", "seconds 1").Show());
            string shown = session.Do("click Back", "seconds 1", "click Play", "seconds 2", "click Survival", "seconds 3").Show();
            Assert.Contains("hint Wand Stick (ControlsMove Hint)", shown);
            Assert.Contains("hint Wand One (ControlsShowPerks Hint)", shown);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
