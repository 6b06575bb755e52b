// The game scene's progress: GameStatisticManager (level config, xp per kill, score multipliers, level and kill-streak announcements) and the arsenal's weapons unlocked by play time.
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Unlocks reads Weapons.Types, so that array's order sets each weapon's unlock time.
    /// </summary>
    internal static class Progress
    {
        /// <summary>
        /// The kill-streak entries rise through 3, 5, 8 and 12 kills, and each one uses its text id
        /// as its clip name.
        /// </summary>
        public static GameStatisticManager Statistics(GameObject go) => Make.Add<GameStatisticManager>(go,
            "levelConfig", Make.Item<XpStateInfo.LevelConfig>("maxLevel", 50, "multiplier", 10f, "adder", 5f, "power", 1.5f),
            "tdMoneyPerKill", 10f, "tdMoneyPerKillBoss", 500f, "killingAnnouncerDuration", 2f,
            "survivalXpPerKill", 10f, "tdXpPerKill", 10f, "coopXpPerKill", 10f,
            "favoriteWeaponScoreMultiplier", 100, "wavesScoreMultiplier", 100, "levelScoreMultiplier", 50, "votesScoreMultiplier", 10,
            "gameTimeScoreMultiplier", 1, "accuracyScoreMultiplier", 1000, "xpScoreMultiplier", 1,
            "levelUpAnnouncement", new AnnouncementInfo(false, "Level up!", Prefabs.Clips("Level Up")),
            "bossKillAnnouncement", new AnnouncementInfo(false, "Boss down!", Prefabs.Clips("Boss Down")),
            "killingAnnouncerInfo", new[]
            {
                Streak("ANNOUNCER_MULTIKILL", 3), Streak("ANNOUNCER_KILLING_SPREE", 5), Streak("ANNOUNCER_MASSACRE", 8), Streak("ANNOUNCER_RAMPAGE", 12),
            });

        /// <summary>
        /// Each streak entry holds an announcement and the kill count that triggers it.
        /// </summary>
        private static object Streak(string textId, int count) => Make.Item(typeof(GameStatisticManager), "killingAnnouncerInfo",
            "announcement", new AnnouncementInfo(true, textId, Prefabs.Clips(textId)), "countToAnnounce", count);

        // Play time that unlocks each weapon past the pistol; the arsenal lays out those unlocked.
        public static object[] Unlocks()
        {
            // Pistol, at index 0, has no entry, so the 14 weapon types give 13 unlocks.
            var unlocks = new object[Weapons.Types.Length - 1];
            for (int i = 1; i < Weapons.Types.Length; i++)
            {
                WeaponType type = Weapons.Types[i];
                // Entry i - 1 unlocks after 30 × i, so Shotgun (i = 1) unlocks at 30, Spreadgun at
                // 60 and Razorgun (i = 13) at 390.
                unlocks[i - 1] = Make.Item(typeof(ArsenalManager), "weaponsUnlockInfo", "type", new BonusTypeInfo(BonusTools.ConvertWeaponToBonus(type)),
                    "timeToUnlock", 30f * i, "weaponNameId", GameStatisticTools.WeaponTypeToLocalizationKey(type).ToString());
            }
            return unlocks;
        }
    }
}
