/*
 * Rhino boss state as parallel arrays: body and head positions and radiuses, speed and rotation
 * values, Bool flags and squared target distances in NativeArrays. Transforms sit in a
 * TransformAccessArray and controllers in a managed array. Every field matches RhinoEntityInitData
 * one for one.
 */
using Unity.Collections;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct RhinoArrayData
    {
        [ReadOnly] public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headPositions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> radiuses;
        public NativeArray<float> headRadiuses;
        public NativeArray<float> speeds;
        public NativeArray<float> preferSpeeds;
        public NativeArray<float> rotationSpeedMultipliers;
        public NativeArray<float> maxRotationSpeeds;
        public NativeArray<float> rotationSpeeds;
        public NativeArray<float> headOffsets;
        public NativeArray<Bool> rotationBlocks;
        public NativeArray<Bool> lastRotationsLefts;
        public NativeArray<Bool> impacts;
        public NativeArray<Bool> impactsArenaBorder;
        /// <summary>
        /// Holds squared distances as given; nothing in this struct derives them from positions.
        /// </summary>
        public NativeArray<float> distancesToTargetSqr;
        public TransformAccessArray transforms;
        public RhinoBossZombieController[] rhinos;
    }
}
