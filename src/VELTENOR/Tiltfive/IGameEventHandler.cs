/*
 * Handles a game event's start, per-frame update and finish, each given its config.
 */
namespace VELTENOR.Tiltfive {
  public interface IGameEventHandler {
    void OnStart(GameEventConfig config);
    void OnUpdate(GameEventConfig config, float deltaTime);
    void OnFinish(GameEventConfig config);
  }
}
