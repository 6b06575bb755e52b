/*
 * Bit flags for collision categories, with composite masks built by combining the single bits.
 */
using System;

namespace VELTENOR.Tiltfive {
  [Flags]
  public enum CollisionLayer {
    None = 0,
    ArenaUnits = 1 << 0,
    StaticObstacles = 1 << 1,
    Heroes = 1 << 2,
    Zombies = 1 << 3,
    BigBoss = 1 << 4,
    RhinoBoss = 1 << 5,
    DinosaurBoss = 1 << 6,
    TwoheadedBoss = 1 << 7,
    FlyingBoss = 1 << 8,
    AllObstacles = ArenaUnits | StaticObstacles,
    AllZombies = Zombies | BigBoss | RhinoBoss | DinosaurBoss | TwoheadedBoss | FlyingBoss,
    AllFlesh = Heroes | AllZombies,
    All = AllObstacles | AllFlesh,
    /// <summary>
    /// XOR clears Heroes only because All contains that bit: All is 511, and 511 ^ 4 gives 507.
    /// </summary>
    AllExcludeHeroes = All ^ Heroes,
    AllEexcludeZombies = All ^ AllZombies,
  }
}
