/// <summary>
/// Weapon kinds; None is 0, the default for unset fields.
/// </summary>
public enum WeaponType
{
    None,

    Pistol,
    Revolver,
    Uzi,
    Shotgun,
    Crossbow,
    Plasmagun,
    Pipyakagun,
    Flaregun,
    Volcano,
    Spreadgun,
    M16,
    M60,
    Razorgun,
    Tesla
}
