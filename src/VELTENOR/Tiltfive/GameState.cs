/*
 * Game lifecycle stages, with None as the zero default before Menu.
 */
namespace VELTENOR.Tiltfive {
  public enum GameState {
    None = 0,
    Menu,
    Prepare,
    Started,
    Finished,
  }
}
