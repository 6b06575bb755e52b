// The game scene's HUD: HudManager and its prefabs (pause button, timer, game, controls and boss HUDs).
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    internal static class Hud
    {
        public static void Manager(GameObject go)
        {
            Make.Add<HudManager>(go, "hudRootTag", GameScene.HudRoot, "pauseHudPrefab", Pause(), "timerHudPrefub", Timer(), "timeLeftToStartTimer", 3f, "timeLeftToAnimateTimer", 1f,
                "survivalHudPrefab", Game("Survival Hud", 1, false), "tdHudPrefab", Game("Td Hud", 1, true), "coopHudPrefab", Game("Coop Hud", 4, false),
                "controlsSurvivalHudPrefab", Controls("Controls Survival Hud", "HUD_MOVE", "ControlsMove", "HUD_SHOOT", "ControlsShoot", "HUD_RELOAD", "ControlsReload", "HUD_MELEE", "ControlsMelee", "HUD_PERKS", "ControlsShowPerks"),
                "controlsTdHudPrefab", Controls("Controls Td Hud", "HUD_MOVE", "ControlsMove", "HUD_SHOOT", "ControlsShoot", "HUD_RELOAD", "ControlsReload", "HUD_MELEE", "ControlsMelee", "HUD_PERKS", "ControlsShowPerks", "HUD_BUY", "ControlsBuy", "HUD_SWAP", "ControlsSwap"),
                "controlsCoopHudPrefab", Controls("Controls Coop Hud", "HUD_MOVE", "ControlsMove", "HUD_SHOOT", "ControlsShoot", "HUD_RELOAD", "ControlsReload", "HUD_MELEE", "ControlsMelee", "HUD_PERKS", "ControlsShowPerks", "HUD_REVIVE", "ControlsResurrect"),
                "mobileInputSurvivalHudPrefab", Make.Prefab(Make.Object("Mobile Input Survival Hud")),
                "mobileInputTdHudPrefab", Make.Prefab(Make.Object("Mobile Input Td Hud")),
                "mobileInputCoopHudPrefab", Make.Prefab(Make.Object("Mobile Input Coop Hud")),
                "bossesHudPrefubs", new[]
                {
                    Boss(ZombieType.BigBoss, "BOSS_NAME_DONGERINO"), Boss(ZombieType.RhinoBoss, "BOSS_NAME_CRUSHERHINO"),
                    Boss(ZombieType.DinosaurBoss, "BOSS_NAME_DINOSAUR"), Boss(ZombieType.FlyingBoss, "BOSS_NAME_MOTHERHIVE"),
                    Boss(ZombieType.TwoheadedBoss, "BOSS_NAME_DOUBLE_HEADED"), Boss(ZombieType.BigdumbBoss, null),
                });
        }

        public static TextMeshProUGUI Label(string name, Transform parent, string textId = null, FontType font = FontType.Hud)
        {
            GameObject go = Make.UI(name, parent);
            TextMeshProUGUI text = Make.Add<TextMeshProUGUI>(go);
            if (textId != null)
            {
                Make.Add<LocalizationComponent>(go, "textId", textId);
            }
            Make.Add<FontComponent>(go, "type", font);
            return text;
        }

        private static Image Image(string name, Transform parent) => Make.Add<Image>(Make.UI(name, parent));

        private static Button Pause()
        {
            GameObject pause = Make.Prefab(Make.Object("Pause"));
            Make.Add<Image>(pause);
            Make.Add<HotkeyComponent>(pause, "bindingType", "GamePause", "useT5Button", true);
            return Make.Add<Button>(pause);
        }

        private static TimeTextWrapperComponent Timer()
        {
            GameObject timer = Make.Prefab(Make.Object("Wave Timer"));
            Make.Add<TextMeshProUGUI>(timer);
            Make.Add<FontComponent>(timer, "type", FontType.HudScratched);
            return Make.Add<TimeTextWrapperComponent>(timer, "days", false, "hours", false);
        }

        private static GameHud Game(string name, int heroes, bool money)
        {
            Transform hud = Make.Prefab(Make.UI(name, null)).transform;
            Label("High Score Caption", hud, "GAME_HIGHSCORE");
            Label("Score Caption", hud, "GAME_CURRENT_SCORE");
            Label("Level Caption", hud, "GAME_LEVEL");
            Label("Best Time Caption", hud, "GAME_BEST_TIME");
            Label("Time Caption", hud, "GAME_CURRENT_TIME");
            var heroesHud = new List<object>();
            for (int i = 0; i < heroes; i++)
            {
                Transform panel = Make.UI("Hero " + (i + 1), hud).transform;
                TextMeshProUGUI ammo = Label("Ammo Caption", panel, "HUD_AMMO"), health = Label("Health Caption", panel, "HUD_HEALTH");
                heroesHud.Add(Make.Item(typeof(GameHud), "heroesHud", "healthProgress", Image("Health", panel), "healthDeltaProgress", Image("Health Delta", panel),
                    "armorProgress", Image("Armor", panel), "armorDeltaProgress", Image("Armor Delta", panel), "ammoProgress", Image("Ammo", panel),
                    "weaponIcon", Image("Weapon", panel), "playerLabel", Label("Player", panel), "dimmableLabels", new[] { ammo, health },
                    "dimmableImages", panel.GetComponentsInChildren<Image>(true)));
            }
            Perks.Available(hud);
            // A blank placeholder icon per weapon, named after it.
            object[] icons = Weapons.Types.Select(type => Make.Item(typeof(WeaponIcons), "icons", "weapon", type, "sprite", Prefabs.Sprite(type.ToString()))).ToArray();
            return Make.Add<GameHud>(hud.gameObject, "weaponIcons", Make.Asset<WeaponIcons>("WeaponIcons", "icons", icons),
                "hiscore", Label("High Score", hud), "score", Label("Score", hud), "level", Label("Level", hud), "levelProgress", Image("Level Progress", hud),
                "bestTime", Label("Best Time", hud), "time", Label("Time", hud), "money", money ? Label("Money", hud) : null, "heroesHud", heroesHud);
        }

        // The controls' captions, each with its binding's button drawn beside it.
        private static GameObject Controls(string name, params string[] captions)
        {
            GameObject controls = Make.Prefab(Make.Object(name));
            for (int i = 0; i + 1 < captions.Length; i += 2)
            {
                Label(captions[i], controls.transform, captions[i]);
                GameObject hint = Make.Object(captions[i + 1] + " Hint", controls);
                Make.Add<SpriteRenderer>(hint);
                Make.Add<HotkeySpriteRendererComponent>(hint, "bindingType", captions[i + 1]);
            }
            return controls;
        }

        private static object Boss(ZombieType type, string textId)
        {
            GameObject hud = Make.Prefab(Make.Object(type + " Hud"));
            if (textId != null)
            {
                Label("Name", hud.transform, textId, FontType.Boss);
            }
            // The boss's card appears as the HUD shows, while the music waits, and its clip calls the stinger by name.
            AudioSource stinger = Make.Add<AudioSource>(hud, "clip", Prefabs.Clip("Boss Stinger", 0.8f));
            AnimatorControllerState appear = Prefabs.State("Appear", 1f, false, null, 0f, null, Prefabs.Event(0.2f, "OnAnimationEventHandler", "Stinger"));
            appear.next = "Idle";
            Make.Add<Animator>(hud, "runtimeAnimatorController", Prefabs.Controller(Prefabs.State("Idle", 1f, true, null, 0f, null), appear));
            Make.Add<AnimateComponent>(hud);
            var onStinger = new UnityEngine.Events.UnityEvent();
            onStinger.AddListener(stinger.Play);
            Make.Add<AnimationEventsHandler>(hud, "eventsList", new[] { Make.Item(typeof(AnimationEventsHandler), "eventsList", "name", "Stinger", "unityEvent", onStinger) });
            return Make.Item(typeof(HudManager), "bossesHudPrefubs", "type", type, "hud", hud);
        }
    }
}
