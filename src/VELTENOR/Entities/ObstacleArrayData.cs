/*
 * Obstacles as parallel position and radius NativeArrays, with count stored separately.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ObstacleArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
    }
}
