/*
 * Halves GameManager.TimeScale, sets 1.5× ranged damage and speed under this perk's TypeName and
 * scales reload time by 0.75. OnFinish divides by the same constants and resets the entries to 1,
 * so a time scale of 1 goes to 0.5 and back to 1.
 */
namespace PerkHandlers
{
    public class Timelapse : IPerkHandler
    {
        /// <summary>
        /// 1 / 2f is float division; integer 1 / 2 would be 0 and would stop time, and the finish
        /// step would then divide by zero.
        /// </summary>
        private const float timeScale = 1 / 2f;
        private const float reloadingTimeMultiplier = 0.75f;
        
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<GameManager>.Instance.TimeScale *= timeScale;
            hero.SetRangedDamageMultiplier(info.TypeName, 1.5f);
            hero.SetSpeedMultiplier(info.TypeName, 1.5f);
            hero.ReloadingTimeMultiplier *= reloadingTimeMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<GameManager>.Instance.TimeScale /= timeScale;
            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
            hero.SetSpeedMultiplier(info.TypeName, 1f);
            hero.ReloadingTimeMultiplier /= reloadingTimeMultiplier;
        }
    }
}
