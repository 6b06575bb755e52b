/*
 * Target areas as parallel arrays; radiuses and radiusesSqr are stored separately, so both must be
 * filled, for example 3 and 9.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct TargetAreaArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> targets;
        public NativeArray<float> radiuses;
        public NativeArray<float> radiusesSqr;
    }
}
