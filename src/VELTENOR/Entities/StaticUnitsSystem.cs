/*
 * Stores static units as parallel component arrays indexed by entity id, plus a managed array of
 * ICreature references through which damage reaches the unit objects. CreateEntity, DestroyEntity
 * and GetEntityData complete the inherited dependency handle before they touch storage.
 * GetDataArraysUnsafe returns the live arrays without waiting. Because StaticUnitArrayData carries
 * a managed array, it is consumed on the main thread, where UpdateStaticUnitsSystem applies the
 * collected damage and then clears it.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;

namespace VELTENOR.Entities
{
    #region Arrays

    /// <summary>
    /// Slot i of every array, including units, describes the same static unit.
    /// </summary>
    public struct StaticUnitArrayData : IDamageReceiverArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;
        /// <summary>
        /// A job struct cannot hold this managed field, so jobs take the native arrays from this
        /// struct and leave units to main-thread code.
        /// </summary>
        public ICreature[] units;
        
        public int Count => count;
        public NativeArray<Vector2> Positions => positions;
        public NativeArray<float> Radiuses => radiuses;
        public NativeArray<CollisionLayer> CollisionsLayers => collisionsLayers;
        public NativeArray<int> Hashes => hashes;
        public NativeArray<DamageData> DamageDatas => damageDatas; 
    }

    #endregion

    #region System
    
    public sealed class StaticUnitsSystem : DataSystemBase<StaticUnitEntityData, StaticUnitArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;
        /// <summary>
        /// Managed counterpart of the component arrays, filled and emptied in step with them.
        /// </summary>
        private ComponentArray<ICreature> units;
        private EntityArray entities;
        
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);
            units = new ComponentArray<ICreature>(capacitys);
            entities = new EntityArray(capacitys);
        }
        
        public override void OnDestroyManager()
        {
            positions.Dispose();
            radiuses.Dispose();
            collisionsLayers.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            units.Dispose();
            entities.Clear();
        }
        
        public override void CreateEntity(Entity entity, ref StaticUnitEntityData data)
        {
            // Waits for scheduled jobs before the native arrays and the unit list change.
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            collisionsLayers.CreateData(ref data.collisionLayer);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
            // The unit reference is added last, following the same per-entity sequence as the
            // other arrays, so it lands at the same index.
            units.CreateData(ref data.unit);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            // The entity id is the slot index in every array, including units.
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            radiuses.DestroyData(index);
            collisionsLayers.DestroyData(index);
            hashes.DestroyData(index);
            damageDatas.DestroyData(index);
            units.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out StaticUnitEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
            collisionsLayers.GetData(index, out data.collisionLayer);
            hashes.GetData(index, out data.hash);
            damageDatas.GetData(index, out data.damageData);
            units.GetData(index, out data.unit);
        }

        public override void GetDataArraysUnsafe(out StaticUnitArrayData dataArray)
        {
            //На самом деле, массив должен быть один, но оставил отдельные, чтоб не рефакторить.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            // Each call overwrites count; the value returned is the one from units.
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
            units.GetDataArray(out dataArray.units, out dataArray.count);
        }
    }
    
    #endregion
}
