/*
 * Keeps obstacles as two parallel arrays, positions and radiuses, with the entity id as the slot
 * index. Changes and single-entity reads first complete the inherited dependency handle.
 * GetDataArraysUnsafe returns the live arrays without waiting, which lets ObstaclesMapSystem feed
 * them into its job chain. SystemsManager runs two separate instances, one for obstacles and one
 * for hero obstacles.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public sealed class ObstaclesSystem : DataSystemBase<ObstacleEntityData, ObstacleArrayData>
    {
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<float> radiuses;
        private EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            radiuses.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref ObstacleEntityData data)
        {
            // Waits for scheduled jobs before the arrays change size.
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            radiuses.CreateData(ref data.radius);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            int index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            radiuses.DestroyData(index);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out ObstacleEntityData data)
        {
            dependency.Complete();
            int index = entity.id;
            positions.GetData(index, out data.position);
            radiuses.GetData(index, out data.radius);
        }

        public override void GetDataArraysUnsafe(out ObstacleArrayData dataArray)
        {
            // count is written twice; the value returned is the one from radiuses.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
        }
    }
}
