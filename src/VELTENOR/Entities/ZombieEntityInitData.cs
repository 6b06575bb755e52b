/*
 * Initial values for one zombie: movement, size, freezing, squared target distance and the
 * receiver fields hash and DamageData, plus its Transform and BaseZombieController.
 */
using Unity.Collections;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct ZombieEntityInitData
    {
        public Vector2 position;
        public Vector2 heading;
        public float speed;
        public float radius;
        public float preferSpeed;
        public float freezing;
        public float distanceToTargetSqr;
        public CollisionLayer collisionLayer;

        public int hash;
        public DamageData damageData;

        public Transform transform;
        public BaseZombieController zombie;
    }
}
