/*
 * Keeps per-rhino state in parallel arrays, one array per field, where slot N of every array
 * belongs to the entity whose id is N. CreateEntity appends one value to each array from a
 * RhinoEntityInitData, and DestroyEntity removes the slot named by the entity's id from each
 * array. GetEntityData gathers one slot back into the same init struct, and GetDataArraysUnsafe
 * hands out whole arrays in a RhinoArrayData for bulk processing. Every method that reads or
 * writes single slots first calls dependency.Complete().
 */
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// RhinoEntityInitData is the per-entity form going in and out, and RhinoArrayData is the batch
    /// view of all entities.
    /// </summary>
    public sealed class RhinosSystem : DataSystemBase<RhinoEntityInitData, RhinoArrayData>
    {
        /// <summary>
        /// All the data arrays below share one index space, so every array has to be added to and
        /// removed from in the same order as the others.
        /// </summary>
        private ComponentDataArray<Vector2> positions;
        private ComponentDataArray<Vector2> headPositions;
        private ComponentDataArray<Vector2> headings;
        private ComponentDataArray<float> radiuses;
        private ComponentDataArray<float> headRadiuses;
        private ComponentDataArray<float> speeds;
        private ComponentDataArray<float> preferSpeeds;
        private ComponentDataArray<float> rotationSpeedMultipliers;
        private ComponentDataArray<float> maxRotationSpeeds;
        private ComponentDataArray<float> rotationSpeeds;
        private ComponentDataArray<float> headOffsets;
        /// <summary>
        /// Flags use the Bool type rather than bool and are stored the same way as the numeric
        /// fields.
        /// </summary>
        private ComponentDataArray<Bool> rotationBlocks;
        private ComponentDataArray<Bool> lastRotationsLefts;
        private ComponentDataArray<Bool> impacts;
        private ComponentDataArray<Bool> impactsArenaBorder;
        /// <summary>
        /// Holds a squared distance, so any comparison against it must use a squared threshold, for
        /// example 25 for a range of 5.
        /// </summary>
        private ComponentDataArray<float> distancesToTargetSqr;
        /// <summary>
        /// Holds the Unity Transforms of the entities at the same indices as the data arrays.
        /// </summary>
        private TransformAccessArray transforms;
        private ComponentArray<RhinoBossZombieController> rhinos;
        /// <summary>
        /// Records which entities are registered and backs HasEntity.
        /// </summary>
        private EntityArray entities;

        /// <summary>
        /// Gives every array the same starting capacity so their slots stay aligned from the start.
        /// </summary>
        public override void OnCreateManager(int capacitys)
        {
            positions = new ComponentDataArray<Vector2>(capacitys);
            headPositions = new ComponentDataArray<Vector2>(capacitys);
            headings = new ComponentDataArray<Vector2>(capacitys);
            radiuses = new ComponentDataArray<float>(capacitys);
            headRadiuses = new ComponentDataArray<float>(capacitys);
            speeds = new ComponentDataArray<float>(capacitys);
            preferSpeeds = new ComponentDataArray<float>(capacitys);
            rotationSpeedMultipliers = new ComponentDataArray<float>(capacitys);
            maxRotationSpeeds = new ComponentDataArray<float>(capacitys);
            rotationSpeeds = new ComponentDataArray<float>(capacitys);
            headOffsets = new ComponentDataArray<float>(capacitys);
            rotationBlocks = new ComponentDataArray<Bool>(capacitys);
            lastRotationsLefts = new ComponentDataArray<Bool>(capacitys);
            impacts = new ComponentDataArray<Bool>(capacitys);
            impactsArenaBorder = new ComponentDataArray<Bool>(capacitys);
            distancesToTargetSqr = new ComponentDataArray<float>(capacitys);
            transforms = new TransformAccessArray(capacitys);
            rhinos = new ComponentArray<RhinoBossZombieController>(capacitys);
            entities = new EntityArray(capacitys);
        }

        /// <summary>
        /// Releases every array made in OnCreateManager, including the TransformAccessArray, which
        /// is a native Unity container.
        /// </summary>
        public override void OnDestroyManager()
        {
            positions.Dispose();
            headPositions.Dispose();
            headings.Dispose();
            radiuses.Dispose();
            headRadiuses.Dispose();
            speeds.Dispose();
            preferSpeeds.Dispose();
            rotationSpeedMultipliers.Dispose();
            maxRotationSpeeds.Dispose();
            rotationSpeeds.Dispose();
            headOffsets.Dispose();
            rotationBlocks.Dispose();
            lastRotationsLefts.Dispose();
            impacts.Dispose();
            impactsArenaBorder.Dispose();
            distancesToTargetSqr.Dispose();
            transforms.Dispose();
            rhinos.Dispose();
            entities.Dispose();
        }

        /// <summary>
        /// Completing the dependency first keeps the arrays from changing while work scheduled
        /// against them may still be running.
        /// </summary>
        public override void CreateEntity(Entity entity, ref RhinoEntityInitData data)
        {
            dependency.Complete();
            entities.CreateEntity(entity);
            positions.CreateData(ref data.position);
            headPositions.CreateData(ref data.headPosition);
            headings.CreateData(ref data.heading);
            radiuses.CreateData(ref data.radius);
            headRadiuses.CreateData(ref data.headRadius);
            speeds.CreateData(ref data.speed);
            preferSpeeds.CreateData(ref data.preferSpeed);
            rotationSpeedMultipliers.CreateData(ref data.rotationSpeedMultiplier);
            maxRotationSpeeds.CreateData(ref data.maxRotationSpeed);
            rotationSpeeds.CreateData(ref data.rotationSpeed);
            headOffsets.CreateData(ref data.headOffset);
            rotationBlocks.CreateData(ref data.rotationBlock);
            lastRotationsLefts.CreateData(ref data.lastRotationLeft);
            impacts.CreateData(ref data.impact);
            impactsArenaBorder.CreateData(ref data.impactArenaBorder);
            distancesToTargetSqr.CreateData(ref data.distanceToTargetSqr);
            // The transform is added with Add, so it lands at the end of the TransformAccessArray,
            // in step with the data appended just above.
            transforms.Add(data.transform);
            rhinos.CreateData(data.rhino);
        }

        /// <summary>
        /// Uses entity.id as the slot to remove, so the id must be the entity's current index in
        /// every array.
        /// </summary>
        public override void DestroyEntity(Entity entity)
        {
            dependency.Complete();
            var index = entity.id;
            entities.DestroyEntity(entity);
            positions.DestroyData(index);
            headPositions.DestroyData(index);
            headings.DestroyData(index);
            radiuses.DestroyData(index);
            headRadiuses.DestroyData(index);
            speeds.DestroyData(index);
            preferSpeeds.DestroyData(index);
            rotationSpeedMultipliers.DestroyData(index);
            maxRotationSpeeds.DestroyData(index);
            rotationSpeeds.DestroyData(index);
            headOffsets.DestroyData(index);
            rotationBlocks.DestroyData(index);
            lastRotationsLefts.DestroyData(index);
            impacts.DestroyData(index);
            impactsArenaBorder.DestroyData(index);
            distancesToTargetSqr.DestroyData(index);
            // Unity's RemoveAtSwapBack moves the last transform into the freed slot instead of
            // shifting the rest. The other arrays' DestroyData calls have to leave the same
            // element at the same index, or a transform ends up paired with another rhino's data.
            transforms.RemoveAtSwapBack(index);
            rhinos.DestroyData(index);
        }

        /// <summary>
        /// Does not complete the dependency, because it only asks the entity registry.
        /// </summary>
        public override bool HasEntity(Entity entity)
        {
            return entities.HasEntity(entity);
        }

        /// <summary>
        /// Fills every field of the init struct from slot entity.id, so a result from here can be
        /// passed back to CreateEntity.
        /// </summary>
        public override void GetEntityData(Entity entity, out RhinoEntityInitData data)
        {
            dependency.Complete();
            var index = entity.id;
            positions.GetData(index, out data.position);
            headPositions.GetData(index, out data.headPosition);
            headings.GetData(index, out data.heading);
            radiuses.GetData(index, out data.radius);
            headRadiuses.GetData(index, out data.headRadius);
            speeds.GetData(index, out data.speed);
            preferSpeeds.GetData(index, out data.preferSpeed);
            rotationSpeedMultipliers.GetData(index, out data.rotationSpeedMultiplier);
            maxRotationSpeeds.GetData(index, out data.maxRotationSpeed);
            rotationSpeeds.GetData(index, out data.rotationSpeed);
            headOffsets.GetData(index, out data.headOffset);
            rotationBlocks.GetData(index, out data.rotationBlock);
            lastRotationsLefts.GetData(index, out data.lastRotationLeft);
            impacts.GetData(index, out data.impact);
            impactsArenaBorder.GetData(index, out data.impactArenaBorder);
            distancesToTargetSqr.GetData(index, out data.distanceToTargetSqr);
            // The transform is read by indexing the TransformAccessArray, not through a GetData
            // call.
            data.transform = transforms[index];
            rhinos.GetData(index, out data.rhino);
        }

        /// <summary>
        /// Does not complete the dependency, so the caller must make sure no scheduled work is
        /// still writing these arrays.
        /// </summary>
        public override void GetDataArraysUnsafe(out RhinoArrayData dataArray)
        {
            // Each GetDataArray call writes dataArray.count again, so the count that remains is
            // the one reported by the last call, on rhinos. Correct counts depend on all arrays
            // holding the same number of entries.
            positions.GetDataArray(out dataArray.positions, out dataArray.count);
            headPositions.GetDataArray(out dataArray.headPositions, out dataArray.count);
            headings.GetDataArray(out dataArray.headings, out dataArray.count);
            radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
            headRadiuses.GetDataArray(out dataArray.headRadiuses, out dataArray.count);
            speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
            preferSpeeds.GetDataArray(out dataArray.preferSpeeds, out dataArray.count);
            rotationSpeedMultipliers.GetDataArray(out dataArray.rotationSpeedMultipliers, out dataArray.count);
            maxRotationSpeeds.GetDataArray(out dataArray.maxRotationSpeeds, out dataArray.count);
            rotationSpeeds.GetDataArray(out dataArray.rotationSpeeds, out dataArray.count);
            headOffsets.GetDataArray(out dataArray.headOffsets, out dataArray.count);
            rotationBlocks.GetDataArray(out dataArray.rotationBlocks, out dataArray.count);
            lastRotationsLefts.GetDataArray(out dataArray.lastRotationsLefts, out dataArray.count);
            impacts.GetDataArray(out dataArray.impacts, out dataArray.count);
            impactsArenaBorder.GetDataArray(out dataArray.impactsArenaBorder, out dataArray.count);
            distancesToTargetSqr.GetDataArray(out dataArray.distancesToTargetSqr, out dataArray.count);
            // Gives the caller the system's own TransformAccessArray rather than a separate array.
            dataArray.transforms = transforms;
            rhinos.GetDataArray(out dataArray.rhinos, out dataArray.count);
        }

        /// <summary>
        /// Turns the entity around by half a turn by negating its heading, for example (0.6, 0.8)
        /// becomes (-0.6, -0.8).
        /// </summary>
        public void RotatePi(Entity entity)
        {
            dependency.Complete();
            var index = entity.id;
            headings.GetData(index, out var heading);
            heading *= -1;
            headings.ChangeData(index, heading);
            // The rotation block is cleared after the flip, so the next update is not held back by
            // an earlier block.
            rotationBlocks.ChangeData(index, Bool.False);
        }
    }
}
