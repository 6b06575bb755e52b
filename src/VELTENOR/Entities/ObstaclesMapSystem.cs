/*
 * Rebuilds a uniform grid over a square world every frame, so code that looks for obstacles near a
 * point only has to check the cells around it. Init must run before OnCreateManager, because both
 * native buffers are sized from Constants and not from the capacity argument. OnUpdate takes the
 * obstacle arrays from ObstaclesSystem and schedules a parallel job that zeroes the per-cell
 * counts. It then schedules a single-threaded job that writes each obstacle into every cell its
 * bounding square touches. GetDataArraysUnsafe hands out the same buffers without waiting, so
 * readers must depend on the handle that OnUpdate returns.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Obstacles Map is a representation of a map with all that obstacles.
    /// Map represented as one-dimensional array.
    /// </summary>
    public class ObstaclesMapSystem : SystemBase
    {
        /// <summary>
        /// Laid out as rows of cells, and each cell owns maxObstaclesPerCell consecutive slots.
        /// Only the first obstacleCountPerCell entries of a cell are valid for the current frame.
        /// </summary>
        private NativeArray<ObstacleCell> obstacleMap;
        /// <summary>
        /// One counter per cell in row-major order, at index y * MapSize + x.
        /// </summary>
        private NativeArray<int> obstacleCountPerCell;
        private Constants constants;

        /// <summary>
        /// Map constants.
        /// </summary>
        [System.Serializable] public struct Constants
        {
            public float cellSize;
            public float worldSize;
            public int maxObstaclesPerCell;
            /// <summary>
            /// Cells per side, rounded up so the grid covers all of worldSize. For example,
            /// worldSize 100 with cellSize 10 gives 10, and cellSize 30 gives 4.
            /// </summary>
            public int MapSize => Mathf.CeilToInt(worldSize / cellSize);
            /// <summary>
            /// Number of slots in one grid row of obstacleMap; with MapSize 10 and 4 obstacles per
            /// cell this is 40.
            /// </summary>
            public int MultiMapSize => MapSize * maxObstaclesPerCell;
        }

        public void Init(ref Constants constants)
        {
            this.constants = constants;
        }

        /// <summary>
        /// Returns map representation.
        /// </summary>
        public void GetDataArraysUnsafe(out ObstaclesMapArrayData dataArray)
        {
            dataArray.obstacleCountPerCell = obstacleCountPerCell;
            dataArray.obstacleMap = obstacleMap;
            dataArray.constants = constants;
        }

        public override void OnCreateManager(int capacitys)
        {
            // Total slots are MapSize * MapSize * maxObstaclesPerCell, for example 10 * 10 * 4 =
            // 400. The capacity argument plays no part in this.
            obstacleMap = new NativeArray<ObstacleCell>(constants.MultiMapSize * constants.MapSize, Allocator.Persistent);
            obstacleCountPerCell = new NativeArray<int>(constants.MapSize * constants.MapSize, Allocator.Persistent);
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            //Obstacles data
            // Reads obstacle arrays without waiting, relying on inputDeps to order this after any
            // writer of them.
            SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstaclesdataArray);

            //Reset count per cell
            var resetJob = new ResetNativeArrayJob<int>
            {
                source = obstacleCountPerCell,
                value = 0
            };
            // Processes cells in batches of 1024 and starts only after inputDeps, so jobs earlier
            // in the chain finish with last frame's counts before they are zeroed.
            var resetHandel = resetJob.Schedule(obstacleCountPerCell.Length, 1024, inputDeps);

            //Fill map
            var updateMapJob = new UpdateObstacleMapJob
            {
                maxObstaclesPerCell = constants.maxObstaclesPerCell,
                obstacleCellSize = constants.cellSize,
                obstacleWorldSize = constants.worldSize,
                obstacleMapSize = constants.MapSize,
                obstacleMultiMapSize = constants.MultiMapSize,
                obstaclesPositions = obstaclesdataArray.positions,
                obstaclesRadiuses = obstaclesdataArray.radiuses,
                obstaclesCount = obstaclesdataArray.count,
                obstacleMap = obstacleMap,
                obstacleCountPerCell = obstacleCountPerCell,
            };
            // With no obstacles the fill job is skipped. The returned handle then covers only the
            // reset, which leaves every cell empty.
            if (obstaclesdataArray.count > 0) resetHandel = updateMapJob.Schedule(resetHandel);

            return resetHandel;
        }

        public override void OnDestroyManager()
        {
            obstacleMap.Dispose();
            obstacleCountPerCell.Dispose();
        }

        /// <summary>
        /// Runs as a single job rather than a parallel one because several obstacles can land in
        /// the same cell, and each write reads and then increments that cell's counter.
        /// </summary>
        private struct UpdateObstacleMapJob : IJob
        {
            public int maxObstaclesPerCell;
            public float obstacleCellSize;
            public float obstacleWorldSize;
            public int obstacleMapSize;
            public int obstacleMultiMapSize;
            [ReadOnly] public NativeArray<Vector2> obstaclesPositions;
            [ReadOnly] public NativeArray<float> obstaclesRadiuses;
            public int obstaclesCount;
            
            public NativeArray<ObstacleCell> obstacleMap;
            public NativeArray<int> obstacleCountPerCell;

            public void Execute()
            {
                for (int i = 0; i < obstaclesCount; i++)
                {
                    var cell = new ObstacleCell()
                    {
                        position = obstaclesPositions[i],
                        radius = obstaclesRadiuses[i],
                    };

                    // Adding half the world size moves the grid origin to -worldSize/2. With
                    // worldSize 100 and cellSize 10, the position (3, -7) gives cx 5 and cy 4.
                    int cy = Mathf.FloorToInt((obstacleWorldSize * 0.5f + cell.position.y) / obstacleCellSize);
                    int cx = Mathf.FloorToInt((obstacleWorldSize * 0.5f + cell.position.x) / obstacleCellSize);
                    // The radius in whole cells, rounded up. A radius of 12 with cellSize 10 gives
                    // 2, so the obstacle goes into the 5 by 5 block of cells around (cx, cy).
                    int countOfCellsRadius = Mathf.CeilToInt(cell.radius / obstacleCellSize);

                    for (int dY = -countOfCellsRadius; dY <= countOfCellsRadius; dY++)
                    {
                        for (int dX = -countOfCellsRadius; dX <= countOfCellsRadius; dX++)
                        {
                            // Cells beyond the grid edge are skipped, so an obstacle near or past
                            // the border is stored only in the cells inside the grid.
                            if (cy + dY < 0 || cy + dY >= obstacleMapSize || cx + dX < 0 || cx + dX >= obstacleMapSize) continue;
                            //Increment obstacles count for cell.
                            int mapIndex = (cy + dY) * obstacleMultiMapSize + (cx + dX) * maxObstaclesPerCell;
                            // For the cell at x 5, y 4, with MapSize 10 and 4 slots per cell,
                            // indexPerCell is 45 and mapIndex is 4 * 40 + 5 * 4 = 180.
                            int indexPerCell = (cy + dY) * obstacleMapSize + cx + dX;
                            int count = obstacleCountPerCell[indexPerCell];
                            // A full cell takes no more obstacles. When more than
                            // maxObstaclesPerCell obstacles overlap a cell, the ones later in
                            // array order are left out of it.
                            if (count >= maxObstaclesPerCell) continue;

                            obstacleMap[mapIndex + count] = cell;
                            obstacleCountPerCell[indexPerCell] = count + 1;
                        }
                    }
                }
            }
        }
    }
}
