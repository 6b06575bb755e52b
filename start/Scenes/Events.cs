// The game scene's game (chat) events: their configs, timed and instant, and the perks that events and the D6 give
// (kept out of the perks menu's cards: mode mask empty).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    /// <summary>
    /// Config builds the GameEventsConfigs asset with one config per event. Perks yields the event
    /// and dice perks. Both go through generic builders that fill the common fields and then append
    /// the subclass fields given. Events take their asset name and id from the enum, and alive from
    /// duration. Perks take their localization ids from a shared stem and their prefs key and
    /// sprites from the enum name.
    /// </summary>
    internal static class Events
    {
        /// <summary>
        /// The id each event gets is its enum number, not its place in this array, and every event
        /// has maxQuantity -1. The numbered variants, such as FlipScreen5, 10 and 15, differ only
        /// in duration. The three quakes share the Quake clip, and Spikes has its own.
        /// </summary>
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
            Event(GameEventType.HealthMinus, "COMMAND_HEALTHMINUS", 0f),
            Event(GameEventType.SpeedMinus, "COMMAND_SPEEDMINUS", 8f),
            Event(GameEventType.Reload, "COMMAND_RELOAD", 0f),
            Event(GameEventType.Die, "COMMAND_DIE", 0f),
            Event(GameEventType.Resurrect, "COMMAND_RESURRECT", 0f),
            Event(GameEventType.DontMove, "COMMAND_DONTMOVE", 5f),
            Event(GameEventType.HexaWaveBig, "COMMAND_HEXAWAVEBIG", 0f),
            Event(GameEventType.HexaWave, "COMMAND_HEXAWAVE", 0f),
            Event(GameEventType.HexaWall, "COMMAND_HEXAWALL", 0f),
            Event(GameEventType.HexaHole, "COMMAND_HEXAHOLE", 0f),
            Event(GameEventType.HexaDig, "COMMAND_HEXADIG", 0f),
            Event(GameEventType.ChangeWeapon, "COMMAND_CHANGEWEAPON", 0f),
            Event(GameEventType.Knives, "COMMAND_KNIVES", 5f),
            Event(GameEventType.Fissures, "COMMAND_FISSURES", 0f),
            Event(GameEventType.WaveAHex, "COMMAND_WAVEAHEX", 0f),
            Event(GameEventType.FullAmmo, "COMMAND_FULLAMMO", 0f),
            Event(GameEventType.GiveLevel, "COMMAND_GIVELEVEL", 0f),
            Event(GameEventType.FlipScreen5, "COMMAND_FLIPSCREEN5", 5f),
            Event(GameEventType.FlipScreen10, "COMMAND_FLIPSCREEN10", 10f),
            Event(GameEventType.FlipScreen15, "COMMAND_FLIPSCREEN15", 15f),
            Event(GameEventType.Shotgun, "COMMAND_SHOTGUN", 0f),
            Event(GameEventType.Pistol, "COMMAND_PISTOL", 0f),
            Event(GameEventType.Volcano, "COMMAND_VOLCANO", 0f),
            Event(GameEventType.Pepyaka, "COMMAND_PEPYAKA", 0f),
            Event(GameEventType.Uzi, "COMMAND_UZI", 0f),
            Event(GameEventType.Xbow, "COMMAND_XBOW", 0f),
            Event(GameEventType.Revolver, "COMMAND_REVOLVER", 0f),
            Event(GameEventType.M16, "COMMAND_M16", 0f),
            Event(GameEventType.Plasmagun, "COMMAND_PLASMAGUN", 0f),
            Event(GameEventType.M60, "COMMAND_M60", 0f),
            Event(GameEventType.Flare, "COMMAND_FLARE", 0f),
            Event(GameEventType.RamboRage5, "COMMAND_RAMBORAGE5", 5f),
            Event(GameEventType.RamboRage10, "COMMAND_RAMBORAGE10", 10f),
            Event(GameEventType.RamboRage15, "COMMAND_RAMBORAGE15", 15f),
            Event(GameEventType.Dongers, "COMMAND_DONGERS", 0f),
            Event(GameEventType.WatchDogs, "COMMAND_WATCHDOGS", 0f),
            Event(GameEventType.Dogs, "COMMAND_DOGS", 0f),
            Event(GameEventType.MoreZombies, "COMMAND_MOREZOMBIES", 0f),
            Event(GameEventType.WayMoreZombies, "COMMAND_WAYMOREZOMBIES", 0f),
            Event(GameEventType.SpawnHealth, "COMMAND_SPAWNHEALTH", 0f),
            Event(GameEventType.ArenaClean, "COMMAND_ARENACLEAN", 0f),
            Event(GameEventType.BonusClean, "COMMAND_BONUSCLEAN", 0f),
            Event(GameEventType.FlipSticks5, "COMMAND_FLIPSTICKS5", 5f),
            Event(GameEventType.FlipSticks10, "COMMAND_FLIPSTICKS10", 10f),
            Event(GameEventType.FlipSticks15, "COMMAND_FLIPSTICKS15", 15f),
            Event(GameEventType.FlipControls5, "COMMAND_FLIPCONTROLS5", 5f),
            Event(GameEventType.FlipControls10, "COMMAND_FLIPCONTROLS10", 10f),
            Event(GameEventType.FlipControls15, "COMMAND_FLIPCONTROLS15", 15f),
            Event(GameEventType.Hardcore, "COMMAND_HARDCORE", 0f),
            Event(GameEventType.G2D, "COMMAND_G2G", 0f),
            Event(GameEventType.XbowRose, "COMMAND_XBOWROSE", 0f),
            Event(GameEventType.DeadlyTouch, "COMMAND_DEADLYTOUCH", 0f),
            Event(GameEventType.Doppel, "COMMAND_DOPPEL", 0f),
            Event(GameEventType.Invincible, "COMMAND_INVINCIBLE", 0f),
            Event(GameEventType.Nuke, "COMMAND_NUKE", 0f),
            Event(GameEventType.Doggies, "COMMAND_DOGGIES", 0f),
            Event(GameEventType.Spudgun, "COMMAND_SPUDGUN", 0f),
            Event(GameEventType.Rainbow, "COMMAND_RAINBOW", 0f),
            Event(GameEventType.Elastic, "COMMAND_ELASTIC", 0f),
            Event(GameEventType.Nut, "COMMAND_NUT", 0f),
            Event(GameEventType.Ufo, "COMMAND_UFO", 0f),
            Event(GameEventType.Badaboom, "COMMAND_BADABOOM", 0f),
            Event(GameEventType.Minefield, "COMMAND_MINEFIELD", 0f),
            Event(GameEventType.Sputnik, "COMMAND_SPUTNIK", 0f),
            Event(GameEventType.Futurama, "COMMAND_FUTURAMA", 0f),
            Event<AudioClipGameEventConfig>(GameEventType.Quake15, "COMMAND_QUAKE15", 15f, "audioClip", Prefabs.Clip("Quake", 3f)),
            Event<AudioClipGameEventConfig>(GameEventType.Quake30, "COMMAND_QUAKE30", 30f, "audioClip", Prefabs.Clip("Quake", 3f)),
            Event<AudioClipGameEventConfig>(GameEventType.Quake60, "COMMAND_QUAKE60", 60f, "audioClip", Prefabs.Clip("Quake", 3f)),
            Event<AudioClipGameEventConfig>(GameEventType.Spikes, "COMMAND_SPIKES", 8f, "audioClip", Prefabs.Clip("Spikes")),
            Event(GameEventType.Pewpewpew, "COMMAND_PEWPEWPEW", 0f),
            Event(GameEventType.Thor, "COMMAND_THOR", 0f),
            Event(GameEventType.Hybrid, "COMMAND_HYBRID", 0f),
            Event(GameEventType.Disco, "COMMAND_DISCO", 0f),
            Event(GameEventType.Spread, "COMMAND_SPREAD", 0f),
            Event(GameEventType.TurretCarousel, "COMMAND_TURRET_CAROUSEL", 0f),
            Event(GameEventType.Glitch, "COMMAND_GLITCH", 8f),
            Event(GameEventType.Night_Mode, "COMMAND_NIGHT_MODE", 8f),
            Event(GameEventType.ShuffleWeapons, "COMMAND_SHUFFLE_WEAPONS", 0f),
            Event(GameEventType.DongerinoTouch, "COMMAND_DONGERINO_TOUCH", 0f),
            Event(GameEventType.WaveNorth, "COMMAND_WAVE_NORTH", 0f),
            Event(GameEventType.WaveSouth, "COMMAND_WAVE_SOUTH", 0f),
            Event(GameEventType.WaveWest, "COMMAND_WAVE_WEST", 0f),
            Event(GameEventType.WaveEast, "COMMAND_WAVE_EAST", 0f),
        });

        // A duration of 0: the event only starts (not kept alive).
        private static GameEventConfig Event(GameEventType type, string nameId, float duration) => Event<GameEventConfig>(type, nameId, duration);

        // T: the config subclass that the event's handler reads (the quake's and the spikes' sound), with its own fields.
        private static T Event<T>(GameEventType type, string nameId, float duration, params object[] fields) where T : GameEventConfig =>
            Make.Asset<T>(type.ToString(), new object[] { "type", Make.Item<GameEventTypeInfo>("type", type.ToString()), "nameId", nameId,
                "alive", duration > 0f, "maxQuantity", -1, "duration", duration, "id", (int)type }.Concat(fields).ToArray());

        /// <summary>
        /// The arguments are the perk type, the id stem and the duration. A duration of 0 is passed
        /// for half of them.
        /// </summary>
        public static IEnumerable<PerkConfig> Perks()
        {
            // Worked names: nameId PERK_NAME_FATE_DICES, descriptionId PERK_DESC_FATE_DICES,
            // prefsId Stats_Perks_FateDices, and the sprites "FateDices" and "FateDices Fade".
            yield return Perk(PerkType.FateDices, "FATE_DICES", 0f);
            yield return Perk(PerkType.Miner, "MINER", 3f);
            // The air strike's subclass carries its start clip and its falling and explosion clip
            // sets.
            yield return Perk<AirStrikePerkConfig>(PerkType.AirStrike, "AIR_STRIKE", 6f, "startAudioClip", Prefabs.Clip("Air Strike"),
                "fallingAudioClips", Prefabs.Clips("Air Strike Falling"), "explosionAudioClips", Prefabs.Clips("Air Strike Explosion"));
            // nameof gives "Mandala", the same drawing name the big boss's special attack waves
            // use.
            yield return Perk<RainbowBlastPerkConfig>(PerkType.RainbowBlast, "RAINBOW_BLAST", 0f, "rainbowBlastAudioClip", Prefabs.Clip("Rainbow Blast"),
                "rainbowBlastDrawing", Make.Item<HexDrawingTypeInfo>("type", nameof(HexDrawingType.Mandala)));
            yield return Perk(PerkType.NoFate, "NO_FATE", 0f);
            // AudioClipPerkConfig adds a single clip, here the Nuke sound.
            yield return Perk<AudioClipPerkConfig>(PerkType.NukeDamage, "NUKE_DAMAGE", 0f, "audioClip", Prefabs.Clip("Nuke"));
            yield return Perk(PerkType.BarrelGreaser, "BARREL_GREASER", 10f);
            yield return Perk(PerkType.ExtendedAmmobox, "EXTENDED_AMMOBOX", 0f);
        }

        /// <summary>
        /// For perks with no extra fields, using the base PerkConfig.
        /// </summary>
        private static PerkConfig Perk(PerkType type, string id, float duration) => Perk<PerkConfig>(type, id, duration);

        /// <summary>
        /// The id stem is used only for the name and description ids. The prefs key and both
        /// sprites use the enum name, so renaming an enum value changes them. The class is always
        /// None, and the extra fields follow the common pairs.
        /// </summary>
        private static T Perk<T>(PerkType type, string id, float duration, params object[] fields) where T : PerkConfig =>
            Make.Asset<T>(type.ToString(), new object[] { "type", Make.Item<PerkTypeInfo>("type", type.ToString()),
                "classType", Make.Item<PerkClassTypeInfo>("type", nameof(PerkClassType.None)), "modeType", (PerkModeType)0,
                "nameId", "PERK_NAME_" + id, "descriptionId", "PERK_DESC_" + id,
                "prefsId", "Stats_Perks_" + type, "icon", Prefabs.Sprite(type.ToString()), "iconFade", Prefabs.Sprite(type + " Fade"), "duration", duration }.Concat(fields).ToArray());

    }
}
