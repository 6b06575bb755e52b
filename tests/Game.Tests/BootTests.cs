/*
 * Drives the game through scripted sessions from boot: the first run's default prefs and their
 * survival across a quit, the loader's splashes and swap to the game scene, how skipping a splash
 * shortens loading, the main menu's game state, and labels chosen by system language. Each test
 * builds a Session, fresh or already at the main menu, feeds it commands through Do, then checks
 * singletons, saved prefs and the text that Show returns. Most tests finish by asserting that
 * EngineLoop recorded no exceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void FirstRunWritesDefaultsAndARunEndedByQuitKeepsItsSettings()
        {
            var first = Session.AtMainMenu();
            Assert.True(SaveManager.Instance != null);
            Assert.True(LocalizationManager.Instance != null);
            Assert.Equal(50, SaveTools.GetInt(PrefsKey.Settings_MusicVolume));
            // The first run is already over on reaching the main menu, because the defaults such
            // as music volume 50 were written during boot.
            Assert.False(SaveTools.IsFirstRun);

            // Chat turned on and the program quit with Options still open: the player's quit writes the prefs.
            first.Do("click Options", "seconds 1", "click Chat", "quit");
            Assert.True(first.Game.Quit);
            // Booting on the same PrefsFolder starts a second session from the prefs the quit
            // wrote, so the Chat value read back comes from storage rather than from memory.
            Session.AtMainMenu(first.PrefsFolder);
            Assert.True(SaveTools.GetBool(PrefsKey.Settings_Chat));
            Assert.False(SaveTools.IsFirstRun);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LoaderShowsSplashesThenLoadsTheGameSceneAndUnloadsItself()
        {
            var session = new Session();
            session.Do("frames 10");
            Assert.True(Session.Find<LoadingController>() != null);
            // Ten frames in, the loader is still showing splashes and the game scene has not
            // loaded yet.
            Assert.True(SceneSingletonBehaviour<GameManager>.Instance == null);

            session.Do("seconds 8");
            Assert.True(Session.Find<LoadingController>() == null);
            Assert.True(SceneSingletonBehaviour<GameManager>.Instance != null);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The game scene is up at frame 127 with a splash skipped, at 158 without.
        [Fact]
        public void SkippingASplashShortensTheLoading()
        {
            // Both sessions run 140 frames (30 + 110). That is past the 127 frames the skipped
            // load needs but short of the 158 of the full one, so only the second session reaches
            // the game scene.
            new Session().Do("frames 30", "frames 110");
            Assert.True(SceneSingletonBehaviour<GameManager>.Instance == null);
            new Session().Do("frames 30", "click Skip", "frames 110");
            Assert.True(SceneSingletonBehaviour<GameManager>.Instance != null);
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
            // Russian labels must replace "Play" rather than sit beside it, and the whole screen
            // text has to differ.
            Assert.DoesNotContain("label Play", russian);
            Assert.NotEqual(english, russian);
        }
    }
}
