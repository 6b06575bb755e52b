/*
 * Runs a grid-based flocking (boids) update as a chain of Unity jobs. Each frame it bins every
 * boid into four uniform grids, one per neighbour radius. On each grid it scatters each boid's
 * position or heading into the 3×3 block of cells around it, so that reading a boid's own cell
 * gives the sum and count over nearby boids. Those averages become per-boid cohesion, alignment,
 * separation and inner-separation pulls. A final job adds target seeking and obstacle avoidance,
 * turns and accelerates each boid, and writes back its heading, position and speed. Init must run
 * before OnCreateManager, and all scratch arrays persist until OnDestroyManager.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public sealed class SwarmSystem : SystemBase
    {
        /// <summary>
        /// Copied in by Init and read by OnCreateManager to size the grids, so Init must be called
        /// first.
        /// </summary>
        private Constants constants;

        /// <summary>
        /// Tail of the job chain built in OnUpdate; each stage is scheduled against it and then
        /// replaces it.
        /// </summary>
        private JobHandle dependency;

        /// <summary>
        /// Per-boid sum of the four neighbour pulls, written by CalculationNeighbourAffectionsJob
        /// and read by CalculationVelocitiesJob.
        /// </summary>
        private NativeArray<Vector2> affections;

        /// <summary>
        /// Each grid has a per-boid cell index array plus per-cell value sums and counts. The sums
        /// and counts hold, at a cell, the total over every boid whose own cell is within one row
        /// and one column of it.
        /// </summary>
        private NativeArray<int> cellCohesionIndex;
        private NativeArray<Vector2> cellCohesionValue;
        private NativeArray<int> cellCohesionCount;

        private NativeArray<int> cellAlignmentIndex;
        private NativeArray<Vector2> cellAlignmentValue;
        private NativeArray<int> cellAlignmentCount;

        private NativeArray<int> cellSeparationIndex;
        private NativeArray<Vector2> cellSeparationValue;
        private NativeArray<int> cellSeparationCount;

        private NativeArray<int> cellInnerSeparationIndex;
        private NativeArray<Vector2> cellInnerSeparationValue;
        private NativeArray<int> cellInnerSeparationCount;

        /// <summary>
        /// Cell edge length for a neighbour radius. For example, a radius of 3 gives cells of 2
        /// units.
        /// </summary>
        private static float RadiusToCellSize(float radius)
        {
            return (radius * 2.0f) / 3;
        }

        /// <summary>
        /// Tuning values for the swarm. The four row-length properties give the square grid's side
        /// in cells for each radius.
        /// </summary>
        [System.Serializable]
        public struct Constants
        {
            public float cohesionRadius;
            public float separationRadius;
            public float innerSeparationRadius;

            public float cohesionFactor;
            public float alignmentFactor;
            public float separationFactor;
            public float innerSeparationFactor;
            public float targetFactor;
            public float targetAreaFactor;
            public float collisionFactor;
            public float targetPredictedPositionFactor;

            public int worldSize;
            public float maxAcceleration;
            public float rotationSpeed;
            public float maxDotSpeedRotationAngle;
            public float maxDotRotationAngle;

            /// <summary>
            /// World size divided by cell size, rounded up. For example, worldSize 100 with
            /// cohesionRadius 3 gives cells of 2 and 50 cells per row, so 2500 cells in the grid.
            /// </summary>
            public int CohesionRowLength { get { return Mathf.CeilToInt(worldSize / RadiusToCellSize(cohesionRadius)); } }
            public int AlignmentRowLength { get { return Mathf.CeilToInt(worldSize / RadiusToCellSize(cohesionRadius)); } }
            public int SeparationRowLength { get { return Mathf.CeilToInt(worldSize / RadiusToCellSize(separationRadius)); } }
            public int InnerSeparationRowLength { get { return Mathf.CeilToInt(worldSize / RadiusToCellSize(innerSeparationRadius)); } }
        }

        /// <summary>
        /// Stores a copy of the constants; later edits to the caller's struct do not reach this
        /// system.
        /// </summary>
        public void Init(ref Constants constants)
        {
            this.constants = constants;
        }

        /// <summary>
        /// Allocates the grids from the current constants, sized row length squared, and the
        /// per-boid arrays from the capacity argument. The boid count seen in OnUpdate must not
        /// exceed that capacity, because the index arrays are indexed per boid.
        /// </summary>
        public override void OnCreateManager(int capacitys)
        {
            cellCohesionValue = new NativeArray<Vector2>(constants.CohesionRowLength * constants.CohesionRowLength, Allocator.Persistent);
            cellCohesionCount = new NativeArray<int>(constants.CohesionRowLength * constants.CohesionRowLength, Allocator.Persistent);

            cellAlignmentValue = new NativeArray<Vector2>(constants.AlignmentRowLength * constants.AlignmentRowLength, Allocator.Persistent);
            cellAlignmentCount = new NativeArray<int>(constants.AlignmentRowLength * constants.AlignmentRowLength, Allocator.Persistent);

            cellSeparationValue = new NativeArray<Vector2>(constants.SeparationRowLength * constants.SeparationRowLength, Allocator.Persistent);
            cellSeparationCount = new NativeArray<int>(constants.SeparationRowLength * constants.SeparationRowLength, Allocator.Persistent);

            cellInnerSeparationValue = new NativeArray<Vector2>(constants.InnerSeparationRowLength * constants.InnerSeparationRowLength, Allocator.Persistent);
            cellInnerSeparationCount = new NativeArray<int>(constants.InnerSeparationRowLength * constants.InnerSeparationRowLength, Allocator.Persistent);

            affections = new NativeArray<Vector2>(capacitys, Allocator.Persistent);

            cellCohesionIndex = new NativeArray<int>(capacitys, Allocator.Persistent);
            cellAlignmentIndex = new NativeArray<int>(capacitys, Allocator.Persistent);
            cellSeparationIndex = new NativeArray<int>(capacitys, Allocator.Persistent);
            cellInnerSeparationIndex = new NativeArray<int>(capacitys, Allocator.Persistent);
        }

        /// <summary>
        /// Gathers the shared arrays from the other systems, builds every job, and chains them as
        /// index, reset, count and sum, affections, then velocities. It returns the final handle;
        /// the boid arrays are written by the last job, so callers must depend on or complete this
        /// handle before touching them.
        /// </summary>
        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // The arrays come from other systems through the scene singleton and are passed
            // straight into the jobs, so those systems must keep them alive until the returned
            // handle completes.
            var targets = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();
            TargetAreaArrayData targetAreas;
            SceneSingletonBehaviour<SystemsManager>.Instance.TargetAreasSystem.GetDataArraysUnsafe(out targetAreas);
            ObstaclesMapArrayData obstacles;
            SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesMapSystem.GetDataArraysUnsafe(out obstacles);
            ZombieArrayData boids;
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out boids);

            // One index job per grid; they differ only in cell size, row length and output array.
            // All of them read the same boid positions.
            var calculateCellIndexJobC = new CalculateCellIndexJob
            {
                cellSize = RadiusToCellSize(constants.cohesionRadius),
                halfWorldSize = constants.worldSize * 0.5f,
                rowLength = constants.CohesionRowLength,
                position = boids.positions,
                cellIndex = cellCohesionIndex
            };

            // The alignment grid is built from cohesionRadius for its cell size, and its row
            // length uses the same radius.
            var calculateCellIndexJobA = new CalculateCellIndexJob
            {
                cellSize = RadiusToCellSize(constants.cohesionRadius),
                halfWorldSize = constants.worldSize * 0.5f,
                rowLength = constants.AlignmentRowLength,
                position = boids.positions,
                cellIndex = cellAlignmentIndex
            };

            var calculateCellIndexJobS = new CalculateCellIndexJob
            {
                cellSize = RadiusToCellSize(constants.separationRadius),
                halfWorldSize = constants.worldSize * 0.5f,
                rowLength = constants.SeparationRowLength,
                position = boids.positions,
                cellIndex = cellSeparationIndex
            };

            var calculateCellIndexJobI = new CalculateCellIndexJob
            {
                cellSize = RadiusToCellSize(constants.innerSeparationRadius),
                halfWorldSize = constants.worldSize * 0.5f,
                rowLength = constants.InnerSeparationRowLength,
                position = boids.positions,
                cellIndex = cellInnerSeparationIndex
            };

            //--------

            var resetNativeArrayByInexNearCohesionValuesJob = new ResetNativeArrayByInexNearJob<Vector2> { index = cellCohesionIndex, indexCount = boids.count, value = Vector2.zero, rowLength = constants.CohesionRowLength, source = cellCohesionValue, };
            // The reset jobs set back only the 3×3 neighbourhood of each boid's current cell
            // instead of clearing the whole grid. That covers every cell the count and sum jobs
            // below will touch this frame, so stale totals from last frame never leak in, and the
            // work scales with boid count rather than grid area.
            var resetNativeArrayByInexNearCohesionCountsJob = new ResetNativeArrayByInexNearJob<int> { index = cellCohesionIndex, indexCount = boids.count, value = 0, rowLength = constants.CohesionRowLength, source = cellCohesionCount };

            var resetNativeArrayByInexNearAlignmentValuesJob = new ResetNativeArrayByInexNearJob<Vector2> { index = cellAlignmentIndex, indexCount = boids.count, value = Vector2.zero, rowLength = constants.AlignmentRowLength, source = cellAlignmentValue };
            var resetNativeArrayByInexNearAlignmentCountsJob = new ResetNativeArrayByInexNearJob<int> { index = cellAlignmentIndex, indexCount = boids.count, value = 0, rowLength = constants.AlignmentRowLength, source = cellAlignmentCount };

            var resetNativeArrayByInexNearSeparationValuesJob = new ResetNativeArrayByInexNearJob<Vector2> { index = cellSeparationIndex, indexCount = boids.count, value = Vector2.zero, rowLength = constants.SeparationRowLength, source = cellSeparationValue };
            var resetNativeArrayByInexNearSeparationCountsJob = new ResetNativeArrayByInexNearJob<int> { index = cellSeparationIndex, indexCount = boids.count, value = 0, rowLength = constants.SeparationRowLength, source = cellSeparationCount };

            var resetNativeArrayByInexNearInnerSeparationValuesJob = new ResetNativeArrayByInexNearJob<Vector2> { index = cellInnerSeparationIndex, indexCount = boids.count, source = cellInnerSeparationValue, rowLength = constants.InnerSeparationRowLength, value = Vector2.zero, };
            var resetNativeArrayByInexNearInnerSeparationCountsJob = new ResetNativeArrayByInexNearJob<int> { index = cellInnerSeparationIndex, indexCount = boids.count, value = 0, rowLength = constants.InnerSeparationRowLength, source = cellInnerSeparationCount };

            //--------

            var calculateCellCountNearCohesionJob = new CalculateCellCountNearJob { cellIndex = cellCohesionIndex, count = boids.count, cellCount = cellCohesionCount, rowLength = constants.CohesionRowLength };
            // Each count job adds one to all nine cells around a boid's cell. A boid's own cell
            // therefore counts itself, so the count read back for it is at least 1.
            var calculateCellCountNearAlignmentJob = new CalculateCellCountNearJob { cellIndex = cellAlignmentIndex, count = boids.count, cellCount = cellAlignmentCount, rowLength = constants.AlignmentRowLength };
            var calculateCellCountNearSeparationJob = new CalculateCellCountNearJob { cellIndex = cellSeparationIndex, count = boids.count, cellCount = cellSeparationCount, rowLength = constants.SeparationRowLength };
            var calculateCellCountNearInnerSeparationJob = new CalculateCellCountNearJob { cellIndex = cellInnerSeparationIndex, count = boids.count, cellCount = cellInnerSeparationCount, rowLength = constants.InnerSeparationRowLength };

            // Cohesion and both separation grids sum positions; alignment sums headings.
            var calculateCellSummNearCohesionJob = new CalculateCellSummNearJob { cellIndex = cellCohesionIndex, count = boids.count, cellValue = boids.positions, cellSumm = cellCohesionValue, rowLength = constants.CohesionRowLength };
            var calculateCellSummNearAlignmentJob = new CalculateCellSummNearJob { cellIndex = cellAlignmentIndex, count = boids.count, cellValue = boids.headings, cellSumm = cellAlignmentValue, rowLength = constants.AlignmentRowLength };
            var calculateCellSummNearSeparationJob = new CalculateCellSummNearJob { cellIndex = cellSeparationIndex, count = boids.count, cellValue = boids.positions, cellSumm = cellSeparationValue, rowLength = constants.SeparationRowLength };
            var calculateCellSummNearInnerSeparationJob = new CalculateCellSummNearJob { cellIndex = cellInnerSeparationIndex, count = boids.count, cellValue = boids.positions, cellSumm = cellInnerSeparationValue, rowLength = constants.InnerSeparationRowLength };

            //-------

            var calculationNeighbourAffectionsJob = new CalculationNeighbourAffectionsJob
            {
                cellCohesionIndex = cellCohesionIndex,
                cellCohesionValue = cellCohesionValue,
                cellCohesionCount = cellCohesionCount,
                cohesionFactor = constants.cohesionFactor,

                cellAlignmentIndex = cellAlignmentIndex,
                cellAlignmentValue = cellAlignmentValue,
                cellAlignmentCount = cellAlignmentCount,
                alignmentFactor = constants.alignmentFactor,

                cellSeparationIndex = cellSeparationIndex,
                cellSeparationValue = cellSeparationValue,
                cellSeparationCount = cellSeparationCount,
                separationFactor = constants.separationFactor,

                cellInnerSeparationIndex = cellInnerSeparationIndex,
                cellInnerSeparationValue = cellInnerSeparationValue,
                cellInnerSeparationCount = cellInnerSeparationCount,
                innerSeparationFactor = constants.innerSeparationFactor,

                boidPosition = boids.positions,
                affections = affections,
            };

            //--------

            var calculationVelocitiesJob = new CalculationVelocitiesJob
            {
                targetFactor = constants.targetFactor,
                targetAreaFactor = constants.targetAreaFactor,
                collisionFactor = constants.collisionFactor,
                targetPredictedPositionFactor = constants.targetPredictedPositionFactor,

                maxObstaclesPerCell = obstacles.constants.maxObstaclesPerCell,
                obstacleCellSize = obstacles.constants.cellSize,
                obstacleWorldSize = obstacles.constants.worldSize,
                obstacleMapSize = obstacles.constants.MapSize,
                obstacleMultiMapSize = obstacles.constants.MultiMapSize,

                maxAcceleration = constants.maxAcceleration,
                rotationSpeed = Mathf.Deg2Rad * constants.rotationSpeed,
                maxDotSpeedRotationAngle = constants.maxDotSpeedRotationAngle,
                maxDotRotationAngle = constants.maxDotRotationAngle,

                deltaTime = Time.deltaTime,

                affections = affections,

                targetsCount = targets.Count,
                targetPositions = targets.Positions,
                targetSpeeds = targets.Speeds,
                targetDirections = targets.Headings,
                targetPriorities = targets.Priorities,

                targetAreasCount = targetAreas.count,
                targetAreasPositions = targetAreas.positions,
                targetAreasTargets = targetAreas.targets,
                targetAreasRadiusesSqr = targetAreas.radiusesSqr,

                obstacleMap = obstacles.obstacleMap,
                obstacleCountPerCell = obstacles.obstacleCountPerCell,

                boidsPosition = boids.positions,
                boidsDirection = boids.headings,
                boidsRealSpeeds = boids.speeds,
                boidsFreezings = boids.freezings,
                boidsSpeeds = boids.preferSpeeds,
                boidsRadiuses = boids.radiuses,
                boidsDistancesToTargetSqr = boids.distancesToTargetSqr,
                boidsSpeedMultiplier = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.SpeedMultiplier
            };

            // Stage 0: the four index jobs only read positions and write separate arrays, so all
            // of them hang off the incoming dependency and run in parallel.
            dependency = inputDeps;

            {
                // CombineDependencies is called in groups of up to three handles, so the fourth
                // handle is merged in a second call.
                var jobHandle = JobHandle.CombineDependencies(
                    calculateCellIndexJobC.Schedule(boids.count, 64, dependency),
                    calculateCellIndexJobA.Schedule(boids.count, 64, dependency),
                    calculateCellIndexJobS.Schedule(boids.count, 64, dependency)
                );

                jobHandle = JobHandle.CombineDependencies(jobHandle,
                    calculateCellIndexJobI.Schedule(boids.count, 64, dependency)
                );

                dependency = jobHandle;
            }
            //--------------------0
            {
                // Stage 1 waits for the cell indices because the reset jobs read them to know
                // which cells to clear. The value and count resets for one grid write different
                // arrays and can run side by side.
                var jobHandle = JobHandle.CombineDependencies(
                    resetNativeArrayByInexNearCohesionValuesJob.Schedule(dependency),
                    resetNativeArrayByInexNearCohesionCountsJob.Schedule(dependency)
                );

                var alignmentResetHandle = JobHandle.CombineDependencies(
                    resetNativeArrayByInexNearAlignmentValuesJob.Schedule(dependency),
                    resetNativeArrayByInexNearAlignmentCountsJob.Schedule(dependency)
                );

                var separationResetHandle = JobHandle.CombineDependencies(
                    resetNativeArrayByInexNearSeparationValuesJob.Schedule(dependency),
                    resetNativeArrayByInexNearSeparationCountsJob.Schedule(dependency)
                );

                var innerSeparationResetHandle = JobHandle.CombineDependencies(
                    resetNativeArrayByInexNearInnerSeparationValuesJob.Schedule(dependency),
                    resetNativeArrayByInexNearInnerSeparationCountsJob.Schedule(dependency)
                );


                jobHandle = JobHandle.CombineDependencies(jobHandle,
                    alignmentResetHandle,
                    separationResetHandle
                );

                jobHandle = JobHandle.CombineDependencies(jobHandle,
                    innerSeparationResetHandle
                );

                // Every reset must finish before any count or sum job starts; otherwise a reset
                // could overwrite freshly accumulated totals.
                dependency = jobHandle;
            }
            //--------------------1
            {
                // Stage 2: count and sum jobs write eight distinct arrays and only read the index
                // arrays, so all eight share the same dependency.
                var countsHandle = JobHandle.CombineDependencies(
                    calculateCellCountNearCohesionJob.Schedule(dependency),
                    calculateCellCountNearAlignmentJob.Schedule(dependency),
                    calculateCellCountNearSeparationJob.Schedule(dependency)
                );

                countsHandle = JobHandle.CombineDependencies(countsHandle,
                    calculateCellCountNearInnerSeparationJob.Schedule(dependency)
                );

                var sumsHandle = JobHandle.CombineDependencies(
                    calculateCellSummNearCohesionJob.Schedule(dependency),
                    calculateCellSummNearAlignmentJob.Schedule(dependency),
                    calculateCellSummNearSeparationJob.Schedule(dependency)
                );

                sumsHandle = JobHandle.CombineDependencies(sumsHandle,
                    calculateCellSummNearInnerSeparationJob.Schedule(dependency)
                );

                // The affection job reads both counts and sums, so it waits on both groups.
                dependency = JobHandle.CombineDependencies(countsHandle, sumsHandle);
            }
            //--------------------2
            {
                // Stage 3 runs in parallel per boid, in batches of 64.
                dependency = calculationNeighbourAffectionsJob.Schedule(boids.count, 64, dependency);
            }
            //--------------------3
            {
                // Stage 4 reads the affections and overwrites boid positions and headings. It must
                // follow stage 3, which also reads positions.
                dependency = calculationVelocitiesJob.Schedule(boids.count, 64, dependency);
            }
            // Returned so the caller can chain or complete it; nothing here waits on it.
            return dependency;
        }

        /// <summary>
        /// Frees every array allocated in OnCreateManager. Any job still using them must be
        /// complete before this runs.
        /// </summary>
        public override void OnDestroyManager()
        {
            affections.Dispose();

            cellCohesionIndex.Dispose();
            cellCohesionValue.Dispose();
            cellCohesionCount.Dispose();

            cellAlignmentIndex.Dispose();
            cellAlignmentValue.Dispose();
            cellAlignmentCount.Dispose();

            cellSeparationIndex.Dispose();
            cellSeparationValue.Dispose();
            cellSeparationCount.Dispose();

            cellInnerSeparationIndex.Dispose();
            cellInnerSeparationValue.Dispose();
            cellInnerSeparationCount.Dispose();
        }

        // job
        private struct CalculateCellIndexJob : IJobParallelFor
        {
            [ReadOnly] public NativeArray<Vector2> position;
            public float cellSize;
            public float halfWorldSize;
            public int rowLength;
            [WriteOnly] public NativeArray<int> cellIndex;

            /// <summary>
            /// Maps a position to a flat cell index, with the row from y and the column from x,
            /// both shifted by half the world size so the world centre sits mid-grid. For example,
            /// with halfWorldSize 50, cellSize 2 and rowLength 50, the point (1, -3) gives row
            /// ceil(47/2)=24 and column ceil(51/2)=26, so index 24*50+26=1226.
            /// </summary>
            public void Execute(int index)
            {
                Vector2 point = position[index];

                cellIndex[index] = Mathf.CeilToInt((halfWorldSize + point.y) / cellSize) * rowLength + Mathf.CeilToInt((halfWorldSize + point.x) / cellSize);
            }
        }

        private struct CalculateCellCountJob : IJob
        {
            [ReadOnly] public NativeArray<int> cellIndex;
            public int count;
            public NativeArray<int> cellCount;

            public void Execute()
            {
                for (int i = 0; i < count; i++)
                {
                    int index = cellIndex[i];
                    cellCount[index] = cellCount[index] + 1;
                }
            }
        }

        /// <summary>
        /// Runs as a single job because several boids can hit the same cell, and the increments
        /// would otherwise race.
        /// </summary>
        private struct CalculateCellCountNearJob : IJob
        {
            [ReadOnly] public NativeArray<int> cellIndex;
            public int count;
            public int rowLength;
            public NativeArray<int> cellCount;

            public void Execute()
            {
                for (int i = 0; i < count; i++)
                {
                    int cell = cellIndex[i];

                    for (int x = -1; x < 2; x++)
                        for (int y = -1; y < 2; y++)
                        {
                            // The x loop steps one row up or down and the y loop steps one column,
                            // so the nine indices form the 3×3 block around the boid's cell in the
                            // flat grid.
                            int index = cell + rowLength * x + y;
                            cellCount[index] = cellCount[index] + 1;
                        }
                }
            }
        }

        private struct CalculateCellSummJob : IJob
        {
            [ReadOnly] public NativeArray<int> cellIndex;
            public int count;
            [ReadOnly] public NativeArray<Vector2> cellValue;
            public NativeArray<Vector2> cellSumm;

            public void Execute()
            {
                for (int i = 0; i < count; i++)
                {
                    int index = cellIndex[i];
                    cellSumm[index] = cellSumm[index] + cellValue[i];
                }
            }
        }

        /// <summary>
        /// Scatters each boid's value into the nine cells around its own. Reading a cell afterwards
        /// yields the sum over all boids in that cell's 3×3 neighbourhood, including the boid
        /// itself.
        /// </summary>
        private struct CalculateCellSummNearJob : IJob
        {
            [ReadOnly] public NativeArray<int> cellIndex;
            public int count;
            [ReadOnly] public NativeArray<Vector2> cellValue;
            public int rowLength;
            public NativeArray<Vector2> cellSumm;

            public void Execute()
            {
                for (int i = 0; i < count; i++)
                {
                    Vector2 value = cellValue[i];
                    int cell = cellIndex[i];

                    for (int x = -1; x < 2; x++)
                        for (int y = -1; y < 2; y++)
                        {
                            int index = cell + rowLength * x + y;
                            cellSumm[index] = cellSumm[index] + value;
                        }
                }
            }
        }

        /// <summary>
        /// Generic so one job can clear either a Vector2 sum grid or an int count grid. It writes
        /// the same value into each cell of every indexed boid's 3×3 block, and overlapping blocks
        /// simply get written more than once.
        /// </summary>
        public struct ResetNativeArrayByInexNearJob<T> : IJob where T : struct
        {
            [ReadOnly] public NativeArray<int> index;
            public int indexCount;
            public T value;
            public int rowLength;
            public NativeArray<T> source;

            public void Execute()
            {
                for (int i = 0; i < indexCount; i++)
                {
                    int cell = index[i];

                    for (int x = -1; x < 2; x++)
                        for (int y = -1; y < 2; y++)
                        {
                            int sourceIndex = cell + rowLength * x + y;
                            source[sourceIndex] = value;
                        }
                }
            }
        }

        // job
        private struct CalculationNeighbourAffectionsJob : IJobParallelFor
        {
            [ReadOnly] public NativeArray<int> cellCohesionIndex;
            [ReadOnly] public NativeArray<Vector2> cellCohesionValue;
            [ReadOnly] public NativeArray<int> cellCohesionCount;
            public float cohesionFactor;

            [ReadOnly] public NativeArray<int> cellAlignmentIndex;
            [ReadOnly] public NativeArray<Vector2> cellAlignmentValue;
            [ReadOnly] public NativeArray<int> cellAlignmentCount;
            public float alignmentFactor;

            [ReadOnly] public NativeArray<int> cellSeparationIndex;
            [ReadOnly] public NativeArray<Vector2> cellSeparationValue;
            [ReadOnly] public NativeArray<int> cellSeparationCount;
            public float separationFactor;

            [ReadOnly] public NativeArray<int> cellInnerSeparationIndex;
            [ReadOnly] public NativeArray<Vector2> cellInnerSeparationValue;
            [ReadOnly] public NativeArray<int> cellInnerSeparationCount;
            public float innerSeparationFactor;

            [ReadOnly] public NativeArray<Vector2> boidPosition;

            [WriteOnly] public NativeArray<Vector2> affections;

            /// <summary>
            /// Each pull is a unit vector scaled by its factor. A zero vector stays zero after
            /// normalized, so a boid with no other neighbours gets no cohesion pull.
            /// </summary>
            public void Execute(int boidIndex)
            {
                var currentboidPosition = boidPosition[boidIndex];

                var coheringCellIndex = cellCohesionIndex[boidIndex];
                // The sum over the count is the mean position of nearby boids. The count is at
                // least 1 because the boid counted itself in its own cell.
                var coheringPoint = cellCohesionValue[coheringCellIndex] / cellCohesionCount[coheringCellIndex];
                coheringPoint = coheringPoint - currentboidPosition;
                coheringPoint = coheringPoint.normalized * cohesionFactor;

                var aligningCellIndex = cellAlignmentIndex[boidIndex];
                // Mean heading of nearby boids, used as a direction; it is not compared with the
                // boid's own heading.
                var aligningPoint = cellAlignmentValue[aligningCellIndex] / cellAlignmentCount[aligningCellIndex];
                aligningPoint = aligningPoint.normalized * alignmentFactor;

                var separatingCellIndex = cellSeparationIndex[boidIndex];
                // Points from the neighbourhood's mean position toward the boid, pushing it away
                // from crowding.
                var separatingPoint = currentboidPosition - (cellSeparationValue[separatingCellIndex] / cellSeparationCount[separatingCellIndex]);
                separatingPoint = separatingPoint.normalized * separationFactor;

                var innerSeparatingCellIndex = cellInnerSeparationIndex[boidIndex];
                var innerSeparatingPoint = currentboidPosition - (cellInnerSeparationValue[innerSeparatingCellIndex] / cellInnerSeparationCount[innerSeparatingCellIndex]);
                innerSeparatingPoint = innerSeparatingPoint.normalized * innerSeparationFactor;

                // The four pulls are added without any clamp, so their combined length can reach
                // the sum of the four factors.
                affections[boidIndex] = coheringPoint + separatingPoint + innerSeparatingPoint + aligningPoint;
            }


        }
        // job
        private struct CalculationVelocitiesJob : IJobParallelFor
        {
            public float targetFactor;
            public float targetPredictedPositionFactor;

            public float targetAreaFactor;
            public float collisionFactor;
            public int maxObstaclesPerCell;
            public float obstacleCellSize;
            public float obstacleWorldSize;
            public int obstacleMapSize;
            public int obstacleMultiMapSize;

            public float maxAcceleration;
            public float rotationSpeed;
            public float maxDotSpeedRotationAngle;
            public float maxDotRotationAngle;
            public float deltaTime;

            [ReadOnly] public NativeArray<Vector2> targetAreasPositions;
            [ReadOnly] public NativeArray<Vector2> targetAreasTargets;
            [ReadOnly] public NativeArray<float> targetAreasRadiusesSqr;
            public int targetAreasCount;

            [ReadOnly] public NativeArray<Vector2> targetPositions;
            [ReadOnly] public NativeArray<float> targetSpeeds;
            [ReadOnly] public NativeArray<Vector2> targetDirections;
            [ReadOnly] public NativeArray<ZombieTargetPriority> targetPriorities;
            public int targetsCount;

            [ReadOnly] public NativeArray<ObstacleCell> obstacleMap;
            [ReadOnly] public NativeArray<int> obstacleCountPerCell;

            [ReadOnly] public NativeArray<Vector2> affections;

            public float boidsSpeedMultiplier;
            [ReadOnly] public NativeArray<float> boidsFreezings;
            [ReadOnly] public NativeArray<float> boidsSpeeds;
            [ReadOnly] public NativeArray<float> boidsRadiuses;

            public NativeArray<Vector2> boidsPosition;
            public NativeArray<Vector2> boidsDirection;
            public NativeArray<float> boidsRealSpeeds;
            [WriteOnly] public NativeArray<float> boidsDistancesToTargetSqr;

            /// <summary>
            /// Picks a target (an area first, otherwise the best target), adds a seek pull and one
            /// obstacle push to the neighbour affection, then limits turn rate and speed change
            /// before moving the boid one frame.
            /// </summary>
            public void Execute(int boidIndex)
            {
                Vector2 currentBoidPosition = boidsPosition[boidIndex];
                Vector2 currentBoidDirection = boidsDirection[boidIndex];

                // An area only applies when the boid is inside its radius; among such areas, the
                // nearest wins. Because of the <= test, a tie goes to the later index.
                int areaIndex = -1;
                float minAreaDistanceSqr = float.MaxValue;
                for (int i = 0; i < targetAreasCount; i++)
                {
                    Vector2 directionToTarget = targetAreasPositions[i] - currentBoidPosition;

                    var distanceToTargetSqr = directionToTarget.sqrMagnitude;
                    if (distanceToTargetSqr <= targetAreasRadiusesSqr[i] && distanceToTargetSqr <= minAreaDistanceSqr)
                    {
                        minAreaDistanceSqr = distanceToTargetSqr;
                        areaIndex = i;
                    }
                }

                // A point target is only looked for when the boid is inside no area.
                int targetIndex = -1;
                if (areaIndex < 0)
                {
                    float minTargetDistanceSqr = float.MaxValue;
                    // The best target has the highest priority, and within that priority it is the
                    // closest. Starting at Low with distance MaxValue means the first Low target
                    // always takes the slot.
                    ZombieTargetPriority lastPriority = ZombieTargetPriority.Low;
                    for (int i = 0; i < targetsCount; i++)
                    {
                        Vector2 directionToTarget = targetPositions[i] - currentBoidPosition;
                        var distanceToTargetSqr = directionToTarget.sqrMagnitude;
                        if (targetPriorities[i] == lastPriority)
                        {
                            if (distanceToTargetSqr < minTargetDistanceSqr)
                            {
                                minTargetDistanceSqr = distanceToTargetSqr;
                                targetIndex = i;
                                lastPriority = targetPriorities[i];
                            }
                        }
                        else if (targetPriorities[i] > lastPriority)
                        {
                            // A higher priority replaces the current choice whatever its distance,
                            // and resets the distance baseline.
                            minTargetDistanceSqr = distanceToTargetSqr;
                            targetIndex = i;
                            lastPriority = targetPriorities[i];
                        }
                    }

                    // With no target chosen, area 0 is used even though the boid is outside it.
                    // This requires at least one target area whenever no target is picked.
                    if (targetIndex < 0)
                    {
                        areaIndex = 0;
                    }
                }

                // The stored squared distance uses the target's current position, not the
                // predicted one computed below.
                Vector2 directionToTargetNormalized = areaIndex < 0 ? targetPositions[targetIndex] - currentBoidPosition : targetAreasTargets[areaIndex] - currentBoidPosition;
                boidsDistancesToTargetSqr[boidIndex] = directionToTargetNormalized.sqrMagnitude;
                // For point targets, the boid aims ahead along the target's heading by speed ×
                // deltaTime × targetPredictedPositionFactor. For example, speed 4, dt 0.02 and
                // factor 10 lead the target by 0.8 units.
                directionToTargetNormalized = areaIndex < 0 ? (targetPositions[targetIndex] + targetDirections[targetIndex] * targetPredictedPositionFactor * targetSpeeds[targetIndex] * deltaTime) - currentBoidPosition : targetAreasTargets[areaIndex] - currentBoidPosition;
                directionToTargetNormalized = directionToTargetNormalized.normalized * (areaIndex < 0 ? targetFactor : targetAreaFactor);

                // Cell coordinates are floored from the world position offset by half the obstacle
                // world size. Here the value taken from y is used as the row.
                int obstacleCellX = Mathf.FloorToInt((obstacleWorldSize * 0.5f + currentBoidPosition.y) / obstacleCellSize);
                int obstacleCellY = Mathf.FloorToInt((obstacleWorldSize * 0.5f + currentBoidPosition.x) / obstacleCellSize);

                // Each cell owns maxObstaclesPerCell consecutive slots, and obstacleMultiMapSize
                // slots make one row. The entries for this cell start at that offset, and
                // obstacleCountPerCell says how many are filled.
                int obstacleMapIndex = obstacleCellX * obstacleMultiMapSize + (obstacleCellY * maxObstaclesPerCell);
                int obstacleCount = obstacleCountPerCell[obstacleCellX * obstacleMapSize + obstacleCellY];

                Vector2 obstacleAvoidance = Vector2.zero;
                var boidRadius = boidsRadiuses[boidIndex];
                // Only the first obstacle overlapping the boid's radius counts; its unit push away
                // is scaled by collisionFactor, and the remaining obstacles are skipped.
                for (int index = 0; index < obstacleCount; index++)
                {
                    var obstacleData = obstacleMap[obstacleMapIndex + index];
                    var difference = currentBoidPosition - obstacleData.position;
                    var range = boidRadius + obstacleData.radius;

                    if (difference.sqrMagnitude < range * range)
                    {
                        obstacleAvoidance = difference.normalized;
                        break;
                    }
                }

                // The raw steering adds the neighbour pulls, the seek pull and the obstacle push.
                Vector2 newBoidDirection_raw = affections[boidIndex] + directionToTargetNormalized + (obstacleAvoidance * collisionFactor);

                // Adding the steering to the current heading before normalising means small
                // steering only nudges the heading.
                Vector2 newBoidDirection = currentBoidDirection + newBoidDirection_raw;
                newBoidDirection.Normalize();

                float dot = Vector2.Dot(currentBoidDirection, newBoidDirection);

                // Speed scales with how closely the desired heading matches the current one. For
                // example, maxDotSpeedRotationAngle 0.5 gives minDot 0.5, so dot 1 gives full
                // speed, dot 0.75 gives half, and dot 0.5 or less gives zero.
                float minDot = 1f - maxDotSpeedRotationAngle;
                // Taking the minimum with the last speed plus deltaTime × maxAcceleration caps how
                // fast speed can rise. A drop in speed is applied at once.
                float speed = Mathf.Min(boidsSpeeds[boidIndex] * boidsSpeedMultiplier * Mathf.Max(0, (dot - minDot) / (1f - minDot)), boidsRealSpeeds[boidIndex] + deltaTime * maxAcceleration);

                // When dot is at or above 1 - maxDotRotationAngle, the ratio is 1 and the step is
                // deltaTime × rotationSpeed. Sharper turns shrink it: with threshold 0.8 and dot
                // 0.5, the ratio is 0.201/0.501 ≈ 0.40. The 1.001 keeps the denominator non-zero
                // at dot 1.
                float newBoidDirectionInterpolator = ((1.001f - Mathf.Max(dot, 1f - maxDotRotationAngle)) / (1.001f - dot)) * deltaTime * rotationSpeed;
                // Vector2.Lerp clamps its parameter to 0–1, so a large rotationSpeed × deltaTime
                // snaps straight to the new heading.
                newBoidDirection = Vector2.Lerp(currentBoidDirection, newBoidDirection, newBoidDirectionInterpolator);
                newBoidDirection.Normalize();

                boidsDirection[boidIndex] = newBoidDirection;

                // The freezing value scales only this frame's displacement; the speed stored below
                // is not scaled by it.
                var newPosition = currentBoidPosition + (newBoidDirection * speed * boidsFreezings[boidIndex] * deltaTime);

                boidsPosition[boidIndex] = newPosition;
                // Saved as the base for next frame's acceleration cap.
                boidsRealSpeeds[boidIndex] = speed;
            }
        }
    }
}
