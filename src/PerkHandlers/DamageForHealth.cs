/*
 * Perk that triples ranged damage while dividing MaxHp and MaxArmor by 3. Finish multiplies them
 * back, e.g. MaxHp 150 goes to 50 and returns to 150.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class DamageForHealth : IPerkHandler
    {
        public bool IsActive => true;

        private const float multiplier = 3f;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, multiplier);
            hero.MaxHp /= multiplier;
            hero.MaxArmor /= multiplier;
            // Adding zero reruns the Hp setter after the maxima change; OnFinish does the same.
            hero.Hp += 0f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.SetRangedDamageMultiplier(info.TypeName, 1f);
            hero.MaxHp *= multiplier;
            hero.MaxArmor *= multiplier;
            hero.Hp += 0f;
        }
    }
}
