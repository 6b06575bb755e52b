/*
 * Stores each bonus's position, radius and controller in parallel arrays indexed by entity id,
 * with EntityArray assigning the ids. Creation appends to every array. Destruction moves the last
 * element into the freed slot in each array, which keeps one id pointing at the same bonus across
 * all three. Mutating and reading calls first complete the current job dependency.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Система, которая хранит дату (именно "дату") каждого бонуса в данной игре
    /// </summary>
    public sealed class BonusesSystem : DataSystemBase<BonusEntityData, BonusArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private ComponentArray<BaseBonusController> bonuses;

        private EntityArray entities;

        /// <summary>
        /// The native position and radius arrays allocate persistent memory here, which
        /// OnDestroyManager must release through Dispose.
        /// </summary>
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            bonuses = new ComponentArray<BaseBonusController>(capacitys);

            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            radiuses.Dispose();
            bonuses.Dispose();

            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref BonusEntityData data)
        {
            // Waits for the job dependency stored by OnUpdate to finish before the arrays change.
            dependency.Complete();

            entities.CreateEntity(entity);

            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
            bonuses.CreateData(ref data.bonus);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();

            // The id is read first because entities.DestroyEntity resets it to EmptyId; e.g. with
            // 3 bonuses, removing id 0 moves id 2's data to slot 0.
            int index = entity.id;
            entities.DestroyEntity(entity);

            positions.DestroyData(index);
            radiuses.DestroyData(index);
            bonuses.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out BonusEntityData data)
        {
            dependency.Complete();

            int index = entity.id;
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
            bonuses.GetData(index, out data.bonus);
        }

        public override void GetDataArraysUnsafe(out BonusArrayData dataArray)
        {
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            bonuses.GetDataArray(out dataArray.bonuses, out dataArray.count);
        }
    }
}
