/*
 * Stores zombie entities as parallel arrays, one per field, where the same index in every array
 * belongs to the same zombie. CreateEntity appends to every array and DestroyEntity removes the
 * same slot from every array, which keeps them aligned. The methods that create, destroy, read or
 * move single entities first complete the system's pending job dependency, so no scheduled job
 * still uses the arrays while they change. GetDataArraysUnsafe hands out the live arrays without
 * that wait, for the job and sync systems to read and write in place.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// View over the system's arrays; count is the number of live zombies, and the
    /// IDamageReceiverArrayData properties expose the matching fields.
    /// </summary>
    public struct ZombieArrayData : IDamageReceiverArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<float> preferSpeeds;
        public NativeArray<float> freezings;
        public NativeArray<float> distancesToTargetSqr;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;
        public TransformAccessArray transforms;
        /// <summary>
        /// Managed controller per slot, at the same index as its native data.
        /// </summary>
        public BaseZombieController[] zombies;

        public int Count => count;

        public NativeArray<Vector2> Positions => positions;

        public NativeArray<float> Radiuses => radiuses;

        public NativeArray<CollisionLayer> CollisionsLayers => collisionsLayers;

        public NativeArray<int> Hashes => hashes;

        public NativeArray<DamageData> DamageDatas => damageDatas;
    }

    public sealed class ZombiesSystem : DataSystemBase<ZombieEntityInitData, ZombieArrayData>
    {
        ComponentDataArray<Vector2> positions;
        ComponentDataArray<Vector2> headings;
        ComponentDataArray<float> speeds;
        ComponentDataArray<float> radiuses;
        ComponentDataArray<float> preferSpeeds;
        ComponentDataArray<float> freezings;
        ComponentDataArray<float> distancesToTargetSqr;
        ComponentDataArray<CollisionLayer> collisionsLayers;
        ComponentDataArray<int> hashes;
        ComponentDataArray<DamageData> damageDatas;
        TransformAccessArray transforms;
        ComponentArray<BaseZombieController> zombies;
        EntityArray entities;
        /// <summary>
        /// Set to 1.0 in OnCreateManager; within this class only the property reads or writes it.
        /// </summary>
        float speedMultiplier;

        public float SpeedMultiplier
        {
            get => speedMultiplier;
            set => speedMultiplier = value;
        }

        /// <summary>
        /// Every array is created with the same capacity and must exist before any entity is added.
        /// </summary>
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            preferSpeeds = new ComponentDataArray<float>(capacitys);
            freezings = new ComponentDataArray<float>(capacitys);
            distancesToTargetSqr = new ComponentDataArray<float>(capacitys);
            collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
            hashes = new ComponentDataArray<int>(capacitys);
            damageDatas = new ComponentDataArray<DamageData>(capacitys);
            transforms = new TransformAccessArray(capacitys);
            zombies = new ComponentArray<BaseZombieController>(capacitys);
            entities = new EntityArray(capacitys);
            speedMultiplier = 1.0f;
        }

        /// <summary>
        /// Disposes every array, so the system must not be used after this.
        /// </summary>
        public override void OnDestroyManager()
        {
            positions.Dispose();
            headings.Dispose();
            speeds.Dispose();
            radiuses.Dispose();
            preferSpeeds.Dispose();
            freezings.Dispose();
            distancesToTargetSqr.Dispose();
            collisionsLayers.Dispose();
            hashes.Dispose();
            damageDatas.Dispose();
            transforms.Dispose();
            zombies.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref ZombieEntityInitData data)
        {
            // Waits for scheduled jobs before the arrays grow, since a running job may still be
            // using them.
            dependency.Complete();

            // The entity and each field are appended in one call, so all of them land in matching
            // slots; the transform goes into the TransformAccessArray the transform job schedules
            // over.
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            speeds.CreateData(ref data.speed);
            radiuses.CreateData(ref data.radius);
            preferSpeeds.CreateData(ref data.preferSpeed);
            freezings.CreateData(ref data.freezing);
            distancesToTargetSqr.CreateData(ref data.distanceToTargetSqr);
            collisionsLayers.CreateData(ref data.collisionLayer);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
            transforms.Add(data.transform);
            zombies.CreateData(data.zombie);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();

            // entity.id is the slot index used in every array.
            int id = entity.id;

            entities.DestroyEntity(entity);
            positions.DestroyData(id);
            headings.DestroyData(id);
            speeds.DestroyData(id);
            radiuses.DestroyData(id);
            preferSpeeds.DestroyData(id);
            freezings.DestroyData(id);
            distancesToTargetSqr.DestroyData(id);
            collisionsLayers.DestroyData(id);
            hashes.DestroyData(id);
            damageDatas.DestroyData(id);
            // RemoveAtSwapBack moves the last transform into slot id; the other arrays must drop
            // the same slot in the same way, or transforms would no longer match their data.
            transforms.RemoveAtSwapBack(id);
            zombies.DestroyData(id);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out ZombieEntityInitData data)
        {
            // Waits for pending jobs so the values read are not being written at the same time.
            dependency.Complete();

            int id = entity.id;

            positions.GetData(id, out data.position);
            headings.GetData(id, out data.heading);
            speeds.GetData(id, out data.speed);
            radiuses.GetData(id, out data.radius);
            preferSpeeds.GetData(id, out data.preferSpeed);
            freezings.GetData(id, out data.freezing);
            distancesToTargetSqr.GetData(id, out data.distanceToTargetSqr);
            collisionsLayers.GetData(id, out data.collisionLayer);
            hashes.GetData(id, out data.hash);
            damageDatas.GetData(id, out data.damageData);
            // The transform is read from the TransformAccessArray at the same slot index.
            data.transform = transforms[id];
            zombies.GetData(id, out data.zombie);
        }

        public override void GetDataArraysUnsafe(out ZombieArrayData dataArray)
        {
            // Each call overwrites count, so the value left is the one from the zombies array at
            // the end; all arrays are expected to hold the same count.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            preferSpeeds.GetDataArray(out dataArray.preferSpeeds, out dataArray.count);
            freezings.GetDataArray(out dataArray.freezings, out dataArray.count);
            distancesToTargetSqr.GetDataArray(out dataArray.distancesToTargetSqr, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
            // The TransformAccessArray itself is handed out, not a separate view.
            dataArray.transforms = transforms;
            zombies.GetDataArray(out dataArray.zombies, out dataArray.count);
        }

        public void ChangeEntityPosition(Entity entity, ref Vector2 position)
        {
            // Only the position array changes; every other field keeps its value.
            dependency.Complete();

            int id = entity.id;

            positions.ChangeData(id, ref position);
        }
    }
}
