/*
 * A one-shot trade made in OnStart. It cuts the hero's current Hp to a third (90 → 30), kills
 * every zombie but the boss and halves the XP multiplier. Nothing is restored on finish.
 */
namespace PerkHandlers
{
    public class BreathingRoom : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Hp /= 3f;
            SceneSingletonBehaviour<ZombiesManager>.Instance.KillAllButBoss();
            SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.XpMultiplier *= 0.5f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
