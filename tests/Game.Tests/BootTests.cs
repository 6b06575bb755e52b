using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstRunWritesDefaultsAndTheNextBootReadsThemBack()
        {
            var first = Session.AtMainMenu();
            Assert.NotNull(SaveManager.Instance);
            Assert.NotNull(LocalizationManager.Instance);
            Assert.Equal(50, SaveTools.GetInt(PrefsKey.Settings_MusicVolume));
            Assert.False(SaveTools.IsFirstRun);
            SaveTools.SetInt(PrefsKey.Settings_MusicVolume, 35);
            SaveTools.Save();

            Session.AtMainMenu(first.PrefsFolder);
            Assert.Equal(35, SaveTools.GetInt(PrefsKey.Settings_MusicVolume));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LoaderShowsSplashesThenLoadsTheGameSceneAndUnloadsItself()
        {
            var session = new Session();
            session.Do("frames 10");
            Assert.NotNull(Session.Find<LoadingController>());
            Assert.True(SceneSingletonBehaviour<GameManager>.Instance == null);

            session.Do("seconds 8");
            Assert.True(Session.Find<LoadingController>() == null);
            Assert.NotNull(SceneSingletonBehaviour<GameManager>.Instance);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void SkippingASplashShortensTheLoading()
        {
            var session = new Session();
            session.Do("frames 30", "click Skip", "seconds 4");
            Assert.NotNull(SceneSingletonBehaviour<GameManager>.Instance);
        }

        [Fact]
        public void MainMenuPutsTheGameInMenuState()
        {
            var session = Session.AtMainMenu();
            var game = SceneSingletonBehaviour<GameManager>.Instance;
            Assert.Equal(GameState.Menu, game.CurrentGameState);
            Assert.Contains("menu Main", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LabelsFollowTheSystemLanguage()
        {
            string english = Session.AtMainMenu().Show();
            string russian = Session.AtMainMenu(language: SystemLanguage.Russian).Show();
            Assert.Contains("label Play", english);
            Assert.DoesNotContain("label Play", russian);
            Assert.NotEqual(english, russian);
        }
    }
}
