using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FlowTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero(int i) => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i);

        private static Session Lobby() => Session.AtMainMenu().Do("click Play", "seconds 1", "click Coop", "seconds 1");

        // Two players: the second puts on the glasses, both walk onto the pistol (wand 2's stick is held sideways).
        private static Session CoopStarted()
        {
            var session = Lobby().Do("click TwoPlayers", "seconds 1", "glasses 2 on",
                "axis MoveHorizontal 0.3", "axis MoveVertical 1", "stick 2 1 0.3", "seconds 1.2",
                "axis MoveHorizontal 0", "axis MoveVertical 0", "stick 2 0 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            return session;
        }

        [Fact]
        public void CoopLobbyGoesBackOrPreparesAsManyHeroesAsPlayersPicked()
        {
            Assert.Contains("menu ModeSelect", Lobby().Do("click Back", "seconds 1").Show());
            Session.AtMainMenu().Do("click Play", "seconds 1", "click Coop", "seconds 1", "click ThreePlayers", "seconds 1");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Equal(ModeType.Coop, Game.CurrentGameMode);
            Assert.Equal(3, SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes.Count());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PauseFreezesTheGameUntilResumeRestartOrMainMenu()
        {
            var session = PlayTests.Started("Survival").Do("click Pause", "frames 2");
            Assert.Contains("menu Pause", session.Show());
            Assert.Equal(0f, Time.timeScale);
            session.Do("click Resume", "frames 2");
            Assert.DoesNotContain("menu Pause", session.Show());
            Assert.Equal(1f, Time.timeScale);

            session.Do("wand 1 T5 down", "frames 1", "wand 1 T5 up", "click Restart", "frames 2");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Equal(1f, Time.timeScale);

            session.Do("application pause", "frames 2");
            Assert.Contains("menu Pause", session.Show());
            session.Do("click MainMenu", "frames 2");
            Assert.Equal(GameState.Menu, Game.CurrentGameState);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LostGlassesShowEachPlayersStateUntilAllAreBack()
        {
            var session = CoopStarted().Do("glasses 2 off", "frames 2");
            string shown = session.Show();
            Assert.Contains("menu Tilt5PlayerMonitor", shown);
            Assert.Contains("label Ready", shown);
            Assert.Contains("label Missing Glasses", shown);
            Assert.DoesNotContain("label Resume", shown);
            Assert.Equal(0f, Time.timeScale);

            Assert.Contains("label Resume", session.Do("glasses 2 on", "frames 2").Show());
            session.Do("click Resume", "frames 2");
            Assert.DoesNotContain("menu Tilt5PlayerMonitor", session.Show());
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
