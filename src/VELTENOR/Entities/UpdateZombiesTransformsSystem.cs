/*
 * Copies zombie and rhino positions and headings from native arrays onto their Unity transforms
 * with a parallel transform job. Each entity is placed at the height of the hex cell under it,
 * read from HexManager's height array, and turned to face its heading. The rhino job is scheduled
 * to depend on the zombie job, and a kind with no entities schedules nothing and passes the handle
 * through.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    public class UpdateZombiesTransformsSystem : SystemBase
    {
        /// <summary>
        /// Runs once per transform in the TransformAccessArray; index matches the slot in the
        /// position and heading arrays.
        /// </summary>
        struct UpdateTransformJob : IJobParallelForTransform
        {
            [ReadOnly]
            public NativeArray<Vector2> positions;
            [ReadOnly]
            public NativeArray<Vector2> headings;
            [ReadOnly]
            public NativeArray<float> hexHeights;

            public void Execute(int index, UnityEngine.Jobs.TransformAccess transform)
            {
                Vector2 position = positions[index];
                Vector2 heading = headings[index];

                float height = 0;
                Vector2 hexPos = HexTools.PosToQR(position);
                // Cells outside 0..arraySize-1 on either axis keep height 0; inside, the flat
                // index is q * arraySize + r, e.g. arraySize 10 and cell (3, 4) give index 34.
                if (hexPos.x >= 0 && hexPos.y >= 0 && hexPos.x < HexTools.arraySize && hexPos.y < HexTools.arraySize)
                    height = hexHeights[(int)hexPos.x * HexTools.arraySize + (int)hexPos.y];
                transform.localPosition = MathTools.XAY(position, height);
                // Yaw comes from atan2(x, y) in degrees: heading (0, 1) gives 0 and (1, 0) gives
                // 90.
                transform.localRotation = Quaternion.Euler(0, Mathf.Rad2Deg * Mathf.Atan2(heading.x, heading.y), 0);
            }
        }

        public override void OnCreateManager(int capacitys)
        {

        }

        public override Unity.Jobs.JobHandle OnUpdate(Unity.Jobs.JobHandle inputDeps)
        {
            JobHandle handle = UpdateZombiesTransform(inputDeps);
            // Chained on the zombie handle, so the rhino job runs after the zombie job.
            handle = UpdateRhinosTransform(handle);
            return handle;
        }

        public override void OnDestroyManager()
        {

        }

        private JobHandle UpdateZombiesTransform(JobHandle inputDeps)
        {
            var zombiesSystem = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem;
            zombiesSystem.GetDataArraysUnsafe(out ZombieArrayData data);
            var hexManager = SceneSingletonBehaviour<HexManager>.Instance;
            hexManager.GetHexesDataArraysUnsafe(out HexagonArrayData hexData);
            // With no zombies no job is scheduled and the incoming handle is returned as is.
            if (data.count > 0)
            {
                var job = new UpdateTransformJob()
                {
                    positions = data.positions,
                    headings = data.headings,
                    hexHeights = hexData.heights,
                };
                return job.Schedule(data.transforms, inputDeps);
            }
            return inputDeps;
        }

        private JobHandle UpdateRhinosTransform(JobHandle inputDeps)
        {
            var rhinosSystem = SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem;
            rhinosSystem.GetDataArraysUnsafe(out RhinoArrayData data);
            var hexManager = SceneSingletonBehaviour<HexManager>.Instance;
            hexManager.GetHexesDataArraysUnsafe(out HexagonArrayData hexData);
            // Same job type as for zombies, fed from the rhino arrays and the same hex heights.
            if (data.count > 0)
            {
                var job = new UpdateTransformJob()
                {
                    positions = data.positions,
                    headings = data.headings,
                    hexHeights = hexData.heights,
                };
                return job.Schedule(data.transforms, inputDeps);
            }
            return inputDeps;
        }
    }
}
