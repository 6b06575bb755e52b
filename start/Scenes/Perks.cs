// The game scene's perks: a perks controller per player with the perks config and the HUD icons, and the perks usage rows of the statistics.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    internal static class Perks
    {
        private static PerksConfig config;

        // Survival perks, timed and instant (duration 0: OnStart only); more than the menu's four cards.
        private static PerksConfig Config() => config ?? (config = Make.Asset<PerksConfig>("PerksConfig", "perks", new[]
        {
            Perk(PerkType.Healer, "HEALER", 0f, PerkClassType.None, true, true),
            Perk(PerkType.Regeneration, "REGENERATION", 20f, PerkClassType.None, true, false),
            Perk(PerkType.Untouchable, "UNTOUCHABLE", 10f, PerkClassType.None, true, false),
            Perk(PerkType.Ninja, "NINJA", 15f, PerkClassType.None, false, false),
            Perk(PerkType.SwordMaster, "SWORD_MASTER", 20f, PerkClassType.None, false, false),
            Perk(PerkType.FastLoader, "FASTLOADER", 30f, PerkClassType.None, false, true),
            Perk(PerkType.VolcanoTimed, "VOLCANO_TIMED", 15f, PerkClassType.TimedWeapon, true, false),
        }.Concat(Events.Perks()).ToArray()));

        private static PerkConfig Perk(PerkType type, string id, float duration, PerkClassType classType, bool random, bool restorable) =>
            Make.Asset<PerkConfig>(type.ToString(), "type", Make.Item<PerkTypeInfo>("type", type.ToString()),
                "classType", Make.Item<PerkClassTypeInfo>("type", classType.ToString()), "modeType", PerkModeType.Survival,
                "nameId", "PERK_NAME_" + id, "descriptionId", "PERK_DESC_" + id, "prefsId", "Stats_Perks_" + type,
                "icon", Sprite(type.ToString()), "iconFade", Sprite(type + " Fade"), "duration", duration, "random", random, "restorable", restorable);

        private static Sprite Sprite(string name) => new Sprite { name = name, rect = new Rect(0f, 0f, 64f, 64f), pivot = new Vector2(32f, 32f) };

        public static void Manager(GameObject go)
        {
            PerksHud hud = Hud();
            var controllers = new object[HeroesManager.maxSupportedPlayerCount];
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i] = Make.Item<PerksController>("config", Config(), "hudPrefab", hud, "maxActivePerks", 3,
                    "activateAudioClip", Prefabs.Clip("Perk Activate"), "deactivateAudioClip", Prefabs.Clip("Perk Deactivate"), "hudTag", GameScene.HudRoot);
            }
            Make.Add<PerksManager>(go, "perksControllers", controllers);
        }

        // The icons of the active perks: each slot's icon drains as its perk runs out.
        private static PerksHud Hud()
        {
            GameObject hud = Make.Prefab(Make.UI("Perks Hud", null));
            var panel = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Make.UI("Perk " + (i + 1), hud.transform);
                panel.Add(Make.Item(typeof(PerksHud), "panel", "gameObject", slot,
                    "iconFade", Make.Add<Image>(Make.UI("Fade", slot.transform)), "icon", Make.Add<Image>(Make.UI("Icon", slot.transform))));
            }
            return Make.Add<PerksHud>(hud, "panel", panel);
        }

        // Shown on the game HUD while the hero has a perk to choose.
        public static void Available(Transform hud) => Make.Add<PerkBehaviour>(Scenes.Hud.Label("Perk Available", hud, "HUD_PERKS").gameObject);

        // Perks usage in the statistics: one row per perk of the config, ordered by the saved counts.
        public static void Usage(Transform content)
        {
            Scenes.Hud.Label("STATISTICS_PERKS_USAGE", content, "STATISTICS_PERKS_USAGE", FontType.Main);
            GameObject row = Make.Prefab(Make.UI("Row", (Transform)null));
            Scenes.Hud.Label("Name", Make.UI("Name", row.transform).transform, null, FontType.Main);
            Scenes.Hud.Label("Value", Make.UI("Value", row.transform).transform, null, FontType.Main);
            GameObject group = Make.UI("STATISTICS_PERKS_USAGE Rows", content);
            Make.Add<PerksStatisticGroup>(group, "RowStatisticsPrefab", row, "content", group.GetComponent<RectTransform>());
        }
    }
}
