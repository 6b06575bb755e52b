/*
 * One damage area with the same nine fields as DamageArrayData, which keeps each of them in its
 * own NativeArray.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct DamageEntityData
    {
        public Vector2 position;
        public float height;
        public float radius;
        public float damage;
        public float poison;
        public float duration;
        public float time;
        public CollisionLayer collisionLayer;
        public CollisionLayer dealerLayer;
    }
}
