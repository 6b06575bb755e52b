/*
 * Sets a fixed XP regeneration rate of 500 while the perk runs and sets it to 0 on finish. Both
 * are plain assignments rather than multipliers.
 */
namespace PerkHandlers
{
    public class ExpBooster : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.XpRegen = 500f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.XpRegen = 0;
        }
    }
}
