/*
 * Hero record whose position, radius, layer, hash, DamageData, heading, speed and priority match
 * IZombiesTargetsArrayData; it also holds InputData, a Transform and its HeroController.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct HeroEntityData
    {
        public Vector2 position;
        public Vector2 heading;
        public float speed;
        public float radius;
        public CollisionLayer collisionLayer;
        public ZombieTargetPriority priority;
        public int hash;
        public DamageData damageData;
        public InputData inputData;
        public Transform transform;
        public HeroController hero;
    }
}
