/*
 * Sets hero.BulletsPoison to 20 at start and to 0 at finish; WindRose passes this value into every
 * projectile it fires.
 */
namespace PerkHandlers
{
    public class Pyrokinetic : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.BulletsPoison = 20f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.BulletsPoison = 0f;
        }
    }
}
