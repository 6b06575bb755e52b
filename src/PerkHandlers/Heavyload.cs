/*
 * Sets a ranged damage multiplier of 3 and a speed multiplier of 0.65 under the perk's TypeName,
 * and resets both of this perk's entries to 1 on finish.
 */
namespace PerkHandlers
{
    public class Heavyload : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, 3f);
            hero.SetSpeedMultiplier(info.TypeName, 0.65f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
            hero.SetSpeedMultiplier(info.TypeName, 1f);
        }
    }
}
