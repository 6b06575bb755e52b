/*
 * The mirror of Heavyload: ranged damage 0.5 and speed 1.5 under this perk's TypeName, with both
 * entries reset to 1 on finish.
 */
namespace PerkHandlers
{
    public class Lightweight : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, 0.5f);
            hero.SetSpeedMultiplier(info.TypeName, 1.5f);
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
