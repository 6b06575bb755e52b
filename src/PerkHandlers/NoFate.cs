/*
 * Starts a random perk for the same hero through PerksManager.UseRandomPerk; that perk's own
 * lifecycle is left to PerksManager.
 */
namespace PerkHandlers
{
    public class NoFate : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<PerksManager>.Instance.UseRandomPerk(hero);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
