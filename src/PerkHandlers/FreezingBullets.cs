/*
 * Sets the hero's BulletsFreezing to 0.1 at start and to 1 at finish; WindRose passes this value
 * into its projectiles as well.
 */
namespace PerkHandlers
{
    public class FreezingBullets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.BulletsFreezing = 0.1f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.BulletsFreezing = 1f;
        }
    }
}
