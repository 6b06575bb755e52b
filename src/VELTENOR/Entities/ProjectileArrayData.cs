/*
 * Projectile state stored as a structure of arrays, each per-projectile field in its own
 * NativeArray. ProjectileMove and ProjectileHit callbacks receive the whole struct by ref plus an
 * index into it. Most arrays mirror ProjectileEntityData; hitsLayers, states and lastTargetsHashes
 * have no counterpart there.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    public struct ProjectileArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> heights;
        public NativeArray<float> speeds;
        public NativeArray<float> accelerations;
        public NativeArray<float> radiuses;
        public NativeArray<float> durations;
        public NativeArray<float> times;
        public NativeArray<float> damages;
        public NativeArray<WeaponType> weaponTypes;
        public NativeArray<ProjectileType> projectileTypes;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<CollisionLayer> dealersLayers;
        public NativeArray<CollisionLayer> hitsLayers;
        public NativeArray<ProjectileState> states;
        public NativeArray<float> freezings;
        public NativeArray<float> poisons;
        public NativeArray<Bool> piercings;

        /// <summary>
        /// Transforms sit in a TransformAccessArray so that Unity transform jobs can reach them.
        /// </summary>
        public NativeArray<int> lastTargetsHashes;
        public TransformAccessArray transforms;

        /// <summary>
        /// Managed delegate arrays, one per event kind, kept outside native memory because
        /// delegates cannot live in a NativeArray.
        /// </summary>
        public ProjectileMove[] moves;
        public ProjectileHit[] hitFleshes;
        public ProjectileHit[] hitObstacles;
        public ProjectileHit[] destroys;
    }
}
