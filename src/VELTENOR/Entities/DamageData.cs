/*
 * Damage payload embedded in hero, bunker, static unit and zombie entity data: position,
 * direction, amounts, attack count, dealer layer, and weapon and projectile types.
 */
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct DamageData
    {
        public Vector2 position;
        public Vector2 direction;
        public float damage;
        public float poison;
        public float freezing;
        public float height;
        public int attacksCount;
        public CollisionLayer dealerLayer;
        public WeaponType weaponType;
        public ProjectileType projectileType;
    }
}
