/*
 * Damage areas held as parallel NativeArrays, one per field, mirroring DamageEntityData field for
 * field. Count is held apart from the arrays' own Length, so it can be smaller than the allocated
 * size.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct DamageArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> heights;
        public NativeArray<float> radiuses;
        public NativeArray<float> damages;
        public NativeArray<float> poisons;
        public NativeArray<float> durations;
        public NativeArray<float> times;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<CollisionLayer> dealersLayers;
    }
}
