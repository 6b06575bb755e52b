/*
 * Turns on the hero's PiercingBullets flag when the perk starts and turns it off when the perk
 * finishes.
 */
namespace PerkHandlers
{
    public class PiercingBullets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.PiercingBullets = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.PiercingBullets = false;
        }
    }
}
