/// <summary>
/// Weapon phases; Idle is 0 and is therefore the default value.
/// </summary>
public enum WeaponState
{
    Idle,
    Aiming,
    ReadyToShoot,
    ShootingPreparing,
    Shooting,
    ShootingCooldown,
    Reloading,
}
