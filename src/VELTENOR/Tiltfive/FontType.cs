/*
 * Lists font roles, numbered from zero starting with Main.
 */
namespace VELTENOR.Tiltfive {
  public enum FontType {
    Main = 0,
    Hud,
    Announcer,
    HudScratched,
    Boss,
    Mode,
  }
}
