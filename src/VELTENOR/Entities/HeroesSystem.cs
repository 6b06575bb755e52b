/*
 * Stores hero entities as parallel columns: position, heading, speed, radius, collision layer,
 * priority, hash, damage, input, transform and controller. The data for one entity sits at the
 * same slot in every column. Entities are added and removed one at a time, and those calls first
 * complete the pending dependency. Update systems then pull all columns at once through
 * GetDataArraysUnsafe and index them with one shared loop counter.
 */
using Unity.Collections;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{

    /// <summary>
    /// A bundle of one frame's column views. Zombie-targeting and damage code see it through the
    /// two interfaces, while the input, transform and controller columns are reached only through
    /// the public fields.
    /// </summary>
    public struct HeroArrayData : IZombiesTargetsArrayData, IDamageReceiverArrayData
    {
        /// <summary>
        /// Number of valid slots. Loops in the update systems run from 0 to count - 1 over every
        /// column.
        /// </summary>
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<Vector2> headings;
        public NativeArray<float> speeds;
        public NativeArray<float> radiuses;
        public NativeArray<CollisionLayer> collisionsLayers;
        public NativeArray<ZombieTargetPriority> priorities;
        public NativeArray<int> hashes;
        public NativeArray<DamageData> damageDatas;
        public NativeArray<InputData> inputDatas;
        public TransformAccessArray transforms;
        /// <summary>
        /// Managed controller per slot. The update systems read PlayerIndex here to tell
        /// player-driven heroes (index 0 or more) from the rest.
        /// </summary>
        public HeroController[] heroes;

        public int Count
        {
            get
            {
                return count;
            }
        }

        public NativeArray<Vector2> Positions
        {
            get
            {
                return positions;
            }
        }

        public NativeArray<Vector2> Headings
        {
            get
            {
                return headings;
            }
        }

        public NativeArray<float> Speeds
        {
            get
            {
                return speeds;
            }
        }

        public NativeArray<float> Radiuses
        {
            get
            {
                return radiuses;
            }
        }

        public NativeArray<CollisionLayer> CollisionsLayers
        {
            get
            {
                return collisionsLayers;
            }
        }

        public NativeArray<ZombieTargetPriority> Priorities
        {
            get
            {
                return priorities;
            }
        }
        public NativeArray<int> Hashes
        {
            get
            {
                return hashes;
            }
        }

        public NativeArray<DamageData> DamageDatas
        {
            get
            {
                return damageDatas;
            }
        }
    }

    public sealed class HeroesSystem : DataSystemBase<HeroEntityData, HeroArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<CollisionLayer> collisionsLayers;
        private ComponentDataArray<ZombieTargetPriority> priorities;
        private ComponentDataArray<int> hashes;
        private ComponentDataArray<DamageData> damageDatas;
        private ComponentDataArray<InputData> inputDatas;
        private TransformAccessArray transforms;
        private ComponentArray<HeroController> heroes;
        private EntityArray entities;

        /// <summary>
        /// Allocates every column with the same capacity, so no column can run out of room before
        /// the others.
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
            inputDatas = new ComponentDataArray<InputData>(capacitys);
            transforms = new TransformAccessArray(capacitys);
            heroes = new ComponentArray<HeroController>(capacitys);
            entities = new EntityArray(capacitys);
        }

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
            inputDatas.Dispose();
            transforms.Dispose();
            heroes.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref HeroEntityData data)
        {
            // Completes `dependency` before the columns change, so nothing scheduled against them
            // can run during the change.
            dependency.Complete();
            // Creating an entity that is already registered does nothing, so a repeated call
            // cannot add a second row.
            if (entities.HasEntity(entity))
            {
                return;
            }
            // Appends one value to each column in a fixed order, which keeps slot N in every
            // column bound to the same hero.
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            headings.CreateData(ref data.heading);
            speeds.CreateData(ref data.speed);
            radiuses.CreateData(ref data.radius);
            collisionsLayers.CreateData(ref data.collisionLayer);
            priorities.CreateData(ref data.priority);
            hashes.CreateData(ref data.hash);
            damageDatas.CreateData(ref data.damageData);
            inputDatas.CreateData(ref data.inputData);
            // The transform goes into a TransformAccessArray, not a ComponentDataArray, but it
            // must land at the same slot as the data columns.
            transforms.Add(data.transform);
            heroes.CreateData(data.hero);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            // The entity id is used directly as the slot index in every column.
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
            inputDatas.DestroyData(index);
            // Unity's RemoveAtSwapBack moves the last transform into the freed slot. The data
            // columns must reorder the same way, or transforms would drift away from their
            // positions.
            transforms.RemoveAtSwapBack(index);
            heroes.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        /// <summary>
        /// There is no HasEntity check: the entity id is read straight as a slot index, so the
        /// caller must pass an entity this system holds.
        /// </summary>
        public override void GetEntityData(Entity entity, out HeroEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            headings.GetData(index, out data.heading);
            speeds.GetData(index, out data.speed);
            radiuses.GetData(index, out data.radius);
            collisionsLayers.GetData(index, out data.collisionLayer);
            priorities.GetData(index, out data.priority);
            hashes.GetData(index, out data.hash);
            damageDatas.GetData(index, out data.damageData);
            inputDatas.GetData(index, out data.inputData);
            data.transform = transforms[index];
            heroes.GetData(index, out data.hero);
        }

        /// <summary>
        /// Unlike the other accessors, this does not complete `dependency` first. `count` is
        /// overwritten by every GetDataArray call, and the value kept is the one from the heroes
        /// column.
        /// </summary>
        public override void GetDataArraysUnsafe(out HeroArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
            priorities.GetDataArray(out dataArray.priorities, out dataArray.count);
            hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
            damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
            inputDatas.GetDataArray(out dataArray.inputDatas, out dataArray.count);
            // Hands out the system's own TransformAccessArray, so writes through
            // dataArray.transforms move the real hero objects.
            dataArray.transforms = transforms;
            heroes.GetDataArray(out dataArray.heroes, out dataArray.count);
        }
    }
}
