using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FlowTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero(int i) => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i);

        private static Vector3 Pos(Component c) => c.transform.localPosition;

        private static Vector3 Toward(Component from, Component to) => to == null ? Vector3.zero : (Pos(to) - Pos(from)).normalized;

        private static BaseZombieController Nearest(HeroController hero, float reach) => SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies
            .Where(z => (Pos(z) - Pos(hero)).magnitude < reach).OrderBy(z => (Pos(z) - Pos(hero)).sqrMagnitude).FirstOrDefault();

        // Player 1 aims at the nearest zombie within reach (aiming shoots), as one would on the screen.
        private static void Fight(Session session, HeroController hero, float reach)
        {
            Vector3 aim = Toward(hero, Nearest(hero, reach));
            session.Do($"axis AimHorizontal {aim.x}", $"axis AimVertical {aim.z}", "frames 3");
        }

        private static int OneShotsPlaying() => Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying && a.clip == null);

        private static Session Lobby() => Session.AtMainMenu().Do("click Play", "seconds 1", "click Coop", "seconds 1");

        // Two players: the second puts on the glasses, both walk onto the pistol (wand 2's stick is held sideways).
        private static Session CoopStarted()
        {
            var session = Lobby().Do("click TwoPlayers", "seconds 1", "glasses 2 on",
                "axis MoveHorizontal 0.3", "axis MoveVertical 1", "stick 2 1 0.3", "seconds 1.2",
                "axis MoveHorizontal 0", "axis MoveVertical 0", "stick 2 0 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            // The screen spectates player 1: of the live game cameras, only player 1's are on a layer it renders.
            Assert.Contains("camera Player 1 Monitor Camera", session.Show());
            // No player 3: his panel's bars and weapon icon dim with its captions.
            Assert.All(Object.FindObjectOfType<GameHud>().transform.Find("Hero 3").GetComponentsInChildren<UnityEngine.UI.Image>(true), image => Assert.True(image.color.a < 1f));
            return session;
        }

        [Fact]
        public void CoopLobbyGoesBackOrPreparesAsManyHeroesAsPlayersPicked()
        {
            Assert.Contains("menu ModeSelect", Lobby().Do("click Back", "seconds 1").Show());
            // Every weapon unlocked: the arsenal's fan stays out of reach of the heroes' start points, so none holds a weapon yet.
            var first = Session.AtMainMenu();
            SaveTools.SetString(PrefsKey.Arsenal_Weapons, "{\"weapons\":[" + string.Join(",", System.Enum.GetNames(typeof(WeaponType)).Skip(1).Select(w => "{\"type\":\"Weapon" + w + "\"}")) + "]}");
            first.Do("quit");
            Session.AtMainMenu(first.PrefsFolder).Do("click Play", "seconds 1", "click Coop", "seconds 1", "click ThreePlayers", "seconds 1");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Equal(ModeType.Coop, Game.CurrentGameMode);
            Assert.Equal(3, SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes.Count());
            Assert.Equal(14, SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses.Count());
            Assert.All(SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes, hero => Assert.Null(hero.GetWeapon()));
            // The lobby's raised hexes fit in the zombies' obstacle map's cells.
            SceneSingletonBehaviour<VELTENOR.Entities.SystemsManager>.Instance.ObstaclesMapSystem.GetDataArraysUnsafe(out var map);
            Assert.InRange(Enumerable.Range(0, map.obstacleCountPerCell.Length).Max(i => map.obstacleCountPerCell[i]), 1, map.constants.maxObstaclesPerCell);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PauseFreezesTheGameUntilResumeRestartOrMainMenu()
        {
            var session = PlayTests.Started("Survival").Do("axis AimHorizontal 1", "seconds 1");
            Assert.NotEqual(0, OneShotsPlaying());
            session.Do("click Pause", "frames 2");
            Assert.Contains("menu Pause", session.Show());
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0, OneShotsPlaying());
            // Time stands, so no selector glides there: the selection moves and is highlighted at once.
            string shown = session.Do("axis Vertical -1", "frames 1", "axis Vertical 0", "seconds 1").Show();
            Assert.Contains("selected Restart", shown);
            Assert.DoesNotContain("selector", shown);
            session.Do("click Resume", "frames 2");
            Assert.DoesNotContain("menu Pause", session.Show());
            Assert.Equal(1f, Time.timeScale);

            // A perk left unspent is not carried into the new game: its HUD label goes with it.
            SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.AddPerks(1);
            Assert.Contains("label Perks", session.Show());
            session.Do("wand 1 T5 down", "frames 1", "wand 1 T5 up", "click Restart", "frames 2");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.Equal(1f, Time.timeScale);
            session.Do("axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.DoesNotContain("label Perks", session.Show());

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
    
        [Fact]
        public void AFallenTeammateIsRevivedAndTheGameEndsWhenAllAreDead()
        {
            Random.InitState(1);
            var session = CoopStarted();
            HeroController one = Hero(0), two = Hero(1);
            // Player 2, on its own pad, runs at the zombies; player 1 on the keys shoots only the close ones.
            for (int i = 0; i < 1000 && two.CurrentAction != HeroAction.Dead; i++)
            {
                Vector3 run = (Pos(one) - Pos(two)).magnitude < 6f ? Toward(two, Nearest(two, 50f)) : Vector3.zero;
                session.Do($"axis MoveHorizontal2 {run.x}", $"axis MoveVertical2 {run.z}");
                Fight(session, one, 5f);
            }
            session.Do("axis MoveHorizontal2 0", "axis MoveVertical2 0");
            for (int i = 0; i < 1000 && (Nearest(one, 10f) != null || Nearest(two, 10f) != null); i++)
            {
                Fight(session, one, 12f);
            }
            Vector3 walk = Toward(one, two);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", $"axis MoveHorizontal {walk.x}", $"axis MoveVertical {walk.z}");
            for (int i = 0; i < 300 && (Pos(one) - Pos(two)).magnitude > 1.5f; i++)
            {
                session.Do("frames 1");
            }
            session.Do("axis MoveHorizontal 0", "axis MoveVertical 0", "button Resurrect down", "frames 1", "button Resurrect up", "seconds 1.5");
            // The revive's loop sounds on past its 1 s clip until the revive ends (2 s).
            Assert.True(two.transform.Find("Audio").GetComponent<AudioSource>().isPlaying);
            session.Do("seconds 0.7");
            Assert.True(one.IsAlive && two.IsAlive);
            Assert.Equal(1, SceneSingletonBehaviour<GameStatisticManager>.Instance.ReviveSuccessed);
            // Burning phoenix's revive releases Damage for health: its undo (max health and armour x3) is done once.
            session.Do(Session.CheatKeys).Do("click Perks/BurningPhoenix", "click Perks/DamageForHealth").Do(Session.CheatKeys);
            // Killed and revived on the run, he runs on: his Step curve crosses again.
            session.Do("axis MoveHorizontal2 1", "frames 2");
            two.Kill();
            session.Until(() => two.IsAlive, 3f);
            session.Do("frames 1");
            Assert.Equal((100f, 100f), (two.MaxHp, two.MaxArmor));
            Animator legs = two.GetComponentsInChildren<Animator>().First(a => a.isActiveAndEnabled);
            Assert.True(session.RunUntil(() => legs.GetFloat(Animator.StringToHash("Step")) != 0f, 1f));
            session.Do("axis MoveHorizontal2 0");

            for (int i = 0; i < 200 && Game.CurrentGameState == GameState.Started; i++)
            {
                session.Do("seconds 1");
            }
            Assert.False(one.IsAlive || two.IsAlive);
            Assert.Contains("menu Result", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
