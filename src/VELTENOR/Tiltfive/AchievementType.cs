namespace VELTENOR.Tiltfive {
  /// <summary>
  /// Список всех достижений в игре
  /// </summary>
  public enum AchievementType {
    StayAlive = 0,
    Crusher,
    Highscore,
    Pacifist,
    Smasher,
    LevelUp,
    Millionaire,
    LockNLoad,
    KillingSpree,
    SwordMaster,
  }
}
