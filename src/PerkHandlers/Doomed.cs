/*
 * Kills every zombie except the boss and then calls HeroesManager.KillAll, all once in OnStart;
 * update and finish do nothing.
 */
namespace PerkHandlers
{
    public class Doomed : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<ZombiesManager>.Instance.KillAllButBoss();
            SceneSingletonBehaviour<HeroesManager>.Instance.KillAll();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
