// The game scene's bonuses: hp, xp and rune pickups beside the weapon pickups, and the weighted waves of bonuses, runes and weapons per mode.
using System.Collections.Generic;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start.Scenes
{
    internal static class Bonuses
    {
        /// <summary>
        /// Starts from the weapon pickups' list and appends to that same list the hp and xp pickups
        /// and four runes, so weapons come first in the result.
        /// </summary>
        public static List<BaseBonusController> Pickups()
        {
            List<BaseBonusController> pickups = Scenes.Weapons.Pickups();
            pickups.Add(Pickup<HpBonusController>(BonusType.Hp, "hp", 25f));
            pickups.Add(Pickup<XpBonusController>(BonusType.Xp, "xp", 25f));
            pickups.Add(Rune(BonusType.RuneDoubleDamage, "GAME_DD_TAKEN", 10f, 2f));
            pickups.Add(Rune(BonusType.RuneHaste, "GAME_HASTE_TAKEN", 10f, 1.5f));
            pickups.Add(Rune(BonusType.RuneRegen, "GAME_REGEN_TAKEN", 10f, 10f));
            pickups.Add(Rune(BonusType.RuneInvisibility, "GAME_INVISIBILITY_TAKEN", 8f, 1f));
            return pickups;
        }

        /// <summary>
        /// Each pickup is a prefab named after its type, with an "Audio" child holding an
        /// AudioSource and the shared animator; fields holds further name-value pairs, added after
        /// the shared ones.
        /// </summary>
        private static T Pickup<T>(BonusType type, params object[] fields) where T : BaseBonusController
        {
            GameObject go = Make.Prefab(Make.Object("Pickup " + type));
            Make.Add<AudioSource>(Make.Object("Audio", go.transform));
            Animate(go);
            // Defaults shared by every pickup: it lasts 20 seconds, with radius 0.5 and collection
            // radius 0.6.
            var all = new List<object> { "type", type, "duration", 20f, "radius", 0.5f, "collectionRadius", 0.6f,
                "appearingAudioClip", Prefabs.Clip("Bonus Appearing"), "disappearingAudioClip", Prefabs.Clip("Bonus Disappearing") };
            all.AddRange(fields);
            return Make.Add<T>(go, all.ToArray());
        }

        // Every pickup, weapons too, appears and disappears: Hide releases it once the disappearing animation ends.
        public static void Animate(GameObject go) => Make.Add<Animator>(go, "runtimeAnimatorController", Prefabs.Controller(
            Prefabs.State("Idle", 1f, true, "Disappearing", 0f, null),
            Prefabs.State("Disappearing", 0.5f, false, "Disappearing", 1f, null, Prefabs.Event(1f, "OnAnimationEventDisappearingFinished"))));

        /// <summary>
        /// A rune adds its announcer text id, a collecting clip named after its type plus "
        /// Collected", and its effect's duration and value; haste, for example, lasts 10 with value
        /// 1.5.
        /// </summary>
        private static RuneBonusController Rune(BonusType type, string announcerTextId, float duration, float value) =>
            Pickup<RuneBonusController>(type, "announcerTextId", announcerTextId, "collectingAudioClip", Prefabs.Clip(type + " Collected"),
                "runeEffectDuration", duration, "runeEffectValue", value);

        // Weights per wave (the weapons waves drop all but the pistol); the config turns them into the cumulative odds BonusWave.GetRandom reads.
        public static BonusesWavesConfig Waves(string name, float cooldown, params object[] weights)
        {
            var list = new List<BonusesWaveInfo.WeightInfo>();
            // Weights come in pairs (type, weight); the i + 1 < Length test stops at the last full
            // pair, so with five entries only indices 0 and 2 start pairs and the fifth is
            // ignored.
            for (int i = 0; i + 1 < weights.Length; i += 2)
            {
                // The casts unbox, so each weight must be passed as a float (1f, not 1) or the
                // cast throws.
                list.Add(new BonusesWaveInfo.WeightInfo((BonusType)weights[i], (float)weights[i + 1], 0f));
            }
            // The same odds under each zombie wave's name, which the every-wave action hands on.
            var waves = new BonusesWaveInfo[12];
            for (int i = 0; i < waves.Length; i++)
            {
                // ToArray runs once per wave, so each of the twelve waves gets its own array.
                waves[i] = Make.Item<BonusesWaveInfo>("name", "Wave" + i, "weights", list.ToArray());
            }
            return Make.Asset<BonusesWavesConfig>(name, "cooldown", cooldown, "waves", waves);
        }

        /// <summary>
        /// Hp and xp pickups weigh the same, with a cooldown of 5.
        /// </summary>
        public static BonusesWavesConfig Bonus(string mode) => Waves("Bonuses " + mode, 5f, BonusType.Hp, 1f, BonusType.Xp, 1f);

        /// <summary>
        /// All four runes weigh the same, with a cooldown of 12.
        /// </summary>
        public static BonusesWavesConfig Runes(string mode) => Waves("Runes " + mode, 12f,
            BonusType.RuneDoubleDamage, 1f, BonusType.RuneHaste, 1f, BonusType.RuneRegen, 1f, BonusType.RuneInvisibility, 1f);

        public static BonusesWavesConfig Weapons(string mode)
        {
            var weights = new List<object>();
            foreach (WeaponType type in Scenes.Weapons.Types)
            {
                if (type == WeaponType.Pistol)
                {
                    continue;
                }
                // The bonus type and weight are added as a pair, matching the order Waves reads
                // them in.
                weights.Add(BonusTools.ConvertWeaponToBonus(type));
                weights.Add(1f);
            }
            return Waves("Weapons " + mode, 10f, weights.ToArray());
        }
    }
}
