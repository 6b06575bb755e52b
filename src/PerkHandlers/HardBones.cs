/*
 * Scales both the enemy damage multiplier and current Hp by 2/3 at start and divides both by 2/3
 * at finish. Hp lost in between is scaled up too, e.g. 90 → 60, hit down to 30, then → 45.
 */
namespace PerkHandlers
{
    public class HardBones : IPerkHandler
    {
        /// <summary>
        /// 2 / 3f is float division; 2 / 3 would be integer 0.
        /// </summary>
        private const float multiplier = 2 / 3f;
        
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.EnemyDamageMultiplier *= multiplier;
            hero.Hp *= multiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.EnemyDamageMultiplier /= multiplier;
            hero.Hp /= multiplier;
        }
    }
}
