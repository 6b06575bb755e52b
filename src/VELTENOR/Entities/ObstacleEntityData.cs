/*
 * A single obstacle's position and radius, matching ObstacleArrayData.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ObstacleEntityData
    {
        public Vector2 position;
        public float radius;
    }
}
