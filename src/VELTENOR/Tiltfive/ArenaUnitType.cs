/*
 * Enumerates arena unit kinds; values count up from D6 at zero, so inserting a member shifts every
 * later value.
 */
namespace VELTENOR.Tiltfive {
  public enum ArenaUnitType {
    D6 = 0,
    Nut,
    Pumpkin,
    Gun,
    Swords,
    FuelCan,
    SmokingCar,
    Panda,
    Tons16,
    NavalExploding,
    NavalHeavy,
    NibblersShit,
    Hammer,
    Satellite,
    Saucer,
    CarHp,
    CarXp,
    CarAmmo,
    Anvil,
    Piano,
    TetrisL,
    TetrisT,
    TetrisI,
    Mine,
  }
}
