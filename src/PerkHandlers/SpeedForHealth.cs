/*
 * Perk that halves MaxHp and MaxArmor in return for a 1.5 speed multiplier under its TypeName.
 * Finish doubles them and sets the multiplier to 1, e.g. MaxHp 100 goes to 50 and then back to
 * 100.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class SpeedForHealth : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MaxHp *= 0.5f;
            hero.MaxArmor *= 0.5f;
            hero.SetSpeedMultiplier(info.TypeName, 1.5f);
            // Adding zero reruns the Hp setter after the maxima change.
            hero.Hp += 0f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MaxHp *= 2f;
            hero.MaxArmor *= 2f;
            hero.SetSpeedMultiplier(info.TypeName, 1f);
            hero.Hp += 0f;
        }
    }
}
