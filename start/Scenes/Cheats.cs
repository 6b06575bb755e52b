// The game scene's cheats: CheatsManager's prefabs (cheat menu, fps counter, perf info) and the two cheat buttons.
// The menu's unit, bonus and weapon buttons: one a kind that the scene's managers hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Manager gives CheatsManager prefabs built here: an fps text, a perf-info text and the menu.
    /// Menu adds a CheatsMenuHandler and fills its text fields with labels returned by Button. The
    /// perk, event and wave lists each get an Item template and a content parent. Kinds adds one
    /// button per unit, bonus or weapon kind.
    /// </summary>
    internal static class Cheats
    {
        public static void Manager(GameObject go)
        {
            // The fps and perf-info objects are made as prefabs. CheatsManager gets the fps
            // transform and the perf info's text wrapper.
            GameObject fps = Make.Prefab(Make.UI("Fps", null));
            Make.Add<TextMeshProUGUI>(fps);
            Make.Add<FontComponent>(fps, "type", FontType.Hud);
            Make.Add<FpsComponent>(fps);
            GameObject perfInfo = Make.Prefab(Make.UI("Perf Info", null));
            Make.Add<TextMeshProUGUI>(perfInfo);
            Make.Add<CheatsManager>(go, "cheatMenuPrefab", Menu(), "fpsPrefab", fps.transform,
                "perfInfoPrefab", Make.Add<BoolTextWrapperComponent>(perfInfo, "trueTextId", "MENU_ON", "falseTextId", "MENU_OFF"),
                "cheatButton1", "GameReload", "cheatButton2", "GameMelee", "hudRootTag", GameScene.HudRoot, "menuRootTag", GameScene.MenuRoot);
        }

        private static Transform Menu()
        {
            GameObject menu = Make.Prefab(Make.UI("Cheats", null));
            Make.Add<CanvasGroup>(menu);
            CheatsMenuHandler handler = Make.Add<CheatsMenuHandler>(menu);
            Make.Set(handler, "fpsText", Button(menu, "Fps", handler.OnBaseShowFps), "godText", Button(menu, "God", handler.OnBaseGod),
                "performanceModeText", Button(menu, "PerformanceMode", handler.OnPerformanceMode),
                "performanceInfoText", Button(menu, "PerformanceInfo", handler.OnPerformanceInfo),
                "perkApplyTypeText", Button(menu, "PerkApplyType", handler.OnPerkApplyType),
                "cheatPerkButtonPrefab", Item("Perk"), "perksContent", Make.UI("Perks", menu.transform).transform,
                "cheatEventButtonPrefab", Item("Event"), "eventContent", Make.UI("Events", menu.transform).transform,
                "waveConfig", Waves.Zombies("Survival"), "cheatWaveButtonPrefab", Item("Wave"), "waveContent", Make.UI("Waves", menu.transform).transform);
            // FindObjectOfType needs ArenaUnitsManager and BonusesManager in the scene, with their
            // prefab lists set, before Menu runs; otherwise Prefabs throws on the null manager.
            // There is one button per prefab, so two prefabs of one Type give two buttons.
            Kinds(menu, "Units", handler, nameof(CheatsMenuHandler.OnArenaUnitsInstantiate), Prefabs<BaseArenaUnitController>(UnityEngine.Object.FindObjectOfType<ArenaUnitsManager>(), "unitsPrefabs").Select(u => u.Type));
            Kinds(menu, "Bonuses", handler, nameof(CheatsMenuHandler.OnArenaUnitsInstantiateBonus), Prefabs<BaseBonusController>(UnityEngine.Object.FindObjectOfType<BonusesManager>(), "bonusesPrefabs").Select(b => b.Type));
            Kinds(menu, "Weapons", handler, nameof(CheatsMenuHandler.OnUseGameWeapons), Weapons.Types);
            // The handler buttons' labels go into the fields above and are left empty here. These
            // two buttons get fixed text.
            Button(menu, "RemoveAllUnits", handler.OnArenaUnitsRemoveAll).text = "RemoveAllUnits";
            Button(menu, "Turret", handler.OnTurretArenaUnitInstantiate).text = "Turret";
            return menu.transform;
        }

        /// <summary>
        /// Returns the label rather than the button, so the caller can store it or set its text.
        /// </summary>
        private static TextMeshProUGUI Button(GameObject menu, string name, UnityAction onClick)
        {
            GameObject go = Make.UI(name, menu.transform);
            Make.Add<Image>(go);
            Make.Add<Button>(go).onClick.AddListener(onClick);
            return Hud.Label("Label", go.transform, null, FontType.Main);
        }

        // One button a kind that the scene's managers hold, calling the handler with the kind, as a persistent call with an int argument would.
        private static void Kinds<T>(GameObject menu, string name, CheatsMenuHandler handler, string method, IEnumerable<T> kinds) where T : Enum
        {
            Transform content = Make.UI(name, menu.transform).transform;
            foreach (T kind in kinds)
            {
                GameObject go = Make.UI(kind.ToString(), content);
                Make.Add<Image>(go);
                // Convert.ToInt32 turns the kind into its underlying number. Call stores it as
                // text, for example 3 as "3", and converts it back to the handler parameter's type
                // on click.
                Make.Add<Button>(go).onClick.AddListener(Call.To(go, handler, method, Convert.ToInt32(kind)));
                Hud.Label("Label", go.transform, null, FontType.Main).text = kind.ToString();
            }
        }

        /// <summary>
        /// Reads a private instance field by name. The cast fails if that field's value is not an
        /// IEnumerable&lt;T&gt;.
        /// </summary>
        private static IEnumerable<T> Prefabs<T>(Component manager, string field) =>
            (IEnumerable<T>)manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);

        /// <summary>
        /// A template button with an empty label, made as a prefab and handed to the handler.
        /// </summary>
        private static Button Item(string name)
        {
            GameObject go = Make.Prefab(Make.UI(name, null));
            Make.Add<Image>(go);
            Hud.Label("Label", go.transform, null, FontType.Main);
            return Make.Add<Button>(go);
        }
    }
}
