// The game scene's menus: MenuManager and the menu prefabs with their buttons, labels and event wiring.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Builds every menu of the game scene as a prefab and hands them to MenuManager. Manager sets
    /// the two shared static assets first, then runs one builder per MenuType. Each builder starts
    /// from Menu, which makes the root, selector, title and handler, then adds rows through Button,
    /// Back and the other helpers, which read the root's children to place and wire each new row.
    /// </summary>
    internal static class Menus
    {
        /// <summary>
        /// Shared by every menu button and perk card through SelectableSoundComponent, and read as
        /// each button is built, so it must be assigned before any builder runs.
        /// </summary>
        private static SelectableSoundConfig sounds;
        /// <summary>
        /// Given to both the statistics badges and the result badge, so every badge icon reads the
        /// same three sprites.
        /// </summary>
        private static BadgeIconSettings badges;

        public static void Manager(GameObject go)
        {
            // These two assignments come before the list below because its builders read sounds
            // and badges as they run; built any earlier, the buttons and badges would get null.
            sounds = Make.Asset<SelectableSoundConfig>("Menu Sounds", "selectionAudioClip", Prefabs.Clip("Menu Select", 0.2f), "clickAudioClip", Prefabs.Clip("Menu Click", 0.3f));
            badges = Make.Asset<BadgeIconSettings>("Badges", "sprites", new[] { Prefabs.Sprite("Bronze"), Prefabs.Sprite("Silver"), Prefabs.Sprite("Gold") });
            // Each entry pairs a MenuType with its built prefab; the builders run in this order
            // and each makes its own root, so menus share no objects.
            var menus = new List<object>
            {
                Item(MenuType.Main, MainMenu()), Item(MenuType.Options, Options()), Item(MenuType.Statistics, Statistics()),
                Item(MenuType.ModeSelect, ModeSelect()), Item(MenuType.Tilt5CoopLobby, CoopLobby()), Item(MenuType.Pause, Pause()),
                Item(MenuType.Result, Result()), Item(MenuType.TILT5Credits, Tilt5Credits()), Item(MenuType.BSCredits, BSCredits()),
                Item(MenuType.Perks, Perks()), Item(MenuType.Leaderboards, Leaderboards()), Item(MenuType.Popup, Popup()),
                Item(MenuType.Tilt5PlayerMonitor, PlayerMonitor()),
            };
            // MenuManager gets the menu root tag, the list, Main as the menu to open at start and
            // the NoZTest UI material, all given as name and value pairs.
            Make.Add<MenuManager>(go, "menuRootTag", GameScene.MenuRoot, "menuPrefabs", menus, "menuOpendAtStart", MenuType.Main,
                "NoZTestMaterial", Prefabs.Material("UI NoZTest"));
        }

        private static MenuComponent MainMenu()
        {
            // Menu returns the handler and, through out, the MenuComponent on the same root; the
            // buttons below are wired straight to the handler's methods.
            MainMenuHandler handler = Menu<MainMenuHandler>(MenuType.Main, "MENU_MAIN_MENU", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            Button(menu, "Play", "MENU_PLAY", handler.OnPlay);
            Button(menu, "Options", "MENU_OPTIONS", handler.OnOptions);
            Button(menu, "Statistics", "MENU_STATISTICS", handler.OnStatistics);
            Button(menu, "Leaderboards", "MENU_SCOREBOARDS", handler.OnLeaderBoards);
            Button(menu, "Credits", "MENU_CREDITS", handler.OnCredits);
            // A null text id makes Button skip the Label child, so Exit gets no label of its own.
            Button(menu, "Exit", null, handler.OnExit);
            // Added after the six buttons, which Button places at y 0, -60, -120, -180, -240 and
            // -300 from the count of Buttons already under the menu.
            Tips(menu);
            return menu;
        }

        // The main menu's tips: one shows as they appear, and each Idle, played every timeToChangeTip, changes it halfway through.
        private static void Tips(MenuComponent menu)
        {
            GameObject tips = Make.UI("Tips", menu.transform);
            Make.Add<Animator>(tips, "runtimeAnimatorController", Prefabs.Controller(Prefabs.State("Appear", 0.5f, false, null, 0f, null),
                Prefabs.State("Idle", 1f, false, null, 0f, null, Prefabs.Event(0.5f, "UpdateText"))));
            Hud.Label("Tip", tips.transform, null, FontType.Main);
            // MenuTipsController sits on the same object as the Animator, so the Idle state's
            // UpdateText animation event, which Unity sends to components on the Animator's
            // object, can reach it.
            Make.Add<MenuTipsController>(tips);
        }

        private static MenuComponent Options()
        {
            OptionsMenuHandler handler = Menu<OptionsMenuHandler>(MenuType.Options, "MENU_OPTIONS", out MenuComponent menu);
            menu.OnMenuDeactivated.AddListener(handler.OnMenuDeactivated);
            Setting(menu, "Music", "MENU_MUSIC_VOLUME", "Settings_MusicVolume", "MusicAxis", handler.OnMusicAxis);
            Setting(menu, "Sound", "MENU_SFX_VOLUME", "Settings_SoundsVolume", "SoundAxis", handler.OnSoundAxis);
            Setting(menu, "Brightness", "MENU_BRIGHTNESS", "Settings_Brightness", "BrightnessAxis", handler.OnBrightnessAxis);
            Button chat = Button(menu, "Chat", "MENU_CHAT_COMMANDS", handler.OnChat);
            // Chat is a Button with a Value label whose BoolPrefsComponent reads Settings_Chat and
            // uses MENU_ON or MENU_OFF as its text ids.
            Make.Add<BoolPrefsComponent>(Hud.Label("Value", chat.transform, null, FontType.Main).gameObject,
                "prefsKey", "Settings_Chat", "trueTextId", "MENU_ON", "falseTextId", "MENU_OFF");
            // Back is added last, so its offset counts every row above it: Music, Sound,
            // Brightness and Chat take 0 to -180, and Back lands at -240.
            Back(menu, handler.OnBack);
            return menu;
        }

        /// <summary>
        /// A settings row is a Button with no click action. Its Value label reads the int
        /// preference under prefsKey, and a HotAxisComponent on the row sends input on the given
        /// binding to onAxis, with a 0.25 repeat delay and a 0.5 dead zone.
        /// </summary>
        private static void Setting(MenuComponent menu, string name, string textId, string prefsKey, string axis, UnityAction<float> onAxis)
        {
            Button row = Button(menu, name, textId, null);
            Make.Add<IntPrefsComponent>(Hud.Label("Value", row.transform, null, FontType.Main).gameObject, "prefsKey", prefsKey);
            // The listener goes on the AxisEvent that Event installed, which is the one the
            // component now holds in its onAxis field.
            Make.Add<HotAxisComponent>(row.gameObject, "bindingType", axis, "repeatDelay", 0.25f, "deadZone", 0.5f).Event().AddListener(onAxis);
        }

        /// <summary>
        /// Creates a fresh AxisEvent, stores it in the component's onAxis field through
        /// EngineLoop.SetField, and returns it so the caller can add listeners. A second call on
        /// the same component would put a new event in that field, leaving listeners on the earlier
        /// one out of it.
        /// </summary>
        private static HotAxisComponent.AxisEvent Event(this HotAxisComponent axis)
        {
            var onAxis = new HotAxisComponent.AxisEvent();
            EngineLoop.SetField(axis, "onAxis", onAxis);
            return onAxis;
        }

        private static MenuComponent Statistics()
        {
            StatisticsMenuHandler handler = Menu<StatisticsMenuHandler>(MenuType.Statistics, "STATISTICS_HEADER", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            // The Scroll object's own RectTransform serves as the viewport, and its Content child
            // is what the ScrollRect moves.
            GameObject scroll = Make.UI("Scroll", menu.transform);
            RectTransform content = Make.UI("Content", scroll.transform).GetComponent<RectTransform>();
            Make.Add<ScrollRect>(scroll, "content", content, "viewport", scroll.GetComponent<RectTransform>());
            // A null prefs key makes Record stop after the Name label, so this row is a section
            // heading with no value.
            Record(content, "STATISTICS_SURVIVAL", null);
            Badge(content, "Survival_Waves");
            Record(content, "STATISTICS_HIGHSCORE", "Stats_Survival_Highscore");
            Record(content, "STATISTICS_BEST_TIME", "Stats_Survival_BestTime");
            Record(content, "STATISTICS_TURRET_DEFENCE", null);
            Badge(content, "TD_Waves");
            Record(content, "STATISTICS_HIGHSCORE", "Stats_TD_Highscore");
            Record(content, "STATISTICS_BEST_TIME", "Stats_TD_BestTime");
            Record(content, "STATISTICS_TURRET_SPAWNS", "Stats_TD_TurretSpawns");
            Record(content, "STATISTICS_COOP", null);
            Badge(content, "Coop_Waves");
            Record(content, "STATISTICS_HIGHSCORE", "Stats_Coop_Highscore");
            Record(content, "STATISTICS_BEST_TIME", "Stats_Coop_BestTime");
            Record(content, "STATISTICS_REVIVES", "Stats_Coop_Revives");
            Record(content, "STATISTICS_OVERALL", null);
            Record(content, "STATISTICS_MAX_LEVEL", "Stats_MaxLevel");
            Record(content, "STATISTICS_TRAVELLED", "Stats_Meters");
            Record(content, "STATISTICS_HEALTH_BOXES", "Stats_HealthBox");
            Record(content, "STATISTICS_CARS_DESTROYED", "Stats_Cars");
            Record(content, "STATISTICS_TOTAL_TIME", "Stats_AllTime");
            Record(content, "STATISTICS_STAT_VIEWS", "Stats_StatViews");
            // After the heading id, Group takes text id and prefs key in pairs: these fourteen
            // strings give seven rows, and the weapons' twenty-eight give fourteen.
            Group(content, "STATISTICS_ZOMBIE_KILLS", "STATISTICS_ZOMBIES_AND_DOGS", "Stats_Kills_Zombie", "STATISTICS_FAT_DUDES", "Stats_Kills_Fat",
                "STATISTICS_DONGERINOS", "Stats_Kills_Dongerino", "STATISTICS_CRUSHERHINOS", "Stats_Kills_Crusherhinos", "STATISTICS_DINOSAURS", "Stats_Kills_Dinosaurs",
                "STATISTICS_FLYING_ALIENS", "Stats_Kills_Aliens", "STATISTICS_DOUBLE_HEADED", "Stats_Kills_Twoheaded");
            Group(content, "STATISTICS_WEAPONS", "WEAPON_PISTOL", "Stats_Weapons_Pistol", "WEAPON_REVOLVER", "Stats_Weapons_Revolver", "WEAPON_UZI", "Stats_Weapons_Uzi",
                "WEAPON_SHOTGUN", "Stats_Weapons_Shotgun", "WEAPON_CROSSBOW", "Stats_Weapons_Crossbow", "WEAPON_PLASMAGUN", "Stats_Weapons_Plasmagun",
                "WEAPON_PIPYAKAGUN", "Stats_Weapons_Pipyakagun", "WEAPON_ROCKET_LAUNCHER", "Stats_Weapons_Flaregun",
                "WEAPON_VOLCANO", "Stats_Weapons_Volcano", "WEAPON_SPREADGUN", "Stats_Weapons_Spreadgun",
                "WEAPON_M16", "Stats_Weapons_M16", "WEAPON_M60", "Stats_Weapons_M60", "WEAPON_RAZORGUN", "Stats_Weapons_Razorgun", "WEAPON_TESLA", "Stats_Weapons_Tesla");
            Scenes.Perks.Usage(content);
            // Vertical axis input on the whole menu goes to the handler, scaled by 0.1; unlike the
            // settings rows, no repeat delay or dead zone is given.
            Make.Add<HotAxisComponent>(menu.gameObject, "bindingType", "VerticalAxis", "axisMultiplier", 0.1f).Event().AddListener(handler.OnAxis);
            Back(menu, handler.OnBack);
            return menu;
        }

        /// <summary>
        /// Adds a row named after its text id with a Name label. With a prefs key it also adds a
        /// Value label whose component depends on the key's ending: Stats_Survival_BestTime and
        /// Stats_AllTime end with Time and get a TimePrefsComponent without days, while
        /// Stats_Meters gets an IntPrefsComponent with group separators.
        /// </summary>
        private static void Record(Transform content, string textId, string prefsKey)
        {
            Transform row = Make.UI(textId, content).transform;
            Hud.Label("Name", row, textId, FontType.Main);
            if (prefsKey == null)
            {
                return;
            }
            GameObject value = Hud.Label("Value", row, null, FontType.Main).gameObject;
            if (prefsKey.EndsWith("Time"))
            {
                Make.Add<TimePrefsComponent>(value, "prefsKey", prefsKey, "days", false);
            }
            else
            {
                Make.Add<IntPrefsComponent>(value, "prefsKey", prefsKey, "useNumberGroupSeparator", true);
            }
        }

        // A mode's badge, from the best waves it has saved, as the result menu gives it.
        private static void Badge(Transform content, string prefsKey)
        {
            // The object's name is the key plus " Badge", as in "Survival_Waves Badge"; its Image
            // sits beside the PrefsBadgeIcon, which gets the shared badges settings.
            GameObject badge = Make.UI(prefsKey + " Badge", content);
            Make.Add<Image>(badge);
            Make.Add<PrefsBadgeIcon>(badge, "settings", badges, "prefsKey", prefsKey);
        }

        /// <summary>
        /// Adds a heading, a row prefab with Name and Value labels, and a StatisticGroup with one
        /// config entry per text id and prefs key pair. The loop stops when no full pair is left,
        /// so an odd trailing string is dropped: with five strings, i takes 0 and 2 and the fifth
        /// is ignored.
        /// </summary>
        private static void Group(Transform content, string textId, params string[] rows)
        {
            Hud.Label(textId, content, textId, FontType.Main);
            // The row is made with no parent and turned into a prefab, so it stays out of the
            // content; StatisticGroup gets it as RowStatisticsPrefab.
            GameObject row = Make.Prefab(Make.UI("Row", (Transform)null));
            Hud.Label("Name", Make.UI("Name", row.transform).transform, null, FontType.Main);
            Hud.Label("Value", Make.UI("Value", row.transform).transform, null, FontType.Main);
            var config = new List<object>();
            for (int i = 0; i + 1 < rows.Length; i += 2)
            {
                config.Add(Make.Item(typeof(StatisticGroup), "config", "textId", rows[i], "prefsKey", rows[i + 1]));
            }
            GameObject group = Make.UI(textId + " Rows", content);
            Make.Add<StatisticGroup>(group, "config", config, "RowStatisticsPrefab", row, "content", group.GetComponent<RectTransform>());
        }

        private static MenuComponent ModeSelect()
        {
            ModeSelectMenuHandler handler = Menu<ModeSelectMenuHandler>(MenuType.ModeSelect, "MENU_PLAY", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            Opening(menu);
            Mode(menu, "Survival", "MENU_SURVIVAL", "MENU_SURVIVAL_DESC", handler.OnModeSurvival);
            Mode(menu, "VaultDefence", "MENU_VAULT_DEFENCE", "MENU_VAULT_DEFENCE_DESC", handler.OnModeTd);
            Mode(menu, "Coop", "MENU_COOP", "MENU_COOP_DESC", handler.OnModeCoop);
            Back(menu, handler.OnBack);
            return menu;
        }

        private static void Mode(MenuComponent menu, string name, string textId, string descriptionId, UnityAction onClick)
        {
            Button button = Button(menu, name, textId, onClick);
            // The description sits inside the button with the Mode font, so it moves with its row.
            Hud.Label("Description", button.transform, descriptionId, FontType.Mode);
        }

        private static MenuComponent CoopLobby()
        {
            Tilt5CoopLobbyMenuHandler handler = Menu<Tilt5CoopLobbyMenuHandler>(MenuType.Tilt5CoopLobby, "MENU_COOP", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            Opening(menu);
            // No text id, so the only text on these buttons is the player count that Number
            // writes.
            Number(Button(menu, "TwoPlayers", null, handler.OnSelectTwoPlayers), 2);
            Number(Button(menu, "ThreePlayers", null, handler.OnSelectThreePlayers), 3);
            Number(Button(menu, "FourPlayers", null, handler.OnSelectFourPlayers), 4);
            Back(menu, handler.OnBack);
            return menu;
        }

        /// <summary>
        /// Sets the label text straight from the integer, such as "3", with no text id.
        /// </summary>
        private static void Number(Button button, int players) => Hud.Label("Players", button.transform, null, FontType.Main).text = players.ToString();

        /// <summary>
        /// The menu's Animator plays Opening with an event that calls OnAnimationFinished; Unity
        /// sends animation events to components on the Animator's object, which is the menu root
        /// where Menu added the handler.
        /// </summary>
        private static void Opening(MenuComponent menu) => Make.Add<Animator>(menu.gameObject, "runtimeAnimatorController",
            Prefabs.Controller(Prefabs.State("Opening", 0.5f, false, null, 0f, null, Prefabs.Event(1f, "OnAnimationFinished"))));

        private static MenuComponent Pause()
        {
            PauseMenuHandler handler = Menu<PauseMenuHandler>(MenuType.Pause, "GAME_PAUSE", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            menu.OnMenuDeactivated.AddListener(handler.OnMenuDeactivated);
            Button(menu, "Resume", "GAME_RESUME", handler.OnResume);
            Button(menu, "Restart", "GAME_RESTART", handler.OnRestart);
            Button(menu, "MainMenu", "GAME_MAIN_MENU", handler.OnMainMenu);
            return menu;
        }

        private static MenuComponent Result()
        {
            // The result menu has no title; its badge and high-score selector objects are made
            // first so High can place their labels inside them.
            ResultMenuHandler handler = Menu<ResultMenuHandler>(MenuType.Result, null, out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            menu.OnMenuDeactivated.AddListener(handler.OnMenuDeactivated);
            Transform t = menu.transform;
            GameObject badge = Make.UI("Badge", t);
            Make.Add<BadgeIcon>(badge, "settings", badges);
            GameObject high = Make.UI("High Score Selector", t);
            Make.Add<CanvasGroup>(high);
            // Each handler field gets an item of the handler's nested types. Line gives a header
            // with two number values; time uses a TimeTextWrapperComponent without days or hours
            // as value1, favorite a plain label as value1, and score only a value2 with group
            // separators. The background line uses the Background object's transform as its header
            // and has no values.
            Make.Set(handler,
                "background", Line(Make.UI("Background", t).transform, null, false),
                "header", Line(t, "RESULT_HEADER", false),
                "waves", Line(t, "RESULT_WAVES", true), "level", Line(t, "RESULT_LEVEL", true), "votes", Line(t, "RESULT_VOTES", true),
                "time", Make.Item(typeof(ResultMenuHandler), "time", "header", Header(t, "RESULT_TIME"), "value1", Value<TimeTextWrapperComponent>(t, "RESULT_TIME Value", "days", false, "hours", false), "value2", Value<IntTextWrapperComponent>(t, "RESULT_TIME Score")),
                "accuracy", Line(t, "RESULT_ACCURACY", true), "damage", Line(t, "RESULT_DAMAGE_SCORE", true),
                "favorite", Make.Item(typeof(ResultMenuHandler), "favorite", "header", Header(t, "RESULT_FAVORITE_WEAPON"), "value1", Hud.Label("RESULT_FAVORITE_WEAPON Value", t, null, FontType.Main), "value2", Value<IntTextWrapperComponent>(t, "RESULT_FAVORITE_WEAPON Score")),
                "score", Make.Item(typeof(ResultMenuHandler), "score", "header", Header(t, "RESULT_TOTAL_SCORE"), "value2", Value<IntTextWrapperComponent>(t, "RESULT_TOTAL_SCORE Score", "useNumberGroupSeparator", true)),
                "highScore", High(high, t, "RESULT_NEW_HIGHSCORE"), "badgeIcon", High(badge, t, "RESULT_WAVES"),
                "scoreAnimationAudioClip", Prefabs.Clip("Score", 0.1f), "levelFinishedAudioClip", Prefabs.Clip("Level Finished", 5f),
                "levelFinishedBadgeAudioClip", Prefabs.Clip("Level Finished Badge", 5f), "levelFailedAudioClip", Prefabs.Clip("Level Failed", 5f));
            // The labels above are not Buttons, so Restart is the first counted row at y 0 and
            // MainMenu follows at -60.
            Button(menu, "Restart", "RESULT_RESTART", handler.OnRestart);
            Button(menu, "MainMenu", "RESULT_MAIN_MENU", handler.OnMainMenu);
            return menu;
        }

        /// <summary>
        /// With a null text id the header is t's own RectTransform and no label is made. For
        /// RESULT_WAVES with values on, it makes labels named RESULT_WAVES, RESULT_WAVES Value and
        /// RESULT_WAVES Score; with values off, value1 and value2 are null.
        /// </summary>
        private static object Line(Transform t, string textId, bool values)
        {
            RectTransform header = textId == null ? t.GetComponent<RectTransform>() : Header(t, textId);
            return Make.Item(typeof(ResultMenuHandler), "waves", "header", header,
                "value1", values ? Value<IntTextWrapperComponent>(t, textId + " Value") : null, "value2", values ? Value<IntTextWrapperComponent>(t, textId + " Score") : null);
        }

        /// <summary>
        /// Header and score label are parented to the selector rather than to t, and the selector's
        /// RectTransform goes in as highSelector.
        /// </summary>
        private static object High(GameObject selector, Transform t, string textId) =>
            Make.Item(typeof(ResultMenuHandler), "highScore", "highSelector", selector.GetComponent<RectTransform>(), "header", Header(selector.transform, textId),
                "value2", Value<IntTextWrapperComponent>(selector.transform, textId + " Score"));

        private static RectTransform Header(Transform parent, string textId) => Hud.Label(textId, parent, textId, FontType.Main).GetComponent<RectTransform>();

        /// <summary>
        /// Extra fields go on to Make.Add for the component on the new label, as with days and
        /// hours for the time value.
        /// </summary>
        private static T Value<T>(Transform parent, string name, params object[] fields) where T : Component =>
            Make.Add<T>(Hud.Label(name, parent, null, FontType.Main).gameObject, fields);


        private static MenuComponent Tilt5Credits()
        {
            Tilt5CreditsMenuHandler handler = Menu<Tilt5CreditsMenuHandler>(MenuType.TILT5Credits, "CREDITS_HEADER", out MenuComponent menu);
            Texts(menu, "CREDITS_TILT5_CAPTION", "CREDITS_TILT5_POSITIONS", "CREDITS_TILT5_PERSONAS");
            Button(menu, "Next", "CREDITS_NEXT", handler.OnNext);
            Back(menu, handler.OnBack);
            return menu;
        }

        private static MenuComponent BSCredits()
        {
            BSCreditsMenuHandler handler = Menu<BSCreditsMenuHandler>(MenuType.BSCredits, "CREDITS_HEADER", out MenuComponent menu);
            Texts(menu, "CREDITS_BS_CAPTION", "CREDITS_BS_POSITIONS", "CREDITS_BS_PERSONAS", "CREDITS_BS_BOTTOM");
            Button(menu, "Previous", "CREDITS_PREVIOUS", handler.OnPrev);
            Back(menu, handler.OnBack);
            return menu;
        }

        /// <summary>
        /// Each id is both the label's name and its text id; labels follow the title in argument
        /// order.
        /// </summary>
        private static void Texts(MenuComponent menu, params string[] textIds)
        {
            foreach (string id in textIds)
            {
                Hud.Label(id, menu.transform, id, FontType.Main);
            }
        }

        private static MenuComponent Perks()
        {
            PerksMenuHandler handler = Menu<PerksMenuHandler>(MenuType.Perks, "HUD_PERKS", out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            menu.OnMenuDeactivated.AddListener(handler.OnMenuDeactivated);
            Make.Add<Animator>(menu.gameObject, "runtimeAnimatorController", Prefabs.Controller(Prefabs.State("Animation", 0.3f, false, null, 0f, null)));
            // Card i takes bindings[i] as its hotkey, so Perk1 answers PerksLeft and Perk4
            // PerksBottom.
            string[] bindings = { "PerksLeft", "PerksTop", "PerksRight", "PerksBottom" };
            var cards = new List<object>();
            for (int i = 0; i < bindings.Length; i++)
            {
                GameObject card = Make.UI("Perk" + (i + 1), menu.transform);
                Make.Add<Image>(card);
                // Cards get a Button directly rather than through Button, so they have no offset,
                // label or SimpleSelector, yet they count toward later rows' offsets, which puts
                // Back at -240.
                Button button = Make.Add<Button>(card);
                Make.Add<SelectableSoundComponent>(card, "soundConfig", sounds);
                // i is passed by value into Call.To, so each card keeps its own index instead of
                // sharing the loop variable.
                button.onClick.AddListener(Call.To(card, handler, nameof(PerksMenuHandler.OnPerkSelected), i));
                Make.Add<HotkeyComponent>(card, "bindingType", bindings[i]);
                // Cards are listed in loop order, so entry i of perkVisualization is the card
                // whose click passes i.
                cards.Add(Make.Item(typeof(PerksMenuHandler), "perkVisualization", "timedIcon", Image("Timed", card.transform), "perkIcon", Image("Icon", card.transform),
                    "name", Hud.Label("Name", card.transform, null, FontType.Main), "desc", Hud.Label("Description", card.transform, null, FontType.Main)));
            }
            Make.Set(handler, "perkVisualization", cards);
            Back(menu, handler.OnBack);
            return menu;
        }

        private static MenuComponent Leaderboards()
        {
            LeaderboardsMenuHandler handler = Menu<LeaderboardsMenuHandler>(MenuType.Leaderboards, "MENU_SCOREBOARDS", out MenuComponent menu);
            Button(menu, "Survival", "MENU_SURVIVAL", handler.OnSurvival);
            Button(menu, "VaultDefence", "MENU_VAULT_DEFENCE", handler.OnTd);
            Button(menu, "Coop", "MENU_COOP", handler.OnCoop);
            Button(menu, "Overall", "MENU_OVERALL", handler.OnOverall);
            Button(menu, "Friends", "MENU_MY_FRIENDS", handler.OnFriends);
            Button(menu, "MyScore", "MENU_MY_SCORE", handler.OnMyScore);
            Back(menu, handler.OnBack);
            return menu;
        }

        private static MenuComponent Popup()
        {
            PopupMenuHandler handler = Menu<PopupMenuHandler>(MenuType.Popup, null, out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnActivated);
            // Both labels have no text id and are handed to the handler as header and message.
            Make.Set(handler, "header", Hud.Label("Header", menu.transform, null, FontType.Main), "message", Hud.Label("Message", menu.transform, null, FontType.Main));
            Button(menu, "Ok", "MENU_OK", handler.OnOk);
            return menu;
        }

        private static MenuComponent PlayerMonitor()
        {
            PlayerDisconnectedMenuHandler handler = Menu<PlayerDisconnectedMenuHandler>(MenuType.Tilt5PlayerMonitor, null, out MenuComponent menu);
            menu.OnMenuActivated.AddListener(handler.OnMenuActivated);
            menu.OnMenuDeactivated.AddListener(handler.OnMenuDeactivated);
            TextMeshProUGUI caption = Hud.Label("Caption", menu.transform, null, FontType.Main);
            GameObject indicators = Make.UI("Indicators", menu.transform);
            // Four fixed indicators, Player 1 to Player 4, each holding one Status label; the
            // array reaches the handler in that order.
            var players = new TextMeshProUGUI[4];
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = Hud.Label("Status", Make.UI("Player " + (i + 1), indicators.transform).transform, null, FontType.Main);
            }
            // The three buttons are wired to the handler's methods and also stored in its fields;
            // Button returns the Button so it can be passed here.
            Make.Set(handler, "caption", caption, "playerStatusIndicators", players, "indicatorRoot", indicators,
                "resumeButton", Button(menu, "Resume", "GAME_RESUME", handler.OnResume), "mainMenuButton", Button(menu, "MainMenu", "GAME_MAIN_MENU", handler.OnMainMenu),
                "backButton", Button(menu, "Restart", "GAME_RESTART", handler.OnRestart));
            return menu;
        }

        /// <summary>
        /// Builds a menu root and returns the handler T added to it. The Selector child must exist
        /// before any Button call, since Button looks it up by name to wire Select events, and the
        /// title goes on before any row.
        /// </summary>
        private static T Menu<T>(MenuType type, string titleId, out MenuComponent menu) where T : MenuHandler
        {
            // The root is named after the MenuType, such as Main or Perks, and made a prefab with
            // no parent.
            GameObject go = Make.Prefab(Make.UI(type.ToString(), (Transform)null));
            Make.Add<CanvasGroup>(go);
            menu = Make.Add<MenuComponent>(go);
            // The selector glides by Time.deltaTime, which the game's pause sets to 0: none on the menus shown while paused.
            if (type != MenuType.Pause && type != MenuType.Perks && type != MenuType.Tilt5PlayerMonitor)
            {
                Make.Add<MovableSelector>(Make.UI("Selector", go.transform));
            }
            if (titleId != null)
            {
                Hud.Label("Title", go.transform, titleId, FontType.Main);
            }
            return Make.Add<T>(go);
        }

        /// <summary>
        /// Creates a row and places it by counting the Buttons already under the menu, inactive
        /// ones included: the first at y 0, the third at -120. It then adds the sound, the click
        /// listener, an optional label, the selection components and, when the menu has a Selector,
        /// a Select trigger that moves it.
        /// </summary>
        private static Button Button(MenuComponent menu, string name, string textId, UnityAction onClick)
        {
            GameObject go = Make.UI(name, menu.transform);
            go.transform.localPosition = new Vector3(0f, -60f * menu.GetComponentsInChildren<Button>(true).Length, 0f);
            Make.Add<Image>(go);
            Button button = Make.Add<Button>(go);
            Make.Add<SelectableSoundComponent>(go, "soundConfig", sounds);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            if (textId != null)
            {
                Hud.Label("Label", go.transform, textId, FontType.Main);
            }
            Make.Add<SimpleSelector>(go);
            Make.Add<SelectedTextColorChanger>(go);
            // Transform.Find with a plain name checks only direct children, where Menu put the
            // Selector; menus without one get no EventTrigger.
            Transform selector = menu.transform.Find("Selector");
            if (selector != null)
            {
                var select = new EventTrigger.Entry { eventID = EventTriggerType.Select };
                select.callback.AddListener(selector.GetComponent<MovableSelector>().OnSelect);
                Make.Add<EventTrigger>(go).triggers.Add(select);
            }
            return button;
        }

        private static void Back(MenuComponent menu, UnityAction onClick)
        {
            GameObject back = Button(menu, "Back", "MENU_BACK", onClick).gameObject;
            // Back answers the MenuBack binding with useBButton set, and its Hint image shows the
            // same binding through HotkeyImageComponent.
            Make.Add<HotkeyComponent>(back, "bindingType", "MenuBack", "useBButton", true);
            Make.Add<HotkeyImageComponent>(Image("Hint", back.transform).gameObject, "bindingType", "MenuBack");
        }

        private static Image Image(string name, Transform parent) => Make.Add<Image>(Make.UI(name, parent));

        /// <summary>
        /// Wraps a menu and its type as one menuPrefabs entry of MenuManager.
        /// </summary>
        private static object Item(MenuType type, MenuComponent menu) => Make.Item(typeof(MenuManager), "menuPrefabs", "menu", menu, "type", type);
    }
}
