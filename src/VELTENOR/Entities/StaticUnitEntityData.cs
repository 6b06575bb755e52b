/*
 * A static damageable unit: receiver fields position, radius, layer, hash and DamageData, plus its
 * ICreature.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct StaticUnitEntityData
    {
        public Vector2 position;
        public float radius;
        public CollisionLayer collisionLayer;
        public int hash;
        public DamageData damageData;
        public ICreature unit;
    }
}
