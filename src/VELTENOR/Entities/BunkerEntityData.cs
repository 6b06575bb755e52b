/*
 * Bunker record whose position, radius, layer, hash and DamageData match IDamageReceiverArrayData
 * members, with a target priority added.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BunkerEntityData
    {
        public Vector2 position;
        public float radius;
        public CollisionLayer collisionLayer;
        public ZombieTargetPriority priority;
        public int hash;
        public DamageData damageData;
    }
}
