// The game scene's perks: a perks controller per player with the perks config and the HUD icons, and the perks usage rows of the statistics.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Builds the perks setup: one PerksConfig made on first use and cached, a PerksController
    /// entry per supported player that all share that config and one HUD prefab, and the perks
    /// usage section of the statistics. The config joins the list in Config, the three variants per
    /// weapon from TimedWeaponPerks and the perks from Events.Perks, in that order.
    /// </summary>
    internal static class Perks
    {
        /// <summary>
        /// Set by the first Config call through ??, so every later call, such as each pass of
        /// Manager's loop, returns the same asset. If building throws, for example when Enum.Parse
        /// meets a name missing from PerkType, the field stays null and the next call tries again.
        /// </summary>
        private static PerksConfig config;

        /// <summary>
        /// Masks for a perk's modeType: All sets the Survival, Td and Coop flags together, Td and
        /// Coop one flag each. TimedWeaponPerks gives each weapon's three variants All, Td and Coop
        /// in turn.
        /// </summary>
        private const PerkModeType All = PerkModeType.Survival | PerkModeType.Td | PerkModeType.Coop, Td = PerkModeType.Td, Coop = PerkModeType.Coop;
        /// <summary>
        /// Short names for the class types; None is the same value as PerkClassType.None, which
        /// some entries spell out.
        /// </summary>
        private const PerkClassType None = PerkClassType.None, Timed = PerkClassType.TimedWeapon;

        // Every mode's perks, timed and instant (duration 0: OnStart only, kept for good); the mode mask says which modes' perks menu
        // may draw each: the hero's own perks in every mode, the turret and bunker perks in Td, the teammates' perks in Co-op.
        private static PerksConfig Config() => config ?? (config = Make.Asset<PerksConfig>("PerksConfig", "perks", new[]
        {
            Perk(PerkType.Healer, "HEALER", 0f, PerkClassType.None, true, true, All),
            Perk(PerkType.Regeneration, "REGENERATION", 20f, PerkClassType.None, true, false, All),
            Perk(PerkType.Untouchable, "UNTOUCHABLE", 10f, PerkClassType.None, true, false, All),
            Perk(PerkType.Ninja, "NINJA", 15f, PerkClassType.None, false, false, All),
            Perk(PerkType.SwordMaster, "SWORD_MASTER", 20f, PerkClassType.None, false, false, All),
            Perk(PerkType.FastLoader, "FASTLOADER", 30f, PerkClassType.None, false, true, All),
            Perk(PerkType.FatalLottery, "FATAL_LOTTERY", 0f, None, false, false, All),
            Perk(PerkType.AnxiousLoader, "ANXIOUS_LOADER", 0f, None, true, false, All),
            Perk(PerkType.FinalRevenge, "FINAL_REVENGE", 0f, None, true, false, All),
            Perk(PerkType.GrimDeal, "GRIM_DEAL", 0f, None, false, false, All),
            Perk(PerkType.Dodger, "DODGER", 0f, None, true, false, All),
            Perk(PerkType.Highlander, "HIGHLANDER", 0f, None, false, false, All),
            Perk(PerkType.HotTempered, "HOT_TEMPERED", 0f, None, true, false, All),
            Perk(PerkType.Unstoppable, "UNSTOPPABLE", 15f, None, true, false, All),
            Perk(PerkType.TheEnd, "THE_END", 0f, None, false, false, All),
            Perk<AudioClipPerkConfig>(PerkType.DeadlyTouch, "DEADLY_TOUCH", 10f, PerkClassType.DeadlyTouch, true, false, All, "audioClip", Prefabs.Clip("Deadly Touch")),
            Perk(PerkType.BurningPhoenix, "BURNING_PHOENIX", 0f, None, false, false, All),
            Perk(PerkType.Freezer, "FREEZER", 10f, None, true, false, All),
            Perk(PerkType.FreezingBullets, "FREEZING_BULLETS", 20f, None, true, false, All),
            Perk(PerkType.WindRose, "WIND_ROSE", 0f, None, true, true, All),
            Perk(PerkType.Heavyload, "HEAVYLOAD", 0f, None, false, false, All),
            Perk(PerkType.Lightweight, "LIGHTWEIGHT", 0f, None, false, false, All),
            Perk(PerkType.Minesweeper, "MINESWEEPER", 0f, None, true, true, All),
            Perk<AudioClipPerkConfig>(PerkType.Doppelganger, "DOPPELGANGER", 20f, None, true, false, All, "audioClip", Prefabs.Clip("Doppelganger")),
            Perk<AudioClipPerkConfig>(PerkType.Scarebomb, "SCAREBOMB", 10f, None, true, false, All, "audioClip", Prefabs.Clip("Scarebomb")),
            Perk(PerkType.Doomed, "DOOMED", 0f, None, false, false, All),
            Perk(PerkType.FastMetabolism, "FAST_METABOLISM", 0f, None, false, false, All),
            Perk(PerkType.SlowMetabolism, "SLOW_METABOLISM", 0f, None, false, false, All),
            Perk(PerkType.BreathingRoom, "BREATHING_ROOM", 0f, None, false, false, All),
            Perk(PerkType.Invisible, "INVISIBLE", 10f, None, true, false, All),
            Perk(PerkType.InfernalContract, "INFERNAL_CONTRACT", 0f, None, false, false, All),
            Perk(PerkType.ExpBooster, "EXP_BOOSTER", 15f, None, true, false, All),
            Perk(PerkType.Pyrokinetic, "PYROKINETIC", 20f, None, true, false, All),
            Perk(PerkType.PiercingBullets, "PIERCING_BULLETS", 20f, None, true, false, All),
            Perk(PerkType.RandomWeapon, "RANDOM_WEAPON", 0f, None, true, true, All),
            Perk(PerkType.RandomBullets, "RANDOM_BULLETS", 0f, None, false, true, All),
            Perk(PerkType.HardBones, "HARD_BONES", 0f, None, true, false, All),
            Perk(PerkType.Hexawall, "HEXAWALL", 10f, None, true, true, All),
            Perk(PerkType.Hexahole, "HEXAHOLE", 10f, None, true, true, All),
            Perk(PerkType.Hexapit, "HEXAPIT", 10f, None, true, true, All),
            Perk(PerkType.Hexaring, "HEXARING", 10f, None, true, true, All),
            Perk(PerkType.Timelapse, "TIMELAPSE", 10f, PerkClassType.Timelapse, true, false, All),
            Perk(PerkType.BloodyBullets, "BLOODY_BULLETS", 20f, None, true, false, All),
            Perk(PerkType.SmallHexawave, "SMALL_HEXAWAVE", 0f, None, true, true, All),
            Perk(PerkType.RamboRage, "RAMBO_RAGE", 10f, None, true, false, All),
            Perk(PerkType.ArenaClean, "ARENA_CLEAN", 10f, None, true, true, All),
            Perk(PerkType.FlagShield, "FLAG_SHIELD", 10f, None, true, true, Td),
            Perk(PerkType.ReloadTurrets, "RELOAD_TURRETS", 0f, None, true, true, Td),
            Perk(PerkType.UpgradeTurrets, "UPGRADE_TURRETS", 0f, None, true, false, Td),
            Perk(PerkType.ExpensiveSell, "EXPENSIVE_SELL", 30f, None, true, false, Td),
            Perk(PerkType.GiveTurretMoney, "GIVE_TURRET_MONEY", 0f, None, true, true, Td),
            Perk(PerkType.FreeTurret, "FREE_TURRET", 0f, None, true, true, Td),
            Perk(PerkType.FreeMoney, "FREE_MONEY", 0f, None, true, true, Td),
            Perk(PerkType.FlagMoat, "FLAG_MOAT", 10f, None, true, true, Td),
            Perk(PerkType.Turret, "TURRET", 20f, None, true, false, Td),
            Perk(PerkType.AllHealed, "ALL_HEALED", 0f, None, true, true, Coop),
            Perk(PerkType.FriendHealer, "FRIEND_HEALER", 0f, None, true, true, Coop),
            Perk(PerkType.Transplantation, "TRANSPLANTATION", 0f, None, true, true, Coop),
            Perk(PerkType.Tank, "TANK", 20f, None, true, false, Coop),
            Perk(PerkType.ArmyOfOne, "ARMY_OF_ONE", 15f, None, true, false, Coop),
            Perk(PerkType.InstantRevive, "INSTANT_REVIVE", 0f, None, true, true, Coop),
            Perk(PerkType.BloodTransfusion, "BLOOD_TRANSFUSION", 0f, None, true, true, Coop),
            Perk(PerkType.LifeStealer, "LIFE_STEALER", 0f, None, false, false, Coop),
            Perk(PerkType.ShuffleWeapons, "SHUFFLE_WEAPONS", 10f, None, true, false, All),
            Perk(PerkType.SpeedForHealth, "SPEED_FOR_HEALTH", 20f, None, true, false, All),
            Perk(PerkType.DamageForHealth, "DAMAGE_FOR_HEALTH", 20f, None, true, false, All),
            Perk(PerkType.BadBurningPhoenix, "BAD_BURNING_PHOENIX", 0f, None, false, false, All),
            Perk(PerkType.GoodBurningPhoenix, "GOOD_BURNING_PHOENIX", 0f, None, false, false, All),
            Perk(PerkType.BossBurningPhoenix, "BOSS_BURNING_PHOENIX", 0f, None, false, false, All),
            Perk(PerkType.Bullseye, "BULLSEYE", 10f, None, true, false, All),
            Perk(PerkType.StandingGun, "STANDING_GUN", 10f, None, true, false, All),
            Perk<AudioClipPerkConfig>(PerkType.DongerinoTouch, "DONGERINO_TOUCH", 10f, PerkClassType.DeadlyTouch, true, false, All, "audioClip", Prefabs.Clip("Dongerino Touch")),
            Perk(PerkType.WaveNorth, "WAVE_NORTH", 0f, None, true, true, All),
            Perk(PerkType.WaveSouth, "WAVE_SOUTH", 0f, None, true, true, All),
            Perk(PerkType.WaveWest, "WAVE_WEST", 0f, None, true, true, All),
            Perk(PerkType.WaveEast, "WAVE_EAST", 0f, None, true, true, All),
        }.Concat(TimedWeaponPerks()).Concat(Events.Perks()).ToArray()));

        // Each timed weapon gives three perks: the hero's own, the turrets' in Td and the teammates' in Co-op.
        private static IEnumerable<PerkConfig> TimedWeaponPerks() =>
            new[] { "Uzi", "Crossbow", "Plasmagun", "Pipyakagun", "Flaregun", "Volcano", "Spreadgun", "M16", "M60" }.SelectMany(weapon => new[]
            {
                Perk(System.Enum.Parse<PerkType>(weapon + "Timed"), weapon.ToUpperInvariant() + "_TIMED", 15f, Timed, true, false, All),
                Perk(System.Enum.Parse<PerkType>("UpgradeTurrets" + weapon + "Timed"), "UPGRADE_TURRETS_" + weapon.ToUpperInvariant() + "_TIMED", 15f,
                    PerkClassType.UpgradeTurretsTimedWeapon, true, false, Td),
                Perk(System.Enum.Parse<PerkType>("Coop" + weapon + "Timed"), "COOP_" + weapon.ToUpperInvariant() + "_TIMED", 15f, PerkClassType.CoopTimedWeapon, true, false, Coop),
            });

        /// <summary>
        /// Shortcut for perks with no extra fields. Perk&lt;T&gt; derives the rest from type and
        /// id: PerkType.Healer with HEALER gives an asset named Healer with nameId
        /// PERK_NAME_HEALER, descriptionId PERK_DESC_HEALER, prefsId Stats_Perks_Healer and sprites
        /// Healer and Healer Fade. Extra fields, such as audioClip for AudioClipPerkConfig, are
        /// appended after these pairs. In TimedWeaponPerks, Uzi gives types UziTimed,
        /// UpgradeTurretsUziTimed and CoopUziTimed with ids UZI_TIMED, UPGRADE_TURRETS_UZI_TIMED
        /// and COOP_UZI_TIMED.
        /// </summary>
        private static PerkConfig Perk(PerkType type, string id, float duration, PerkClassType classType, bool random, bool restorable, PerkModeType modes) =>
            Perk<PerkConfig>(type, id, duration, classType, random, restorable, modes);

        // T: the config subclass that the perk's handler reads, with its own fields.
        private static T Perk<T>(PerkType type, string id, float duration, PerkClassType classType, bool random, bool restorable, PerkModeType modes,
            params object[] fields) where T : PerkConfig =>
            Make.Asset<T>(type.ToString(), new object[] { "type", Make.Item<PerkTypeInfo>("type", type.ToString()),
                "classType", Make.Item<PerkClassTypeInfo>("type", classType.ToString()), "modeType", modes,
                "nameId", "PERK_NAME_" + id, "descriptionId", "PERK_DESC_" + id, "prefsId", "Stats_Perks_" + type,
                "icon", Prefabs.Sprite(type.ToString()), "iconFade", Prefabs.Sprite(type + " Fade"), "duration", duration, "random", random, "restorable", restorable }.Concat(fields).ToArray());


        /// <summary>
        /// Builds one PerksController entry per slot up to HeroesManager.maxSupportedPlayerCount
        /// and puts them all on a PerksManager. Every entry shares the cached config, the single
        /// HUD prefab and the activation sounds, and uses HudRoot as its HUD tag.
        /// </summary>
        public static void Manager(GameObject go)
        {
            // Made once outside the loop, so every controller points to the same HUD prefab.
            PerksHud hud = Hud();
            var controllers = new object[HeroesManager.maxSupportedPlayerCount];
            for (int i = 0; i < controllers.Length; i++)
            {
                // maxActivePerks of 3 matches the three slots Hud builds; the two counts should
                // change together.
                controllers[i] = Make.Item<PerksController>("config", Config(), "hudPrefab", hud, "maxActivePerks", 3,
                    "activateAudioClip", Prefabs.Clip("Perk Activate"), "deactivateAudioClip", Prefabs.Clip("Perk Deactivate"), "hudTag", GameScene.HudRoot);
            }
            Make.Add<PerksManager>(go, "perksControllers", controllers);
        }

        // The icons of the active perks: each slot's icon drains as its perk runs out.
        private static PerksHud Hud()
        {
            // The HUD is made with no parent and turned into a prefab for the controllers to use.
            GameObject hud = Make.Prefab(Make.UI("Perks Hud", null));
            var panel = new List<object>();
            // Slots are named Perk 1 to Perk 3 and listed in that order in panel.
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Make.UI("Perk " + (i + 1), hud.transform);
                // Fade is created before Icon, so Icon is the later sibling and Unity UI draws it
                // over the fade image.
                panel.Add(Make.Item(typeof(PerksHud), "panel", "gameObject", slot,
                    "iconFade", Make.Add<Image>(Make.UI("Fade", slot.transform)), "icon", Make.Add<Image>(Make.UI("Icon", slot.transform))));
            }
            // PerksHud gets the three panel entries, each with the slot object and its two images.
            return Make.Add<PerksHud>(hud, "panel", panel);
        }

        // Shown on the game HUD while the hero has a perk to choose.
        public static void Available(Transform hud) => Make.Add<PerkBehaviour>(Scenes.Hud.Label("Perk Available", hud, "HUD_PERKS").gameObject);

        // Perks usage in the statistics: one row per perk of the config, ordered by the saved counts.
        public static void Usage(Transform content)
        {
            // The heading label uses STATISTICS_PERKS_USAGE as both its name and its text id.
            Scenes.Hud.Label("STATISTICS_PERKS_USAGE", content, "STATISTICS_PERKS_USAGE", FontType.Main);
            // The row prefab has the same Name and Value layout as the rows Menus.Group builds,
            // made with no parent so it stays out of the content.
            GameObject row = Make.Prefab(Make.UI("Row", (Transform)null));
            Scenes.Hud.Label("Name", Make.UI("Name", row.transform).transform, null, FontType.Main);
            Scenes.Hud.Label("Value", Make.UI("Value", row.transform).transform, null, FontType.Main);
            GameObject group = Make.UI("STATISTICS_PERKS_USAGE Rows", content);
            // Unlike StatisticGroup in Menus.Group, it gets no config pairs: PerksStatisticGroup
            // receives only the row prefab and its own Rows object as content.
            Make.Add<PerksStatisticGroup>(group, "RowStatisticsPrefab", row, "content", group.GetComponent<RectTransform>());
        }
    }
}
