/// <summary>
/// Gives the collecting hero the weapon matching this bonus type, then hides the pickup.
/// </summary>
public class WeaponBonusController : BaseBonusController
{
    public override void Collect(HeroController hero)
    {
        var weaponType = BonusTools.ConvertBonusToWeapon(Type);
        hero.SetWeapon(weaponType);

        base.Collect(hero);
    }
}
