/*
 * Survival-mode tests that play through hero 0 using three helpers. Frame aims at the nearest live
 * zombie each frame, so the hero shoots as a player would. Collect steers onto a bonus until
 * BonusesSystem no longer lists it. DieUnarmed steps frames until the game leaves Started and logs
 * each change of the hero's action. The tests cover bonuses, xp and levels, the perk menu and
 * timed perks, death and result scoring, lifetime statistics over two games, and a weapon unlock
 * that carries into the next boot through a shared prefs folder. They also cover the HUD labels.
 * The singletons are read again on every access, so they follow each newly booted session.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELTENOR.Tiltfive;
using Xunit;

namespace Game.Tests
{
    public class SurvivalTests
    {
        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        private static GameStatisticManager Stats => SceneSingletonBehaviour<GameStatisticManager>.Instance;

        // One frame of play: the aim axes follow the nearest zombie, so the hero shoots as a player would.
        private static void Frame(Session session)
        {
            // Picks the nearest zombie by squared distance; when none is alive the aim is zero.
            BaseZombieController zombie = SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies
                .OrderBy(z => (z.transform.position - Hero.transform.position).sqrMagnitude).FirstOrDefault();
            Vector3 aim = zombie == null ? Vector3.zero : (zombie.transform.position - Hero.transform.position).normalized;
            // World Z feeds the AimVertical axis.
            session.Do(Line("axis AimHorizontal {0}", aim.x), Line("axis AimVertical {0}", aim.z), "frames 1");
        }

        // Steers the hero with the move axes onto a bonus until it is collected (gone from the bonuses system).
        private static void Collect(Session session, BaseBonusController bonus)
        {
            // Stops after 300 frames at most, or as soon as the bonus is no longer in the system's
            // array, whether it was collected or it expired.
            for (int i = 0; i < 300 && Collectable(bonus); i++)
            {
                // Only x and z steer the hero, so any height difference is ignored, and
                // normalizing gives a full-length move vector.
                Vector3 delta = bonus.transform.localPosition - Hero.transform.localPosition;
                var direction = new Vector2(delta.x, delta.z).normalized;
                session.Do(Line("axis MoveHorizontal {0}", direction.x), Line("axis MoveVertical {0}", direction.y));
                Frame(session);
            }
            // Resets the move axes so the hero doesn't keep walking into the next step.
            session.Do("axis MoveHorizontal 0", "axis MoveVertical 0");
        }

        private static bool Collectable(BaseBonusController bonus)
        {
            // Scans the first data.count entries of the bonus array for this exact instance.
            VELTENOR.Entities.SystemsManager.Instance.BonusesSystem.GetDataArraysUnsafe(out VELTENOR.Entities.BonusArrayData data);
            return Enumerable.Range(0, data.count).Any(i => data.bonuses[i] == bonus);
        }

        /// <summary>
        /// Formats with the invariant culture, so 0.5 is written as "0.5" and never "0,5" whatever
        /// the machine's culture.
        /// </summary>
        private static string Line(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        [Fact]
        public void BonusesSpawnAndTheHeroCollectsThemWithTheirEffect()
        {
            var session = PlayTests.Started("Survival");
            var collected = new HashSet<string>();
            // Plays for up to 90 seconds, checking once a second, until one bonus each of hp, xp,
            // weapon and rune has been collected.
            for (int second = 0; second < 90 && collected.Count < 4; second++)
            {
                for (int f = 0; f < 30; f++)
                {
                    Frame(session);
                }
                // Pistol pickups are left out because the weapon check below needs a weapon other
                // than the pistol. The nearest remaining bonus is chosen.
                BaseBonusController bonus = SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses
                    .Where(b => b.Type != BonusType.WeaponPistol).OrderBy(b => (b.transform.localPosition - Hero.transform.localPosition).sqrMagnitude).FirstOrDefault();
                if (bonus == null)
                {
                    continue;
                }
                BonusType type = bonus.Type;
                // Takes a snapshot before the walk so the effect can be measured against it.
                int xp = Stats.XpStateInfo.Xp, hpBoxes = Stats.HealthBonusesCollected;
                Collect(session, bonus);
                Assert.False(Collectable(bonus));
                // Ending farther than 1.2 from the bonus means it vanished before the hero got
                // there, so its effect is not checked.
                if (Vector3.Distance(bonus.transform.localPosition, Hero.transform.localPosition) > 1.2f)
                {
                    continue; // its lifetime ran out before the hero got there
                }
                if (type == BonusType.Hp)
                {
                    Assert.Equal(hpBoxes + 1, Stats.HealthBonusesCollected);
                    collected.Add("hp");
                }
                else if (type == BonusType.Xp)
                {
                    // The check uses at least rather than equal because kills during the walk also
                    // add xp; one xp bonus is worth 25 times the multiplier.
                    Assert.True(Stats.XpStateInfo.Xp >= xp + 25 * Stats.XpStateInfo.XpMultiplier);
                    collected.Add("xp");
                }
                else if (BonusTools.ConvertBonusToWeapon(type) != WeaponType.None)
                {
                    // Any weapon bonus replaces the starting pistol.
                    Assert.NotEqual(WeaponType.Pistol, Hero.GetWeapon().Type);
                    collected.Add("weapon");
                }
                else
                {
                    // Regen ends at once on a hero already at full health and armour.
                    bool full = type == BonusType.RuneRegen && Hero.Hp >= Hero.MaxHp + Hero.MaxArmor;
                    // Each remaining type is a rune that turns on the hero's child named "Effect "
                    // plus the type.
                    Assert.True(full || Hero.transform.Find("Effect " + type).gameObject.activeSelf);
                    collected.Add("rune");
                }
            }
            // The HashSet counts each kind once, so four means all four kinds were collected.
            Assert.Equal(4, collected.Count);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Kills give xp until the level rises; the wand's One button opens the perks menu and a timed card runs its perk.
        [Fact]
        public void KillsLevelUpAndTheChosenPerkRunsUntilItsTimeIsUp()
        {
            var session = PlayTests.Started("Survival");
            // Plays for up to 900 frames, which is 30 seconds at the 30 frames a second these
            // loops assume, until a perk point is available.
            for (int i = 0; i < 900 && Stats.XpStateInfo.Perks == 0; i++)
            {
                Frame(session);
            }
            Assert.Equal(2, Stats.XpStateInfo.Level);
            // Xp must equal kills times 10, so nothing but kills scored; for example, 7 kills give
            // 70.
            Assert.Equal(Stats.GetKilledZombies() * 10, Stats.XpStateInfo.Xp);
            Assert.Contains("label Level up!", session.Show());

            // Four of the mode's perks are drawn: with no timed one among them, the first is taken and the hero plays on to the next level.
            GameObject card = null;
            // Tries up to three level-ups to get a card whose perk is timed.
            for (int level = 0; level < 3 && card == null; level++)
            {
                for (int i = 0; i < 3000 && Stats.XpStateInfo.Perks == 0; i++)
                {
                    Frame(session);
                }
                // Clears the aim and then presses and releases the wand's One button, which opens
                // the perks menu and freezes time.
                session.Do("axis AimHorizontal 0", "axis AimVertical 0", "wand 1 One down", "frames 1", "wand 1 One up", "frames 2");
                Assert.Contains("menu Perks", session.Show());
                Assert.Equal(0f, Time.timeScale);
                // Takes the first of Perk1 to Perk4 whose Timed child is active, or null when none
                // of them is timed.
                card = Enumerable.Range(1, 4).Select(i => GameObject.Find("Perk" + i)).FirstOrDefault(c => c.transform.Find("Timed").gameObject.activeSelf);
                if (card == null)
                {
                    session.Do("click Perk1", "frames 2");
                }
            }
            // The card only shows its name, so the config is found by matching the localized
            // NameId; Single also asserts that the name is unique.
            string name = card.transform.Find("Name").GetComponent<TMPro.TMP_Text>().text;
            PerkConfig perk = SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks.Single(p => LocalizationManager.Instance.Get(p.NameId) == name);

            // Clicking the card spends the point, closes the menu and starts the perk's handler.
            session.Do("click " + card.name, "frames 2");
            Assert.DoesNotContain("menu Perks", session.Show());
            Assert.Equal(0, Stats.XpStateInfo.Perks);
            Assert.NotNull(SceneSingletonBehaviour<PerksManager>.Instance.GetActivePerkHandler(Hero, perk.Type));
            // Out of each PerksHud's first panel, exactly one is expected to be active, and its
            // icon must show the perk.
            Image icon = Object.FindObjectsOfType<PerksHud>().Select(h => h.Panel[0]).Single(p => p.GameObject.activeInHierarchy).Icon;
            Assert.Equal(perk.Icon, icon.sprite);

            // Runs for the perk's duration plus one second; for example, a Duration of 10 gives
            // 330 frames.
            for (int i = 0; i < (perk.Duration + 1f) * 30; i++)
            {
                Frame(session);
            }
            Assert.Null(SceneSingletonBehaviour<PerksManager>.Instance.GetActivePerkHandler(Hero, perk.Type));
            Assert.False(icon.gameObject.activeInHierarchy);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The hero stands still until the zombies kill him: Dying, then Dead once the Death curve has crossed.
        private static List<HeroAction> DieUnarmed(Session session)
        {
            // Records each change of CurrentAction, stopping after 3000 frames at most. Game here
            // is the GameManager property at the end of this class, not Start.Game.
            var actions = new List<HeroAction>();
            for (int i = 0; i < 3000 && Game.CurrentGameState == GameState.Started; i++)
            {
                session.Do("frames 1");
                if (actions.LastOrDefault() != Hero.CurrentAction)
                {
                    actions.Add(Hero.CurrentAction);
                }
            }
            return actions;
        }

        [Fact]
        public void DeathEndsTheGameTheResultCountsTheScoreAndTheRecordsShowAfterARestart()
        {
            var session = PlayTests.Started("Survival");
            // He runs and shoots through a bloody bullets reload, whose first shot's health cost kills him on the run.
            session.Do(Session.CheatKeys).Do("click Perks/BloodyBullets").Do(Session.CheatKeys).Do("axis MoveHorizontal 1", "button Reload down", "frames 1", "button Reload up");
            // With 1 hp, the first shot's health cost is fatal.
            Hero.Hp = 1f;
            session.Do("axis AimHorizontal 1");
            List<HeroAction> actions = DieUnarmed(session);
            // From the first Dying onward, exactly Dying and then Dead must follow.
            Assert.Equal(new[] { HeroAction.Dying, HeroAction.Dead }, actions.SkipWhile(a => a != HeroAction.Dying));
            Assert.Equal(GameState.Finished, Game.CurrentGameState);
            Assert.Contains("menu Result", session.Show());

            // The first press skips the counting to the total; the second restarts.
            session.Do("seconds 1", "click Restart", "frames 1");
            Assert.Equal(GameState.Finished, Game.CurrentGameState);
            int total = Stats.TotalScore;
            // The total is the sum of its six parts, and it is shown, saved as the highscore, and
            // saved alongside the clamped wave count.
            Assert.Equal(Stats.WavesScore + Stats.LevelScore + Stats.GameTimeScore + Stats.AccuracyScore + Stats.XpScore + Stats.FavoriteWeaponScore, total);
            Assert.Equal(total, Object.FindObjectOfType<ResultMenuHandler>().transform.Find("RESULT_TOTAL_SCORE Score").GetComponent<IntTextWrapperComponent>().Value);
            Assert.Equal(total, SaveTools.GetInt(PrefsKey.Stats_Survival_Highscore));
            Assert.Equal(SceneSingletonBehaviour<ZombiesWavesManager>.Instance.ClampedPassedWavesCount, SaveTools.GetInt(SaveTools.WavesToPrefsKey(ModeType.Survival)));

            // The second Restart leaves the result screen and goes back to Prepare.
            session.Do("click Restart", "seconds 1");
            Assert.Equal(GameState.Prepare, Game.CurrentGameState);
            Assert.DoesNotContain("menu Result", session.Show());

            // A new Session on the same prefs folder acts as the next boot. For example, a total
            // of 12345 is shown as "12,345".
            var next = Session.AtMainMenu(session.PrefsFolder).Do("click Statistics", "seconds 1");
            Assert.Contains("label " + total.ToString("#,0", CultureInfo.InvariantCulture), next.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Kills, accuracy, favourite weapon, time and perks are counted in play and added to the lifetime totals once per game.
        [Fact]
        public void PlayIsCountedAndTwoGamesAddUpInTheStatistics()
        {
            var session = PlayTests.Started("Survival");
            for (int i = 0; i < 900 && Stats.XpStateInfo.Perks == 0; i++)
            {
                Frame(session);
            }
            Assert.True(Stats.GetKilledZombies() >= 6);
            // Accuracy is a fraction that is above zero once some shots hit.
            Assert.InRange(Stats.Accuracy, 0.01f, 1f);
            Assert.True(Stats.AccuracyScore > 0);
            Assert.Equal(WeaponType.Pistol, Stats.FavoriteWeapon);
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "wand 1 One down", "frames 1", "wand 1 One up", "frames 2");
            // Reads the first card's name before choosing it, so the statistics screen can be
            // searched for it later.
            string perk = GameObject.Find("Perk1").transform.Find("Name").GetComponent<TMPro.TMP_Text>().text;
            session.Do("click Perk1", "frames 2");
            DieUnarmed(session);
            Assert.Contains("label " + GameStatisticTools.WeaponTypeToLocalizedString(Stats.FavoriteWeapon), session.Show());
            // Keeps the first game's time, because the restart resets the in-game counters.
            int time = Stats.GameTime;

            // The first Restart skips the counting and the second restarts. The walk that follows
            // ends with the new game Started and its kill count at 0.
            session.Do("click Restart", "frames 1", "click Restart", "seconds 1", "axis MoveVertical 1", "seconds 1.5", "axis MoveVertical 0", "frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Equal(0, Stats.GetKilledZombies());
            DieUnarmed(session);
            time += Stats.GameTime;
            // The same two-click pattern leaves through MainMenu. The saved all-time figure must
            // equal both games' times, so each game is added exactly once.
            session.Do("click MainMenu", "frames 1", "click MainMenu", "seconds 1");
            Assert.Equal(GameState.Menu, Game.CurrentGameState);
            Assert.Equal(time, SaveTools.GetInt(PrefsKey.Stats_AllTime));

            session.Do("click Statistics", "seconds 1");
            List<string> labels = Start.Game.Labels();
            // On the statistics screen, the label right after the perk's name is its count, and
            // the perk was chosen once.
            Assert.Equal("1", labels[labels.LastIndexOf(perk) + 1]);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // Thirty seconds of play unlock the shotgun; after that game the next boot's arsenal lays it out beside the pistol.
        [Fact]
        public void PlayTimeUnlocksAWeaponThatTheArsenalOffersAfterARestart()
        {
            var session = PlayTests.Started("Survival");
            var seen = new HashSet<string>();
            // Plays for up to 34 seconds and gathers labels every frame, because the unlock notice
            // only shows for a while.
            for (int i = 0; i < 34 * 30 && !seen.Contains("Shotgun unlocked!"); i++)
            {
                Frame(session);
                seen.UnionWith(Start.Game.Labels());
            }
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Contains("Shotgun unlocked!", seen);
            // The saved arsenal now holds the shotgun but not the spreadgun.
            Assert.Contains("WeaponShotgun", SaveTools.GetString(PrefsKey.Arsenal_Weapons));
            Assert.DoesNotContain("WeaponSpreadgun", SaveTools.GetString(PrefsKey.Arsenal_Weapons));
            // Dies so the game ends before the next boot.
            DieUnarmed(session);

            // Boots again on the same prefs folder and enters Survival.
            var next = Session.AtMainMenu(session.PrefsFolder).Do("click Play", "seconds 1", "click Survival", "seconds 1");
            BaseBonusController[] pickups = SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses.ToArray();
            // Exactly two weapon pickups lie out, sorted by enum order: the pistol and the
            // shotgun.
            Assert.Equal(new[] { BonusType.WeaponPistol, BonusType.WeaponShotgun }, pickups.Select(b => b.Type).OrderBy(t => t));
            Collect(next, pickups.Single(b => b.Type == BonusType.WeaponShotgun));
            next.Do("frames 2");
            Assert.Equal(GameState.Started, Game.CurrentGameState);
            Assert.Equal(WeaponType.Shotgun, Hero.GetWeapon().Type);
            Assert.Empty(EngineLoop.Exceptions);
        }

        // The HUD follows the game: wave countdown, score (xp), level, time, the hero's health bar, the perk sign, and the announcer.
        [Fact]
        public void TheHudAndTheAnnouncerFollowTheGame()
        {
            var session = PlayTests.Started("Survival");
            var seen = new HashSet<string>();
            // Runs for up to 900 frames until a perk point exists and the new-wave notice has
            // shown, gathering every label seen along the way.
            for (int i = 0; i < 900 && (Stats.XpStateInfo.Perks == 0 || !seen.Contains("New wave!")); i++)
            {
                Frame(session);
                seen.UnionWith(Start.Game.Labels());
            }
            Assert.Contains("00:03", seen);
            Assert.Contains("New wave!", seen);
            Assert.Contains("Level up!", seen);
            List<string> labels = Start.Game.Labels();
            Assert.Contains("Perks", labels);
            Assert.Contains(Stats.XpStateInfo.Xp.ToString(CultureInfo.InvariantCulture), labels);
            Assert.Contains(Stats.XpStateInfo.Level.ToString(CultureInfo.InvariantCulture), labels);
            // For example, 75 seconds are shown as "00:01:15".
            Assert.Contains(System.TimeSpan.FromSeconds(Stats.GameTime).ToString("hh\\:mm\\:ss"), labels);
            Image health = Object.FindObjectsOfType<GameHud>().Single().transform.Find("Hero 1/Health").GetComponent<Image>();
            // The health bar's fill is Health divided by MaxHp, compared exactly.
            Assert.Equal(Hero.Health / Hero.MaxHp, health.fillAmount);
            // The weapon icon's sprite is named after the weapon type; ?. yields null when no
            // sprite is set.
            Assert.Equal(Hero.GetWeapon().Type.ToString(), health.transform.parent.Find("Weapon").GetComponent<Image>().sprite?.name);

            // Spending the only point makes the perk sign go away.
            session.Do("axis AimHorizontal 0", "axis AimVertical 0", "wand 1 One down", "frames 1", "wand 1 One up", "frames 2", "click Perk1", "frames 2");
            Assert.DoesNotContain("Perks", Start.Game.Labels());
            Assert.Empty(EngineLoop.Exceptions);
        }

        private static GameManager Game => SceneSingletonBehaviour<GameManager>.Instance;
    }
}
