/// <summary>
/// Zombie kinds; Easy is 0, so it is the default value.
/// </summary>
public enum ZombieType
{
    Easy,
    Bomberman,
    Woman,
    Runner,
    Boss,
    BigBoss,
    RhinoBoss,
    BigdumbBoss,
    DinosaurBoss,
    TwoheadedBoss,
    FlyingBoss
}
