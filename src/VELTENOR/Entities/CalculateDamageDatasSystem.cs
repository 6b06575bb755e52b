/*
 * Turns area damages and projectiles into per-receiver damage records each frame, using Unity
 * jobs. Area damages are first sorted into a fixed square grid, where each cell holds up to
 * maxDamagePerCell entries, and each receiver then checks only the bucket of the cell it stands
 * in. The grid is shared by three receiver sets: zombie targets, zombies and static units. Each
 * set runs an area pass against the grid, then a projectile pass that tests every projectile and
 * marks the ones that hit as collided. Init must supply the grid constants before OnCreateManager
 * sizes the persistent grid arrays from them, and OnDestroyManager frees those arrays.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace VELTENOR.Entities
{
	public class CalculateDamageDatasSystem : SystemBase
	{
		/// <summary>
		/// Grid settings for a square world of side worldSize centred on the origin. Example:
		/// worldSize 100 and cellSize 10 give MapSize 10, and with maxDamagePerCell 4 MultiMapSize
		/// is 40, the number of slots in one grid row.
		/// </summary>
		[System.Serializable]
		public struct Constants
		{
			public float cellSize;
			public float worldSize;
			public int maxDamagePerCell;

			/// <summary>
			/// Rounds up, so a world that is not a multiple of cellSize still gets a partial last
			/// cell: worldSize 105 and cellSize 10 give 11 cells per side.
			/// </summary>
			public int MapSize => Mathf.CeilToInt(worldSize / cellSize);
			public int MultiMapSize => MapSize * maxDamagePerCell;
		}

		/// <summary>
		/// Copied in Init and read both when sizing the grid arrays and when filling every job.
		/// </summary>
		private Constants constants;
		/// <summary>
		/// Flat row-major grid of damage slots: each row holds MapSize cells, and each cell owns
		/// maxDamagePerCell consecutive slots. Only the first damageCountPerCell entries of a cell
		/// are valid for the current frame.
		/// </summary>
		private NativeArray<DamageCell> damageMap;
		/// <summary>
		/// Number of filled slots per cell, indexed row * MapSize + column, and cleared to zero
		/// before each refill.
		/// </summary>
		private NativeArray<int> damageCountPerCell;

		/// <summary>
		/// Must run before OnCreateManager, because the grid array sizes are derived from these
		/// values.
		/// </summary>
		public void Init(ref Constants constants)
		{
			this.constants = constants;
		}

		public override void OnCreateManager(int capacitys)
		{
			// With the example constants this is 40 * 10 = 400 slots: ten rows of ten cells, four
			// slots each.
			this.damageMap = new NativeArray<DamageCell>(constants.MultiMapSize * constants.MapSize, Allocator.Persistent);
			// One counter per cell, 100 with the example constants.
			this.damageCountPerCell = new NativeArray<int>(constants.MapSize * constants.MapSize, Allocator.Persistent);
		}

		/// <summary>
		/// Collects the current data views from the other systems and builds the job chain: map
		/// rebuild, then area damage per receiver set, then projectile damage per set. With neither
		/// damages nor projectiles, nothing is scheduled and the input handle is returned
		/// unchanged.
		/// </summary>
		public override JobHandle OnUpdate(JobHandle inputDeps)
		{
			DamageArrayData damageArray;
			SystemsManager.Instance.DamageSystem.GetDataArraysUnsafe(out damageArray);
			ProjectileArrayData projectileArray;
			SystemsManager.Instance.ProjectilesSystem.GetDataArraysUnsafe(out projectileArray);

			var targetsDataArray = (IDamageReceiverArrayData)SystemsManager.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();
			ZombieArrayData zombieArray;
			SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out zombieArray);
			var zombiesDataArray = (IDamageReceiverArrayData)zombieArray;
			StaticUnitArrayData staticUnitArray;
			SystemsManager.Instance.StaticUnitsSystem.GetDataArraysUnsafe(out staticUnitArray);
			var staticUnitsDataArray = (IDamageReceiverArrayData)staticUnitArray;

			// The map rebuild and the area passes check the damage count themselves, so
			// projectiles alone still get their passes.
			if (damageArray.count > 0 || projectileArray.count > 0)
			{
				var updateDamageMapHandle = ScheduleUpdateDamageMap(inputDeps, ref damageArray);

				// The three area passes only read the grid and each writes a different receiver
				// set. They therefore depend on the map rebuild alone and may run side by side.
				var attackTargetsHandle = ScheduleDamage(updateDamageMapHandle, ref targetsDataArray, ref damageArray);
				var attackZombiesHandle = ScheduleDamage(updateDamageMapHandle, ref zombiesDataArray, ref damageArray);
				var attackStaticUnitsHandle = ScheduleDamage(updateDamageMapHandle, ref staticUnitsDataArray, ref damageArray);

				// Each projectile pass waits for the area pass of the same receiver set, because
				// both write that set's DamageDatas. When there are no area damages, the handle it
				// waits on is inputDeps itself.
				var attackTargetsWithProjectilesHandle = ScheduleProjectileDamage(attackTargetsHandle, ref targetsDataArray, ref projectileArray);
				var attackZombiesWithProjectilesHandle = ScheduleProjectileDamage(attackZombiesHandle, ref zombiesDataArray, ref projectileArray);
				var attackStaticUnitsWithProjectilesHandle = ScheduleProjectileDamage(attackStaticUnitsHandle, ref staticUnitsDataArray, ref projectileArray);

				// The returned handle covers all three projectile passes, and through them the map
				// rebuild and the area passes.
				return JobHandle.CombineDependencies(attackTargetsWithProjectilesHandle, attackZombiesWithProjectilesHandle, attackStaticUnitsWithProjectilesHandle);
			}
			return inputDeps;
		}

		public override void OnDestroyManager()
		{
			this.damageMap.Dispose();
			this.damageCountPerCell.Dispose();
		}

		/// <summary>
		/// Snapshot of one area damage, copied into every grid cell its radius reaches.
		/// </summary>
		struct DamageCell
		{
			public Vector2 position;
			public float radius;
			public float value; // урон
			public float poison; // яд
			public float height;
			public CollisionLayer collisionLayer;
			public CollisionLayer dealerLayer;
		}

		/// <summary>
		/// Clears the counters in parallel, then refills the grid in one single-threaded job. With
		/// no damages nothing is reset, but the area passes are skipped in that case too, so stale
		/// counts are not read.
		/// </summary>
		private JobHandle ScheduleUpdateDamageMap(JobHandle inputDeps, ref DamageArrayData damageData)
		{
			if (damageData.count > 0)
			{
				var resetDamageCountPerCellJob = new ResetNativeArrayJob<int>() { source = this.damageCountPerCell, value = 0 };
				var updateDamageMapJob = new UpdateDamageMapJob()
				{
					maxDamagePerCell = constants.maxDamagePerCell,
					cellSize = constants.cellSize,
					worldSize = constants.worldSize,
					mapSize = constants.MapSize,
					multiMapSize = constants.MultiMapSize,

					damagesCount = damageData.count,
					damagePositions = damageData.positions,
					damageRadiuses = damageData.radiuses,
					damageValues = damageData.damages,
					damagePoisons = damageData.poisons,
					damageHeights = damageData.heights,
					damageCollisionsLayers = damageData.collisionsLayers,
					damageDealersLayers = damageData.dealersLayers,
					damageMap = this.damageMap,
					damageCountPerCell = this.damageCountPerCell,
				};

				var updateDamageMapHandle = resetDamageCountPerCellJob.Schedule(this.damageCountPerCell.Length, 1024, inputDeps);
				// The fill job waits for the reset so that every cell starts counting at slot
				// zero.
				updateDamageMapHandle = updateDamageMapJob.Schedule(updateDamageMapHandle);
				return updateDamageMapHandle;
			}
			return inputDeps;
		}

		/// <summary>
		/// Schedules one CalculateDamageJob call per receiver in batches of 64, and is skipped when
		/// either side is empty.
		/// </summary>
		private JobHandle ScheduleDamage(JobHandle inputDeps, ref IDamageReceiverArrayData receiverData, ref DamageArrayData damageData)
		{
			if (receiverData.Count > 0 && damageData.count > 0)
			{
				var calculateDamageJob = new CalculateDamageJob()
				{
					maxDamagePerCell = constants.maxDamagePerCell,
					cellSize = constants.cellSize,
					worldSize = constants.worldSize,
					mapSize = constants.MapSize,
					multiMapSize = constants.MultiMapSize,

					targetPositions = receiverData.Positions,
					targetRadiuses = receiverData.Radiuses,
					targetDamageDatas = receiverData.DamageDatas,
					targetCollisionsLayers = receiverData.CollisionsLayers,

					damageMap = this.damageMap,
					damageCountPerCell = this.damageCountPerCell,
				};

				return calculateDamageJob.Schedule(receiverData.Count, 64, inputDeps);
			}
			return inputDeps;
		}

		/// <summary>
		/// Schedules a test of every receiver against every projectile, without the grid, and is
		/// skipped when either side is empty.
		/// </summary>
		private JobHandle ScheduleProjectileDamage(JobHandle inputDeps, ref IDamageReceiverArrayData receiverData, ref ProjectileArrayData damageData)
		{
			if (receiverData.Count > 0 && damageData.count > 0)
			{
				var calculateProjectileDamageJob = new CalculateProjectileDamageJob()
				{
					targetsCount = receiverData.Count,
					targetPositions = receiverData.Positions,
					targetRadiuses = receiverData.Radiuses,
					targetDamageDatas = receiverData.DamageDatas,
					targetCollisionsLayers = receiverData.CollisionsLayers,
					targetHashes = receiverData.Hashes,

					projectilesCount = damageData.count,
					projectilePositions = damageData.positions,
					projectileHeadings = damageData.headings,
					projectileRadiuses = damageData.radiuses,
					projectileDamageValues = damageData.damages,
					projectileFreezings = damageData.freezings,
					projectilePoisons = damageData.poisons,
					weaponTypes = damageData.weaponTypes,
					projectileTypes = damageData.projectileTypes,
					projectileHeights = damageData.heights,
					projectileStates = damageData.states,
					projectileCollisionsLayers = damageData.collisionsLayers,
					projectileTargetHashes = damageData.lastTargetsHashes,
					projectileDealersLayers = damageData.dealersLayers,
					projectileHitsLayers = damageData.hitsLayers,
				};

				return calculateProjectileDamageJob.Schedule(receiverData.Count, 64, inputDeps);
			}
			return inputDeps;
		}

		/// <summary>
		/// Runs as a single IJob because it reads and then increments the per-cell counters;
		/// parallel writers covering the same cell would overwrite each other's slots.
		/// </summary>
		private struct UpdateDamageMapJob : IJob
		{
			public int maxDamagePerCell;
			public float cellSize;
			public float worldSize;
			public int mapSize;
			public int multiMapSize;

			public int damagesCount;
			[ReadOnly] public NativeArray<Vector2> damagePositions;
			[ReadOnly] public NativeArray<float> damageRadiuses;
			[ReadOnly] public NativeArray<float> damageValues;
			[ReadOnly] public NativeArray<float> damagePoisons;
			[ReadOnly] public NativeArray<float> damageHeights;
			[ReadOnly] public NativeArray<CollisionLayer> damageCollisionsLayers;
			[ReadOnly] public NativeArray<CollisionLayer> damageDealersLayers;

			public NativeArray<DamageCell> damageMap;
			public NativeArray<int> damageCountPerCell;

			public void Execute()
			{
				for (int damageIndex = 0; damageIndex < damagesCount; damageIndex++)
				{
					var damageCell = new DamageCell()
					{
						position = damagePositions[damageIndex],
						radius = damageRadiuses[damageIndex],
						value = damageValues[damageIndex],
						poison = damagePoisons[damageIndex],
						height = damageHeights[damageIndex],
						collisionLayer = damageCollisionsLayers[damageIndex],
						dealerLayer = damageDealersLayers[damageIndex]
					};

					// The world is centred on the origin, so the half size is added to move
					// coordinates into 0..worldSize before dividing. Example: worldSize 100,
					// cellSize 10 and y = 3 give FloorToInt(5.3) = 5.
					int row = Mathf.FloorToInt((worldSize * 0.5f + damageCell.position.y) / cellSize);
					int column = Mathf.FloorToInt((worldSize * 0.5f + damageCell.position.x) / cellSize);
					// Number of cells the radius can reach on each side, rounded up. Example:
					// radius 12 and cellSize 10 give size 2, so a 5 by 5 block around the centre
					// cell receives the damage.
					int size = Mathf.CeilToInt(damageCell.radius / cellSize);

					for (int x = -size; x <= size; x++)
					{
						for (int y = -size; y <= size; y++)
						{
							// Cells outside the grid are skipped; the per-cell count is not
							// clamped, so there must be no more than maxDamagePerCell damages in
							// any cell.
							if (row + y < 0 || row + y >= mapSize || column + x < 0 || column + x >= mapSize) continue;
							// Example with the constants above: row 5 and column 3 give slot base
							// 5 * 40 + 3 * 4 = 212 and counter index 5 * 10 + 3 = 53. The damage
							// is stored at slot 212 plus that cell's current count.
							int offset = (row + y) * multiMapSize + (column + x) * maxDamagePerCell;
							int offsetIndex = (row + y) * mapSize + column + x;
							int index = damageCountPerCell[offsetIndex];

							damageMap[offset + index] = damageCell;
							damageCountPerCell[offsetIndex] = index + 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// For each receiver, reads only the bucket of the cell that contains its centre. Damages
		/// reach neighbouring receivers through the spread done in UpdateDamageMapJob.
		/// </summary>
		private struct CalculateDamageJob : IJobParallelFor
		{
			public int maxDamagePerCell;
			public float cellSize;
			public float worldSize;
			public int mapSize;
			public int multiMapSize;

			[ReadOnly] public NativeArray<Vector2> targetPositions;
			[ReadOnly] public NativeArray<float> targetRadiuses;
			[ReadOnly] public NativeArray<CollisionLayer> targetCollisionsLayers;
			public NativeArray<DamageData> targetDamageDatas;

			[ReadOnly] public NativeArray<DamageCell> damageMap;
			[ReadOnly] public NativeArray<int> damageCountPerCell;

			public void Execute(int targetIndex)
			{
				// targetData is a local copy, and results reach the array only through the write
				// at the end.
				var targetData = targetDamageDatas[targetIndex];
				var position = targetPositions[targetIndex];
				var radius = targetRadiuses[targetIndex];
				var collisionLayer = targetCollisionsLayers[targetIndex];

				var row = Mathf.FloorToInt((worldSize * 0.5f + position.y) / cellSize);
				var column = Mathf.FloorToInt((worldSize * 0.5f + position.x) / cellSize);

				int offset = row * multiMapSize + column * maxDamagePerCell;
				int count = damageCountPerCell[row * mapSize + column];

				for (var i = 0; i < count; i++)
				{
					var damage = damageMap[offset + i];
					// Layers are bit flags, and a damage applies only when it shares at least one
					// bit with the receiver.
					if ((collisionLayer & damage.collisionLayer) != 0)
					{
						var direction = position - damage.position;
						var sqrDistance = direction.sqrMagnitude;
						var radiusSum = radius + damage.radius;
						// The circles overlap when the squared distance is below the squared
						// radius sum, which avoids a square root. Example: radii 1 and 2 at
						// distance 2.5 give 6.25 < 9, a hit.
						if (sqrDistance < radiusSum * radiusSum)
						{
							direction.Normalize();
							// Damage values add up, poison keeps the strongest value and dealer
							// layers are merged. Position, direction and height come from the last
							// damage matched.
							targetData.attacksCount += 1;
							targetData.damage += damage.value;
							// The hit point lies on the receiver's edge facing the damage centre,
							// since direction points from the damage towards the receiver.
							targetData.position = position - direction * radius;
							targetData.direction = direction;
							targetData.height = damage.height;
							targetData.poison = Mathf.Max(targetData.poison, damage.poison);
							targetData.dealerLayer = targetData.dealerLayer | damage.dealerLayer;
						}
					}
				}
				// Written back only when the count is above zero, so a receiver that was never hit
				// keeps its record untouched.
				if (targetData.attacksCount > 0)
				{
					targetDamageDatas[targetIndex] = targetData;
				}
			}
		}

		/// <summary>
		/// For each receiver, scans all projectiles. A projectile counts only if its layers match,
		/// it is still Idle, and its last recorded target is not this receiver.
		/// </summary>
		private struct CalculateProjectileDamageJob : IJobParallelFor
		{
			public int targetsCount;
			[ReadOnly] public NativeArray<Vector2> targetPositions;
			[ReadOnly] public NativeArray<float> targetRadiuses;
			[ReadOnly] public NativeArray<CollisionLayer> targetCollisionsLayers;
			[ReadOnly] public NativeArray<int> targetHashes;
			public NativeArray<DamageData> targetDamageDatas;

			public int projectilesCount;
			[ReadOnly] public NativeArray<Vector2> projectilePositions;
			[ReadOnly] public NativeArray<Vector2> projectileHeadings;
			[ReadOnly] public NativeArray<float> projectileRadiuses;
			[ReadOnly] public NativeArray<float> projectileDamageValues;
			[ReadOnly] public NativeArray<float> projectileFreezings;
			[ReadOnly] public NativeArray<float> projectilePoisons;
			[ReadOnly] public NativeArray<WeaponType> weaponTypes;
			[ReadOnly] public NativeArray<ProjectileType> projectileTypes;
			[ReadOnly] public NativeArray<float> projectileHeights;
			[ReadOnly] public NativeArray<CollisionLayer> projectileCollisionsLayers;
			[ReadOnly] public NativeArray<CollisionLayer> projectileDealersLayers;
			/// <summary>
			/// These attributes let any parallel Execute call write projectile entries at any
			/// index, which this job does when it marks hits.
			/// </summary>
			[NativeDisableParallelForRestriction] [NativeDisableContainerSafetyRestriction] public NativeArray<CollisionLayer> projectileHitsLayers;

			[NativeDisableParallelForRestriction] [NativeDisableContainerSafetyRestriction] public NativeArray<int> projectileTargetHashes;
			[NativeDisableParallelForRestriction] [NativeDisableContainerSafetyRestriction] public NativeArray<ProjectileState> projectileStates;

			public void Execute(int targetIndex)
			{
				var targetData = targetDamageDatas[targetIndex];
				var position = targetPositions[targetIndex];
				var radius = targetRadiuses[targetIndex];
				var collisionLayer = targetCollisionsLayers[targetIndex];
				var targetHash = targetHashes[targetIndex];

				for (var i = 0; i < projectilesCount; i++)
				{
					var collisionLayers = (collisionLayer & projectileCollisionsLayers[i]);
					// Comparing with the projectile's last target keeps it from hitting the same
					// receiver twice in a row.
					var isHashEqual = targetHash == projectileTargetHashes[i];
					if (collisionLayers != 0 && isHashEqual == false)
					{
						var projectilePosition = projectilePositions[i];
						var sqrDistance = (position - projectilePosition).sqrMagnitude;
						var radiusSum = radius + projectileRadiuses[i];
						if (sqrDistance < radiusSum * radiusSum && projectileStates[i] == ProjectileState.Idle)
						{
							targetData.attacksCount += 1;
							targetData.damage += projectileDamageValues[i];
							// Unlike area damage, the hit position and direction are the
							// projectile's own position and heading.
							targetData.position = projectilePosition;
							targetData.direction = projectileHeadings[i];
							targetData.height = projectileHeights[i];
							targetData.dealerLayer = targetData.dealerLayer | projectileDealersLayers[i];
							targetData.weaponType = weaponTypes[i];
							targetData.projectileType = projectileTypes[i];
							// Across hits, freezing keeps the lowest value and poison the highest.
							targetData.freezing = Mathf.Min(targetData.freezing, projectileFreezings[i]);
							targetData.poison = Mathf.Max(targetData.poison, projectilePoisons[i]);

							// Marking the projectile Collided makes later checks that read this
							// state skip it, and UpdateDamagesSystem then runs its hit callbacks.
							// The receiver's layer is ORed into hitsLayers, which is later used to
							// choose between flesh and obstacle handling.
							projectileStates[i] = ProjectileState.Collided;
							projectileTargetHashes[i] = targetHash;
							projectileHitsLayers[i] = projectileHitsLayers[i] | collisionLayer;
						}
					}
				}
				if (targetData.attacksCount > 0)
				{
					targetDamageDatas[targetIndex] = targetData;
				}
			}
		}
	}
}
