/*
 * One cell's position and radius; it is the element type of ObstaclesMapArrayData.obstacleMap.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ObstacleCell
    {
        public Vector2 position;
        public float radius;
    }
}
