/*
 * Turns on the hero's BloodyBullets flag at start and turns it off at finish; it is a plain bool,
 * not a counter.
 */
namespace PerkHandlers
{
    public class BloodyBullets : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.BloodyBullets = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.BloodyBullets = false;
        }
    }
}
