/*
 * Stores bunker entities as parallel component arrays and exposes them as one BunkerArrayData
 * snapshot that serves as both the zombie-target view and the damage-receiver view. CreateEntity,
 * DestroyEntity and GetEntityData first complete the inherited dependency handle, so no scheduled
 * job is still using the arrays while they change or are read. GetDataArraysUnsafe does not wait,
 * so any job that reads its result must be scheduled after that handle. Every bunker is created
 * with heading Vector2.up and speed 0, so targeting code sees it as a target that does not move.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Array views only: the same index i in every array refers to the same bunker, and count is
    /// the value the component arrays report alongside their data.
    /// </summary>
    public struct BunkerArrayData : IZombiesTargetsArrayData, IDamageReceiverArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<ZombieTargetPriority> priorities;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;
        
        public int Count => count;
        public NativeArray<Vector2> Positions => positions;
        public NativeArray<Vector2> Headings => headings;
        public NativeArray<float> Speeds => speeds;
        public NativeArray<float> Radiuses => radiuses;
        public NativeArray<CollisionLayer> CollisionsLayers => collisionsLayers;
        public NativeArray<ZombieTargetPriority> Priorities => priorities;
        public NativeArray<int> Hashes => hashes;
        public NativeArray<DamageData> DamageDatas => damageDatas;
    }
    
    public sealed class BunkerSystem : DataSystemBase<BunkerEntityData, BunkerArrayData>
    {
        #region Components
        
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<ZombieTargetPriority> priorities;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;
        private EntityArray entities;
        
        #endregion
        
        #region DataSystemBase Methods
        
        /// <summary>
        /// Every component array and the entity table get the same capacity so the per-bunker slots
        /// line up; SystemsManager passes bunkerSystemCapacitys here, which defaults to 1.
        /// </summary>
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            priorities = new ComponentDataArray<ZombieTargetPriority>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);
            entities = new EntityArray(capacitys);
        }

        /// <summary>
        /// Callers must complete pending jobs before this runs, because jobs may still hold these
        /// arrays; SystemsManager.OnDestroy does that first.
        /// </summary>
        public override void OnDestroyManager()
        {
            positions.Dispose();
            headings.Dispose();
            speeds.Dispose();
            radiuses.Dispose();
            collisionsLayers.Dispose();
            priorities.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            entities.Clear();
        }

        public override void CreateEntity(Entity entity, ref BunkerEntityData data)
        {
            // Waits for scheduled jobs before the arrays change size, because those jobs may be
            // reading the same NativeArrays.
            dependency.Complete();
            // Each array gets exactly one CreateData call per entity, in the same sequence as the
            // others, which keeps the slots aligned across arrays.
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            // Heading and speed are not part of BunkerEntityData, so they are filled with fixed
            // starting values instead of copied from data.
            headings.CreateData(Vector2.up);
            speeds.CreateData(0f);
            radiuses.CreateData(ref data.radius);
            collisionsLayers.CreateData(ref data.collisionLayer);
            priorities.CreateData(ref data.priority);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            // The entity id is used as the slot index in every component array.
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            headings.DestroyData(index);
            speeds.DestroyData(index);
            radiuses.DestroyData(index);
            collisionsLayers.DestroyData(index);
            priorities.DestroyData(index);
            hashes.DestroyData(index);
            damageDatas.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }
        
        public override void GetEntityData(Entity entity, out BunkerEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            // Only the fields that BunkerEntityData carries are read back; heading and speed are
            // not returned.
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
            collisionsLayers.GetData(index, out data.collisionLayer);
            priorities.GetData(index, out data.priority);
            hashes.GetData(index, out data.hash);
            damageDatas.GetData(index, out data.damageData);
        }

        public override void GetDataArraysUnsafe(out BunkerArrayData dataArray)
        {
            // Each call overwrites dataArray.count, so the value returned is the one reported by
            // the last call, damageDatas.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            priorities.GetDataArray(out dataArray.priorities, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
        }
        
        #endregion
    }
}
