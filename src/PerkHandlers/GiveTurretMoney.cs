/*
 * Perk that passes TdManager the difference between the turret price and the current money, e.g. a
 * price of 500 with 200 in hand adds 300.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class GiveTurretMoney : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.AddMoney(TdManager.Instance.TurretPrice - TdManager.Instance.Money);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
