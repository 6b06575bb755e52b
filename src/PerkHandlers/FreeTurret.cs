/*
 * Perk that, at start, adds money equal to TdManager's current turret price, e.g. a price of 500
 * adds 500.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FreeTurret : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.AddMoney(TdManager.Instance.TurretPrice);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
