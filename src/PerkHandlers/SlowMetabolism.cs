/*
 * Doubles the hero's perk duration multiplier on start and halves the then-current value on
 * finish. Mixed with FastMetabolism the steps still cancel: 1 → 2 → 1 → 0.5 → 1.
 */
namespace PerkHandlers
{
    public class SlowMetabolism : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var multi = SceneSingletonBehaviour<PerksManager>.Instance.GetDurationMultiplier(hero);
            SceneSingletonBehaviour<PerksManager>.Instance.SetDurationMultiplier(hero, multi * 2f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            var multi = SceneSingletonBehaviour<PerksManager>.Instance.GetDurationMultiplier(hero);
            SceneSingletonBehaviour<PerksManager>.Instance.SetDurationMultiplier(hero, multi * 0.5f);
        }
    }
}
