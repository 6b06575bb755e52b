/*
 * Tracks float progress per achievement after Init receives the entries; Add and Set change
 * values, Unlock and GetStatus cover unlocking.
 */
namespace VELTENOR.Tiltfive {
  public interface IAchievementsManager<T> {
    void Init(IAchievement<T>[] achievements);
    void Add(T achievement, float value);
    void Set(T achievement, float value);
    void Unlock(T achievement);
    float Get(T achievement);
    bool GetStatus(T achievement);
    IAchievement<T> GetAchievement(T achievement);
  }
}
