/*
 * Asks GameEventsManager to add one random game event when the perk starts; update and finish do
 * nothing.
 */
namespace PerkHandlers
{
    public class FateDices : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<GameEventsManager>.Instance.AddRandomEvent();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
