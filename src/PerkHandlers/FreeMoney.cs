/*
 * Perk that adds 2000 to TdManager's money once at start; nothing is taken back at finish.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class FreeMoney : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            TdManager.Instance.AddMoney(2000);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
