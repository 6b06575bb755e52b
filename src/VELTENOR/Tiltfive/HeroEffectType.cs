/*
 * Names hero effect kinds, numbered from zero starting at PerkButton.
 */
namespace VELTENOR.Tiltfive {
  public enum HeroEffectType {
    PerkButton = 0,
    LevelUp,
    RuneDoubleDamage,
    RuneHaste,
    RuneInvisibility,
    RuneRegen,
    Resurrect,
    ResurrectNotify,
    EscapeAttack,
  }
}
