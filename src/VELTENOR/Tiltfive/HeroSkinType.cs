/*
 * Names hero skin variants, with Base as the zero default.
 */
namespace VELTENOR.Tiltfive {
  public enum HeroSkinType {
    Base = 0,
    Deadly,
    DeadlyBigBoss,
    Gun,
  }
}
