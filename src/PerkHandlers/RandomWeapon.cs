/*
 * Gives the hero a random weapon for the current wave from BonusesManager. WeaponType.None means
 * there is nothing to give, and the hero keeps the current weapon.
 */
namespace PerkHandlers
{
    public class RandomWeapon : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var weapon =SceneSingletonBehaviour<BonusesManager>.Instance.GetCurrentWaveRandomWeapon();
            if (weapon != WeaponType.None)
            {
                hero.SetWeapon(weapon, false);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
