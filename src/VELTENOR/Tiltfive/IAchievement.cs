/*
 * An achievement entry of type T with an id and float unlock condition.
 */
namespace VELTENOR.Tiltfive {
  public interface IAchievement<T> {
    T Type { get; }
    float UnlockCondition { get; }
    int Id { get; }
  }
}
