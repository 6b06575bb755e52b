/*
 * Initial values for one rhino, one field per array in RhinoArrayData; transform feeds its
 * TransformAccessArray and rhino feeds its controller array. Any Bool field left unset stays
 * False, since default(Bool) is 0.
 */
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct RhinoEntityInitData
    {
        public Vector2 position;
        public Vector2 headPosition;
        public Vector2 heading;
        public float radius;
        public float headRadius;
        public float speed;
        public float preferSpeed;
        public float rotationSpeedMultiplier;
        public float maxRotationSpeed;
        public float rotationSpeed;
        public float headOffset;
        public Bool rotationBlock;
        public Bool lastRotationLeft;
        public Bool impact;
        public Bool impactArenaBorder;
        public float distanceToTargetSqr;

        public Transform transform;
        public RhinoBossZombieController rhino;
    }
}
