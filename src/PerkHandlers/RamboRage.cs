/*
 * Sets hero.Rambo for the perk's span and clears it on finish.
 */
namespace PerkHandlers
{
    public class RamboRage : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Rambo = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Rambo = false;
        }
    }
}
