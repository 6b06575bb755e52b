// The game scene's game (chat) events: their configs, timed and instant, and the perks that events and the D6 give
// (kept out of the perks menu's cards: mode mask empty).
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    internal static class Events
    {
        public static GameEventsConfigs Config() => Make.Asset<GameEventsConfigs>("GameEventsConfigs", "gameEvents", new[]
        {
            Event(GameEventType.SpeedPlus, "COMMAND_SPEEDPLUS", 8f),
            Event(GameEventType.Freeze, "COMMAND_FREEZE", 2f),
            Event(GameEventType.ExpBoost, "COMMAND_EXPBOOST", 10f),
            Event(GameEventType.CityOfSin, "COMMAND_CITY_OF_SIN", 8f),
            Event(GameEventType.OldFilm, "COMMAND_OLD_FILM", 8f),
            Event(GameEventType.HealthPlus, "COMMAND_HEALTHPLUS", 0f),
            Event(GameEventType.HexaPit, "COMMAND_HEXAPIT", 0f),
            Event(GameEventType.KillAll, "COMMAND_KILLALL", 0f),
            Event(GameEventType.Navalmine, "COMMAND_NAVALMINE", 0f),
            Event(GameEventType.Mine, "COMMAND_MINE", 0f),
            Event(GameEventType.Airstrike, "COMMAND_AIRSTRIKE", 0f),
        });

        // A duration of 0: the event only starts (not kept alive).
        private static GameEventConfig Event(GameEventType type, string nameId, float duration) =>
            Make.Asset<GameEventConfig>(type.ToString(), "type", Make.Item<GameEventTypeInfo>("type", type.ToString()), "nameId", nameId,
                "alive", duration > 0f, "maxQuantity", -1, "duration", duration, "id", (int)type);

        public static IEnumerable<PerkConfig> Perks()
        {
            yield return Perk(PerkType.FateDices, "FATE_DICES", 0f);
            yield return Perk(PerkType.Miner, "MINER", 3f);
            yield return Perk(PerkType.AirStrike, "AIR_STRIKE", 6f);
            yield return Perk(PerkType.RainbowBlast, "RAINBOW_BLAST", 0f);
            yield return Perk(PerkType.NoFate, "NO_FATE", 0f);
            yield return Perk(PerkType.NukeDamage, "NUKE_DAMAGE", 10f);
            yield return Perk(PerkType.BarrelGreaser, "BARREL_GREASER", 10f);
            yield return Perk(PerkType.ExtendedAmmobox, "EXTENDED_AMMOBOX", 0f);
        }

        private static PerkConfig Perk(PerkType type, string id, float duration) =>
            Make.Asset<PerkConfig>(type.ToString(), "type", Make.Item<PerkTypeInfo>("type", type.ToString()),
                "classType", Make.Item<PerkClassTypeInfo>("type", nameof(PerkClassType.None)), "modeType", (PerkModeType)0,
                "nameId", "PERK_NAME_" + id, "descriptionId", "PERK_DESC_" + id,
                "prefsId", "Stats_Perks_" + type, "icon", Icon(type.ToString()), "iconFade", Icon(type + " Fade"), "duration", duration);

        private static Sprite Icon(string name) => new Sprite { name = name, rect = new Rect(0f, 0f, 64f, 64f), pivot = new Vector2(32f, 32f) };
    }
}
