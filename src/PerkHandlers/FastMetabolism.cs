/*
 * Halves the hero's perk duration multiplier in PerksManager and scales reload time by 0.75, and
 * OnFinish doubles the duration multiplier again. Both steps multiply the current value rather
 * than setting it, so changes from other perks are kept: 1 → 0.5 → 1, or 2 → 1 → 2.
 */
namespace PerkHandlers
{
    public class FastMetabolism : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var multi = SceneSingletonBehaviour<PerksManager>.Instance.GetDurationMultiplier(hero);
            SceneSingletonBehaviour<PerksManager>.Instance.SetDurationMultiplier(hero, multi * 0.5f);
            // OnFinish divides by the same 0.75, so reloading returns to its old value.
            hero.ReloadingTimeMultiplier *= 0.75f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Reads the value again at finish instead of using a saved one, so changes other perks
            // made in the meantime survive the doubling.
            var multi = SceneSingletonBehaviour<PerksManager>.Instance.GetDurationMultiplier(hero);
            SceneSingletonBehaviour<PerksManager>.Instance.SetDurationMultiplier(hero, multi * 2f);
            hero.ReloadingTimeMultiplier /= 0.75f;
        }
    }
}
