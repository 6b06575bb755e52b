/*
 * Game event that gives every alive player hero the weapon type chosen at construction when it
 * starts; finish does not restore the earlier weapons.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Weapon : IGameEventHandler
    {
        /// <summary>
        /// Fixed for each instance by the constructor.
        /// </summary>
        WeaponType weaponType;

        public Weapon(WeaponType weaponType)
        {
            this.weaponType = weaponType;
        }

        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                heroController.SetWeapon(weaponType, false);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
