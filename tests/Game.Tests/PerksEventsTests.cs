using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VELTENOR.Tiltfive;
using Xunit;

namespace Game.Tests
{
    public class PerksEventsTests
    {
        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;

        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        // Every hero of the game alive (the teammates' perks need the teammate).
        private static bool AllAlive => SceneSingletonBehaviour<HeroesManager>.Instance.AllPlayerHeroes.All(h => h.IsAlive);

        // Options' chat on, then the mode from the mode select; the heroes walk onto their weapons.
        private static Session Started(params string[] mode)
        {
            var session = Session.AtMainMenu().Do("click Options", "seconds 1", "click Chat", "click Back", "seconds 1", "click Play", "seconds 1")
                .Do(mode).Do("seconds 1", "glasses 2 on", "axis MoveHorizontal 0.3", "axis MoveVertical 1", "stick 2 1 0.3", "seconds 1.5",
                "axis MoveHorizontal 0", "axis MoveVertical 0", "stick 2 0 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            return session;
        }

        // The running events of the events manager (what its Update keeps alive until their duration).
        private static IEnumerable<GameEventType> ActiveEvents() =>
            ((List<ActiveGameEvent>)typeof(GameEventsManager).GetField("activeEvents", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(SceneSingletonBehaviour<GameEventsManager>.Instance)).Select(e => e.Config.Type);

        [Theory]
        [InlineData(PerkModeType.Survival, "click Survival")]
        [InlineData(PerkModeType.Td, "click VaultDefence")]
        [InlineData(PerkModeType.Coop, "click Coop", "seconds 1", "click TwoPlayers")]
        public void ALevelUpOffersThePerksOfTheMode(PerkModeType mode, params string[] start)
        {
            // The give level event (chat on) brings the level up; wand One opens the perks menu with its four cards.
            var session = Started(start).Do(Session.CheatKeys).Do("click Events/GiveLevel").Do(Session.CheatKeys);
            Assert.Equal(1, SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Perks);
            session.Do("wand 1 One down", "frames 1", "wand 1 One up", "frames 2");
            Assert.Contains("menu Perks", session.Show());
            PerkConfig[] perks = SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks;
            PerkConfig[] offered = Enumerable.Range(1, 4).Select(i => GameObject.Find("Perk" + i).transform.Find("Name").GetComponent<TMPro.TMP_Text>().text)
                .Select(name => perks.Single(p => LocalizationManager.Instance.Get(p.NameId) == name)).ToArray();
            // Over many more draws every perk of the mode's mask comes up, and no other.
            var drawn = new HashSet<PerkConfig>(offered);
            for (int i = 0; i < 300; i++)
            {
                SceneSingletonBehaviour<PerksManager>.Instance.FillArrayOfSupportedPerks(Hero, ref offered);
                drawn.UnionWith(offered);
            }
            Assert.Equal(perks.Where(p => (p.ModeType & mode) != 0).Select(p => p.TypeName).OrderBy(n => n), drawn.Select(p => p.TypeName).OrderBy(n => n));
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Each perk of the cheat menu for each hero, and each event, starts (its name announced, a timed one running) and a timed one
        // ends after its duration (twice that at most: the timelapse halves the time scale): the Td perks in a Td game, the others with the events in a two players' Co-op game, in god mode. A
        // perk or event that kills the hero (grim deal, doomed ...) ends that game: the next one starts a new game.
        [Fact]
        public void EveryPerkAndEventStartsFromTheCheatMenuAndEndsAfterItsDuration()
        {
            var failures = new List<string>();
            foreach (bool td in new[] { true, false })
            {
                Func<Session> start = () => (td ? Started("click VaultDefence") : Started("click Coop", "seconds 1", "click TwoPlayers"))
                    .Do(Session.CheatKeys).Do("click God").Do(Session.CheatKeys);
                Session session = start();
                if (!td)
                {
                    // The wind rose: each hero's ring of 16 shots flies out and kills before the shots' 2 s are out (the heroes hold their fire).
                    session.Do(Session.CheatKeys).Do("click Perks/WindRose").Do(Session.CheatKeys);
                    SceneSingletonBehaviour<VELTENOR.Entities.SystemsManager>.Instance.ProjectilesSystem.GetDataArraysUnsafe(out var shots);
                    Assert.Equal(32, Enumerable.Range(0, shots.count).Count(i => shots.projectileTypes[i] == ProjectileType.Windrose));
                    session.Until(() => SceneSingletonBehaviour<GameStatisticManager>.Instance.GetKilledZombies() > 0, 2f);
                }
                var items = new List<(string button, string nameId, float duration, Func<bool> running)>();
                foreach (PerkConfig perk in Perks.Where(p => (p.ModeType == PerkModeType.Td) == td))
                {
                    items.Add(("Perks/" + perk.TypeName, perk.NameId, perk.Duration,
                        () => SceneSingletonBehaviour<PerksManager>.Instance.GetActivePerkHandler(Hero, perk.Type) != null));
                }
                foreach (GameEventConfig e in td ? new GameEventConfig[0] : SceneSingletonBehaviour<GameEventsManager>.Instance.GameEvents)
                {
                    items.Add(("Events/" + e.TypeName, e.NameId, e.Alive ? e.Duration : 0f, () => ActiveEvents().Contains(e.Type)));
                }
                foreach (var item in items)
                {
                    // A hero killed meanwhile (by the highlander's deadly hits, the life stealer ...) tries again in a new game.
                    for (int attempt = 0; attempt < 2; attempt++)
                    {
                        if (Game.CurrentGameState != GameState.Started || !AllAlive)
                        {
                            session = start();
                        }
                        var found = new List<string>();
                        Try(session, found, item.button, item.nameId, item.duration, item.running);
                        bool alive = Game.CurrentGameState == GameState.Started && AllAlive;
                        failures.AddRange(found.Where(f => alive || attempt == 1 || f.Contains("Exception")));
                        if (alive)
                        {
                            break;
                        }
                    }
                }
            }
            Assert.True(failures.Count == 0, string.Join("\n", failures.Distinct()));
        }

        private static PerkConfig[] Perks => SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks;

        private static void Try(Session session, List<string> failures, string button, string nameId, float duration, Func<bool> running)
        {
            // The announcer's queue keeps three names at most (it drops from the middle): its names played out first.
            var queue = (List<AnnouncementInfo>)typeof(AnnouncerManager).GetField("announcementsInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(SceneSingletonBehaviour<AnnouncerManager>.Instance);
            session.RunUntil(() => queue.Count == 0, 10f);
            string name = "label " + LocalizationManager.Instance.Get(nameId) + "\n";
            session.Do(Session.CheatKeys).Do("click " + button).Do(Session.CheatKeys);
            bool started = running();
            // Kill all's name may give way to the kill streak it makes, and a boss coming clears the announcer; a name queued counts (a full queue drops its middle).
            if (!session.RunUntil(() => session.Show().Contains(name) || queue.Any(a => name == "label " + a.Text + "\n") || SceneSingletonBehaviour<ZombiesWavesManager>.Instance.BossSpawning
                || (button == "Events/KillAll" && !SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies.Any()), 6f))
            {
                failures.Add(button + ": not announced");
            }
            // An event that kills every hero (the spikes rise under their feet) ends the game, which holds its events until the next.
            if (duration > 0f && (!started || !session.RunUntil(() => !running() || Game.CurrentGameState != GameState.Started, duration / Time.timeScale + 1f)))
            {
                failures.Add(button + ": not running its time");
            }
            session.Do("seconds 0.5");
            foreach (Exception e in EngineLoop.Exceptions)
            {
                failures.Add(button + ": " + e.GetType().Name + " " + e.Message + " " + e.StackTrace.Split('\n')[0]);
            }
            EngineLoop.Exceptions.Clear();
        }
    }
}
