/*
 * One projectile's values, each matching an array in ProjectileArrayData; transform pairs with
 * transforms, and the four delegates pair with moves, hitFleshes, hitObstacles and destroys. It
 * carries no state, hit layer or last target hash, and any unset Bool stays False.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ProjectileEntityData
    {
        public Vector2 position;
        public Vector2 heading;
        public float height;
        public float speed;
        public float acceleration;
        public float radius;
        public float duration;
        public float time;
        public float damage;
        public WeaponType weaponType;
        public ProjectileType projectileType;
        public CollisionLayer collisionLayer;
        public CollisionLayer dealerLayer;
        public float freezing;
        public float poison;
        public Bool piercing;

        public Transform transform;
        public ProjectileMove move;
        public ProjectileHit hitFlesh;
        public ProjectileHit hitObstacle;
        public ProjectileHit destroy;
    }
}
