/*
 * Hero action states, zero being NonInteractive, followed by idle, combat and death states.
 */
namespace VELTENOR.Tiltfive {
  public enum HeroAction {
    NonInteractive = 0,
    Idle,
    Aiming,
    Aimed,
    Melee,
    Shooting,
    Reload,
    Resurrecting,
    Dying,
    Dead,
  }
}
