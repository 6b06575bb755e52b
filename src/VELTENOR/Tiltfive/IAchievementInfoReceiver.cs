/*
 * Supplies achievement entries as the array type IAchievementsManager.Init takes.
 */
namespace VELTENOR.Tiltfive {
  public interface IAchievementInfoReceiver<T> {
    IAchievement<T>[] Info { get; }
  }
}
