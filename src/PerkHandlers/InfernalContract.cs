/*
 * A one-shot trade in OnStart: halves the hero's current Hp and grants three perks through
 * XpStateInfo.AddPerks. Nothing is refunded on finish.
 */
namespace PerkHandlers
{
    public class InfernalContract : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Hp /= 2;
            SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.AddPerks(3);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
