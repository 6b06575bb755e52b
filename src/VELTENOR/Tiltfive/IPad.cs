/*
 * A gamepad at an index that can vibrate and receives frame updates.
 */
namespace VELTENOR.Tiltfive {
  public interface IPad {
    int Index { get; }
    void Vibrate(float duration, float intensity);
    void Update(float deltaTime);
  }
}
