/// <summary>
/// Projectile kinds, hit behaviours and movement modes, plus the delegate shapes that projectile
/// code is called through. ProjectileType repeats the WeaponType names with equal values up to
/// Plasmagun, which is 6 in both, but its three Pipyakagun entries shift the rest: Flaregun is 10
/// here and 8 in WeaponType.
/// </summary>
public enum ProjectileType
{
    None,

    Pistol,
    Revolver,
    Uzi,
    Shotgun,
    Crossbow,
    Plasmagun,
    PipyakagunLeft,
    PipyakagunRight,
    PipyakagunParts,
    Flaregun,
    Volcano,
    Spreadgun,
    M16,
    M60,
    Razorgun,
    Tesla,
    GrenadeLauncher,
    Mines,

    Rainbow,
    Kappa,
    Laser,

    Windrose,

    FlyingBossPink,
    FlyingBossGreen,

    DinoBullet,
    DinoRocket,

    TwoheadedBullet,
    TwoheadedHeavyBullet,

    LaserTargetHero
}

public enum ProjectileHitType
{
    Simple,

    Explosion,
    PossibleExplosion,
    SpredgunExplosion,
    DinosaurExplosion,

    Parts,
    Rainbow,

    StayEffect,
    Bounce,
    BounceNearest,

    Twoheaded,

    ExplosionAndStayEffect
}

public enum ProjectileMoveType
{
    Simple,
    FlyingBug,
    Rotating,
    RotatingSlow,
    FloatingLeft,
    FloatingRight,

    PursueHero,
    PursueHeroLerp
}

namespace VELTENOR.Entities
{
    /// <summary>
    /// Both delegates take the whole ProjectileArrayData by ref plus one index, so a handler can
    /// update any array or the count.
    /// </summary>
    public delegate void ProjectileMove(ref ProjectileArrayData projectiles, int index, float deltaTime);
    public delegate void ProjectileHit(ref ProjectileArrayData projectiles, int index);
}
