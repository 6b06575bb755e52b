/*
 * Stores target areas as four parallel arrays, holding position, target point, radius and squared
 * radius, with the entity id as the slot index. Writes and single-entity reads complete the
 * inherited dependency handle first. GetDataArraysUnsafe returns the live arrays without waiting,
 * so jobs that read them must be scheduled after that handle.
 */
using UnityEngine;
using Unity.Collections;

namespace VELTENOR.Entities
{
    public sealed class TargetAreasSystem : DataSystemBase<TargetAreaEntityData, TargetAreaArrayData>
    {
        ComponentDataArray<Vector2> positions;
        ComponentDataArray<Vector2> targets;
        ComponentDataArray<float> radiuses;
        /// <summary>
        /// Taken as given from TargetAreaEntityData and never computed here, so whoever builds the
        /// data must keep it in step with radius; for example, a radius of 3 needs 9.
        /// </summary>
        ComponentDataArray<float> radiusesSqr;
        EntityArray entities;

        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            targets = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            radiusesSqr = new ComponentDataArray<float>(capacitys);
            entities = new EntityArray(capacitys);
        }

        public override void OnDestroyManager()
        {
            positions.Dispose();
            targets.Dispose();
            radiuses.Dispose();
            radiusesSqr.Dispose();
            entities.Dispose();
        }

        public override void CreateEntity(Entity entity, ref TargetAreaEntityData data)
        {
            // Waits for scheduled jobs before the arrays grow.
            dependency.Complete();

            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            targets.CreateData(ref data.target);
            radiuses.CreateData(ref data.radius);
            radiusesSqr.CreateData(ref data.radiusSqr);
        }

        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();

            // The entity id is the slot index in all four arrays.
            int id = entity.id;

            entities.DestroyEntity(entity);
            positions.DestroyData(id);
            targets.DestroyData(id);
            radiuses.DestroyData(id);
            radiusesSqr.DestroyData(id);
        }

        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        public override void GetEntityData(Entity entity, out TargetAreaEntityData data)
        {
            dependency.Complete();

            int id = entity.id;

            positions.GetData(id, out data.position);
            targets.GetData(id, out data.target);
            radiuses.GetData(id, out data.radius);
            radiusesSqr.GetData(id, out data.radiusSqr);
        }

        public override void GetDataArraysUnsafe(out TargetAreaArrayData dataArray)
        {
            // count is rewritten by each call, so the value returned comes from radiusesSqr.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            targets.GetDataArray(out dataArray.targets, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            radiusesSqr.GetDataArray(out dataArray.radiusesSqr, out dataArray.count);
        }
    }
}
