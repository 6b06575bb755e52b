/*
 * One target area; radius and radiusSqr are set independently.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct TargetAreaEntityData
    {
        public Vector2 position;
        public Vector2 target;
        public float radius;
        public float radiusSqr;
    }
}
