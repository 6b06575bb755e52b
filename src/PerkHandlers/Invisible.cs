/*
 * Sets ZombiesManager.AbleSee to false while the perk runs and back to true on finish. It is one
 * flag on a scene singleton, with no hero argument.
 */
namespace PerkHandlers
{
    public class Invisible : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<ZombiesManager>.Instance.AbleSee = false;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<ZombiesManager>.Instance.AbleSee = true;
        }
    }
}
