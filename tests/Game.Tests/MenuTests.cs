/*
 * Covers the main menu's screens through scripted sessions: Options values stepping, wrapping,
 * showing and persisting to the next boot; Statistics reading saved records, counting views and
 * scrolling; the no-network popup; Credits paging and Exit; selection driven by wand, stick and
 * keys; and the cheat menu's toggles with the Chat setting that gates its events. Each test reads
 * state back from manager singletons, SaveTools prefs or the text that Show returns, and most end
 * by asserting that EngineLoop recorded no exceptions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void OptionsStepApplyShowSaveOnClosingAndTheNextBootReadsThemBack()
        {
            var first = Session.AtMainMenu();
            // From the default 50, one frame held on each axis moves the value by one step of 5:
            // music goes to 55 and brightness to 45. Each axis is zeroed so that only that single
            // step is taken.
            first.Do("click Options", "seconds 1", "axis MusicVolume 1", "frames 1", "axis MusicVolume 0",
                "axis Brightness -1", "frames 1", "axis Brightness 0", "click Chat");
            Assert.Equal(55f, SceneSingletonBehaviour<AudioManager>.Instance.MusicVolume);
            Assert.Equal(45f, SceneSingletonBehaviour<EffectsManager>.Instance.Brightness);
            // Carriage returns are stripped so the multi-line Contains matches whatever line
            // endings Show produces.
            string shown = first.Show().Replace("\r", "");
            Assert.Contains("label Music volume\nlabel 55\nlabel Sound volume\nlabel 50\nlabel Brightness\nlabel 45\nlabel Chat commands\nlabel On", shown);
            // The click selected what it pressed: only Chat is highlighted.
            Assert.Contains("selected Chat", shown);
            Assert.DoesNotContain("selected Music", shown);
            // Leaving Options with Back is what saves the settings the second boot reads.
            first.Do("click Back", "seconds 1");

            var second = Session.AtMainMenu(first.PrefsFolder);
            Assert.Equal(55f, SceneSingletonBehaviour<AudioManager>.Instance.MusicVolume);
            // In the new boot, the saved brightness is applied to the cameras' post brightness
            // rather than read from EffectsManager.
            Assert.Equal(45f, SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness);
            Assert.True(SaveTools.GetBool(PrefsKey.Settings_Chat));
            Assert.Contains("label Music volume\nlabel 55", second.Do("click Options", "seconds 1").Show().Replace("\r", ""));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void HoldingASettingPastTheTopWrapsToZero()
        {
            // The exact count of 81 frames matters: the assertion expects the held repeat to end
            // right on 0 after passing the top.
            var session = Session.AtMainMenu().Do("click Options", "seconds 1", "axis SoundsVolume 1", "frames 81", "axis SoundsVolume 0");
            Assert.Equal(0f, SceneSingletonBehaviour<AudioManager>.Instance.SoundsVolume);
            Assert.Contains("label Sound volume\nlabel 0\n", session.Show().Replace("\r", ""));
        }

        [Fact]
        public void StatisticsShowTheSavedRecordsCountTheViewsAndScroll()
        {
            var session = Session.AtMainMenu();
            // The record is set before Statistics opens and must appear with a thousands
            // separator, as "1,234".
            SaveTools.SetInt(PrefsKey.Stats_Survival_Highscore, 1234);
            session.Do("click Statistics", "seconds 1", "click Back", "seconds 1", "click Statistics", "seconds 1");
            // Each opening of Statistics counts as a view, so two openings give 2.
            Assert.Equal(2, SaveTools.GetInt(PrefsKey.Stats_StatViews));
            string shown = session.Show().Replace("\r", "");
            Assert.Contains("label Survival\nlabel High score\nlabel 1,234", shown);
            Assert.Contains("label Rocket launcher", shown);

            var scroll = Session.Find<ScrollRect>();
            // The list starts at the top (1) and must sit at 0.7, to three decimals, after three
            // frames of held downward input.
            Assert.Equal(1f, scroll.verticalNormalizedPosition);
            session.Do("axis Vertical -1", "frames 3", "axis Vertical 0");
            Assert.Equal(0.7f, scroll.verticalNormalizedPosition, 3);
            Assert.Contains("menu Main", session.Do("click Back", "seconds 1").Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LeaderboardsWithoutNetworkShowTheErrorPopupUntilOk()
        {
            var session = Session.AtMainMenu().Do("click Leaderboards", "seconds 1");
            string shown = session.Show();
            Assert.Contains("menu Popup", shown);
            Assert.Contains("label No network connection", shown);
            Assert.DoesNotContain("menu Leaderboards", shown);

            Assert.DoesNotContain("menu Popup", session.Do("click Ok", "seconds 1").Show());
            // Closing the popup with Ok must also clear PopupTools' current popup, not only hide
            // the menu.
            Assert.Equal(PopupType.None, PopupTools.Current);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void CreditsPageThroughAndExitEndsTheProgram()
        {
            var session = Session.AtMainMenu().Do("click Credits", "seconds 1");
            // Next and Previous move between the two credits pages, and Back from either returns
            // to the main menu.
            Assert.Contains("menu TILT5Credits", session.Show());
            Assert.Contains("menu BSCredits", session.Do("click Next", "seconds 1").Show());
            Assert.Contains("menu TILT5Credits", session.Do("click Previous", "seconds 1").Show());
            Assert.Contains("menu Main", session.Do("click Back", "seconds 1").Show());

            session.Do("click Exit");
            Assert.True(session.Game.Quit);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WandStickAndKeysMoveTheSelectionAndSubmit()
        {
            var session = Session.AtMainMenu();
            // Stick 1's downward push followed by wand button A opens Options, just as the
            // Vertical axis followed by Submit opens Statistics below.
            session.Do("stick 1 0 -1", "frames 1", "stick 1 0 0", "frames 1", "wand 1 A down", "frames 1", "wand 1 A up", "seconds 1");
            Assert.Contains("menu Options", session.Show());

            session.Do("button Cancel down", "frames 1", "button Cancel up", "seconds 1");
            Assert.Contains("menu Main", session.Show());

            session.Do("axis Vertical -1", "frames 1", "axis Vertical 0", "frames 1", "button Submit down", "frames 1", "button Submit up", "seconds 1");
            Assert.Contains("menu Statistics", session.Show());

            // Wand button B backs out of a menu the way the Cancel button does.
            session.Do("wand 1 B down", "frames 1", "wand 1 B up", "seconds 1");
            Assert.Contains("menu Main", session.Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void CheatButtonsOpenTheCheatMenuWhoseTogglesWork()
        {
            // The chord holds Reload, presses and releases Melee inside it, then releases Reload.
            // The string is split on '|' into separate session commands.
            const string cheatKeys = "button Reload down|button Melee down|frames 1|button Melee up|button Reload up|frames 1";
            var session = Session.AtMainMenu().Do(cheatKeys.Split('|'));
            var cheats = SceneSingletonBehaviour<CheatsManager>.Instance;
            HeroController hero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);
            session.Do("click Fps", "click God", "click PerformanceInfo", "click PerkApplyType", "seconds 2");
            Assert.True(cheats.ShowFps && cheats.GodMode && cheats.ShowPerfInfo);
            string shown = session.Show();
            foreach (string label in new[] { "Hide fps", "Disable God Mode", "Hide Performance info", "Alex", "Fps: ", "Off" })
            {
                Assert.Contains("label " + label, shown);
            }

            // With God mode on, one frame is enough to refill health to the sum of max health and
            // max armour.
            hero.Hp = 1f;
            session.Do("frames 1");
            Assert.Equal(hero.MaxHp + hero.MaxArmor, hero.Hp);
            session.Do("click Untouchable", "frames 1");
            Assert.True(hero.Untouchable);

            session.Do("click Fps", "click God", "click PerformanceInfo", "frames 1");
            Assert.False(cheats.ShowFps || cheats.GodMode || cheats.ShowPerfInfo);
            Assert.DoesNotContain("label Fps: ", session.Show());
            // Playing the same chord again closes the cheat menu, so its labels are gone.
            Assert.DoesNotContain("label Hide fps", session.Do(cheatKeys.Split('|')).Show());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void WithChatOffTheCheatMenusEventsDontStart()
        {
            var session = PlayTests.Started("Survival");
            // Chat is off in a fresh session's prefs, so SpeedPlus must leave the hero's speed
            // multiplier at 1.
            Assert.False(SaveTools.GetBool(PrefsKey.Settings_Chat));
            session.Do("button Reload down", "button Melee down", "frames 1", "button Melee up", "button Reload up", "frames 1", "click SpeedPlus", "frames 1");
            Assert.Equal(1f, SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0).GetSpeedMultiplier("SpeedPlus"));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
