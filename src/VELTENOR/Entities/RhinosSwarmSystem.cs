/*
 * Steers a swarm of rhinos each frame by scheduling three jobs, one after another, over native
 * arrays borrowed from the rhinos system. The first job turns each rhino toward its nearest
 * target, then moves it and places its head. The second job records each head's squared distance
 * to the nearest target. The third job tests head overlaps against other rhinos, the arena border
 * and obstacles, and sets the impact, rotation-block, side and max-rotation-speed values that the
 * first job reads on the next frame. Constants come from Init, and the per-second angular values
 * are converted to radians when the jobs are built.
 */
using System;

using Unity.Collections;
using Unity.Jobs;

using UnityEngine;

namespace VELTENOR.Entities
{
	public sealed class RhinosSwarmSystem : SystemBase
	{
		/// <summary>
		/// Tuning values for the swarm. Fields marked "Degree per second" are multiplied by
		/// Mathf.Deg2Rad in OnUpdate, so the jobs work in radians.
		/// </summary>
		[Serializable]
		public struct Constants
		{
			[Tooltip("Degree per second")]
			public float baseMaxRotationSpeed;
			[Tooltip("Degree per second")]
			public float blockedMaxRotationSpeed;
			[Tooltip("Degree per second")]
			public float rotationAcceleration;
			public float speedAcceleration;
			public float speedAngleDecelerationWeight;
		}

		/// <summary>
		/// Copy of the struct passed to Init. Before Init runs, every field is zero.
		/// </summary>
		Constants constants;

		public override void OnCreateManager(int capacitys)
		{

		}

		/// <summary>
		/// Returns a handle covering all three jobs, so later work that depends on it sees the
		/// rhino arrays fully updated.
		/// </summary>
		public override JobHandle OnUpdate(JobHandle inputDeps)
		{
			RhinoArrayData data;
			SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.GetDataArraysUnsafe(out data);

			// With no rhinos nothing is scheduled, and the incoming dependency is passed back
			// unchanged.
			if (data.count > 0)
			{
				IZombiesTargetsArrayData targetsData = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();

				ObstacleArrayData obstaclesData;
				SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out obstaclesData);
				ObstacleArrayData arenaBorderData;
				SceneSingletonBehaviour<SystemsManager>.Instance.HeroObstaclesSystem.GetDataArraysUnsafe(out arenaBorderData);

				// The three job structs get the same NativeArray instances from data, such as
				// headings, headPositions, maxRotationSpeeds, rotationBlocks and
				// lastRotationsLefts. One job's writes are therefore the next job's inputs.
				CalculationBaseJob baseJob = new CalculationBaseJob()
				{
					baseMaxRotationSpeed = constants.baseMaxRotationSpeed * Mathf.Deg2Rad,
					boidsHeadPositions = data.headPositions,
					boidsRealRotationSpeed = data.rotationSpeeds,
					rotationAcceleration = constants.rotationAcceleration * Mathf.Deg2Rad,
					speedAcceleration = constants.speedAcceleration,
					speedAngleDecelerationWeight = constants.speedAngleDecelerationWeight,
					deltaTime = Time.deltaTime,
					targetsCount = targetsData.Count,
					targetPositions = targetsData.Positions,
					boidsCount = data.count,
					boidsSpeeds = data.preferSpeeds,
					boidsRotationSpeedMultipliers = data.rotationSpeedMultipliers,
					boidsImpacts = data.impacts,
					boidsHeadOffset = data.headOffsets,
					boidsPositions = data.positions,
					boidsDirections = data.headings,
					boidsRealSpeeds = data.speeds,
					boidsMaxRotationSpeeds = data.maxRotationSpeeds,
					rotationBlocks = data.rotationBlocks,
					lefts = data.lastRotationsLefts,

				};

				// Reads the head positions that the base job writes in the same frame.
				CalculationHeadDistancesJob headDistancesJob = new CalculationHeadDistancesJob()
				{
					targetsCount = targetsData.Count,
					targetPositions = targetsData.Positions,
					boidsCount = data.count,
					boidsHeadPositions = data.headPositions,
					boidsHeadsDistancesToTargetSqr = data.distancesToTargetSqr,
				};

				// Writes maxRotationSpeeds, rotationBlocks and lastRotationsLefts, which the base
				// job turns into steering on the next update.
				CalculationColisionsJob colisionsJob = new CalculationColisionsJob()
				{
					blockedMaxRotationSpeed = constants.blockedMaxRotationSpeed * Mathf.Deg2Rad,
					obstaclesCount = obstaclesData.count,
					obstaclesPositions = obstaclesData.positions,
					obstaclesRadiuses = obstaclesData.radiuses,
					arenaBorderCount = arenaBorderData.count,
					arenaBorderPositions = arenaBorderData.positions,
					arenaBorderRadiuses = arenaBorderData.radiuses,
					boidsCount = data.count,
					boidsPosition = data.positions,
					boidsHeadPosition = data.headPositions,
					boidsDirections = data.headings,
					boidsRadius = data.radiuses,
					boidsHeadRadius = data.headRadiuses,
					boidsSpeeds = data.preferSpeeds,
					boidsMaxRotationSpeeds = data.maxRotationSpeeds,
					boidsImpacts = data.impacts,
					boidsArenaBorderImpacts = data.impactsArenaBorder,
					lefts = data.lastRotationsLefts,
					rotationBlocks = data.rotationBlocks,
				};

				// Выполняется последовательно
				JobHandle baseHandle = baseJob.Schedule(inputDeps);
				// Each Schedule takes the previous handle, so the jobs run in order and never
				// touch the shared arrays at the same time.
				JobHandle headDistancesHandle = headDistancesJob.Schedule(baseHandle);
				JobHandle colisionsHandle = colisionsJob.Schedule(headDistancesHandle);

				return colisionsHandle;
			}

			return inputDeps;
		}

		public override void OnDestroyManager()
		{

		}

		/// <summary>
		/// Assigning the struct copies it, so later changes to the caller's variable don't affect
		/// this system.
		/// </summary>
		public void Init(ref Constants constants)
		{
			this.constants = constants;
		}

		public Constants GetConstants()
		{
			return constants;
		}

		/// <summary>
		/// Per rhino, this job picks the nearest target and turns the heading toward it within the
		/// current max rotation speed. It then adjusts speed for how sharp the turn is, advances
		/// the position and places the head ahead of the body.
		/// </summary>
		private struct CalculationBaseJob : IJob
		{
			public float baseMaxRotationSpeed;
			public float rotationAcceleration;
			public float speedAcceleration;
			public float speedAngleDecelerationWeight;
			public float deltaTime;

			public int targetsCount;
			[ReadOnly]
			public NativeArray<Vector2> targetPositions;

			public int boidsCount;
			[ReadOnly]
			public NativeArray<float> boidsSpeeds;
			[ReadOnly]
			public NativeArray<float> boidsRotationSpeedMultipliers;
			[ReadOnly]
			public NativeArray<Bool> boidsImpacts;
			[ReadOnly]
			public NativeArray<float> boidsHeadOffset;
			public NativeArray<Vector2> boidsPositions;
			public NativeArray<Vector2> boidsDirections;
			public NativeArray<float> boidsRealSpeeds;
			public NativeArray<float> boidsMaxRotationSpeeds;
			public NativeArray<Bool> rotationBlocks;
			public NativeArray<Bool> lefts;
			[WriteOnly]
			public NativeArray<Vector2> boidsHeadPositions;
			[WriteOnly]
			public NativeArray<float> boidsRealRotationSpeed;

			public void Execute()
			{
				for (int i = 0; i < boidsCount; ++i)
				{
					// Определяем курс на ближайшую цель
					float nearestDistance = float.MaxValue;
					// Stays -1 when targetsCount is zero. The course then equals the current
					// heading, the angle is 0, and the rhino goes straight.
					int index = -1;
					for (int j = 0; j < targetsCount; ++j)
					{
						float distance = (targetPositions[j] - boidsPositions[i]).sqrMagnitude;
						if (distance < nearestDistance)
						{
							nearestDistance = distance;
							index = j;
						}
					}
					Vector2 course = index >= 0 ? (targetPositions[index] - boidsPositions[i]).normalized : boidsDirections[i];

					// Выравниваем угол поворота в сторону курса
					float angle = Mathf.Atan2(course.x, course.y) - Mathf.Atan2(boidsDirections[i].x, boidsDirections[i].y);
					// Wraps the raw difference into [-π, π] so the turn takes the short way.
					// Example: a course at 170° and a heading at -170° differ by 340°, which wraps
					// to -20°.
					angle = Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle));
					// While blocked, the turn keeps its size but its sign is forced by lefts: True
					// gives a negative turn and False a positive one.
					angle = rotationBlocks[i] == Bool.True ? Mathf.Abs(angle) * (lefts[i] == Bool.True ? -1f : 1f) : angle;
					// Stores the side of this frame's turn. The collision job may overwrite it
					// before the next frame.
					lefts[i] = angle < 0 ? Bool.True : Bool.False;
					// The rate is capped at ±max rotation speed × deltaTime. Example: angle 1 rad,
					// multiplier 2, max 3 rad/s, deltaTime 0.1 gives 2, which is clamped to 0.3.
					float delta = Mathf.Clamp(angle * boidsRotationSpeedMultipliers[i], -boidsMaxRotationSpeeds[i] * deltaTime, boidsMaxRotationSpeeds[i] * deltaTime);

					// Проверяем достигли ли мы направления курса, если да, то возвращаем нормальную скорость поворта
					if (Mathf.Abs(angle) < 0.05f)
					{
						// 0.05 here is in radians, since angle is. Reaching the course clears the
						// block and restores the full turn rate.
						boidsMaxRotationSpeeds[i] = baseMaxRotationSpeed;
						rotationBlocks[i] = Bool.False;
					}
					else if (boidsImpacts[i] == Bool.False)
					{
						// While not impacted, the max turn rate is multiplied by
						// rotationAcceleration each frame and capped at baseMaxRotationSpeed.
						// Example: a factor of 1.2 takes a current 0.5 to 0.6, then 0.72, and so
						// on up to the base value.
						boidsMaxRotationSpeeds[i] = Mathf.Min(rotationAcceleration * boidsMaxRotationSpeeds[i], baseMaxRotationSpeed);
					}
					boidsDirections[i] = MathTools.Rotate(boidsDirections[i], delta);
					boidsRealRotationSpeed[i] = Mathf.Abs(delta / deltaTime);

					// В зависимости от отклонения от вектора курса, снижаем скорость
					boidsRealSpeeds[i] = Mathf.Min(boidsSpeeds[i], (boidsRealSpeeds[i] + deltaTime * speedAcceleration) * Mathf.Clamp01(1 - Mathf.Abs(delta) * speedAngleDecelerationWeight));

					// Speed first rises by speedAcceleration × deltaTime, is then scaled by 1 −
					// |delta| × weight (clamped to 0..1) and capped at the preferred speed.
					// Example: 2 + 0.1 × 10 = 3, times (1 − 0.2 × 2) = 1.8, below a preferred 5.
					// The position then advances along the new heading.
					boidsPositions[i] += boidsDirections[i] * (boidsRealSpeeds[i] * deltaTime);
					// The head sits headOffset ahead of the body along the updated heading. The
					// other two jobs test from this point.
					boidsHeadPositions[i] = boidsPositions[i] + boidsDirections[i] * boidsHeadOffset[i];

				}
			}
		}

		/// <summary>
		/// Records, for each rhino head, the squared distance to the nearest target.
		/// </summary>
		private struct CalculationHeadDistancesJob : IJob
		{
			public int targetsCount;
			[ReadOnly]
			public NativeArray<Vector2> targetPositions;

			public int boidsCount;
			public NativeArray<Vector2> boidsHeadPositions;
			[WriteOnly]
			public NativeArray<float> boidsHeadsDistancesToTargetSqr;

			public void Execute()
			{
				// Определяем растояние до ближайшей цели
				for (int i = 0; i < boidsCount; i++)
				{
					float nearestDistance = float.MaxValue;
					for (int j = 0; j < targetsCount; j++)
					{
						Vector2 delta = targetPositions[j] - boidsHeadPositions[i];
						float distance = delta.sqrMagnitude;
						if (distance < nearestDistance)
						{
							nearestDistance = distance;
						}
					}

					// Stays float.MaxValue when there are no targets.
					boidsHeadsDistancesToTargetSqr[i] = nearestDistance;
				}
			}
		}

		/// <summary>
		/// Per rhino, this job checks head contacts with other rhinos, then with the arena border,
		/// and only when the border isn't hit, with obstacles. Contacts set flags and slow turning
		/// to blockedMaxRotationSpeed.
		/// </summary>
		private struct CalculationColisionsJob : IJob
		{
			public float blockedMaxRotationSpeed;
			public int obstaclesCount;
			[ReadOnly]
			public NativeArray<Vector2> obstaclesPositions;
			[ReadOnly]
			public NativeArray<float> obstaclesRadiuses;
			public int arenaBorderCount;
			[ReadOnly]
			public NativeArray<Vector2> arenaBorderPositions;
			[ReadOnly]
			public NativeArray<float> arenaBorderRadiuses;

			public int boidsCount;
			[ReadOnly]
			public NativeArray<Vector2> boidsPosition;
			[ReadOnly]
			public NativeArray<Vector2> boidsHeadPosition;
			[ReadOnly]
			public NativeArray<Vector2> boidsDirections;
			[ReadOnly]
			public NativeArray<float> boidsRadius;
			[ReadOnly]
			public NativeArray<float> boidsHeadRadius;
			[ReadOnly]
			public NativeArray<float> boidsSpeeds;
			[WriteOnly]
			public NativeArray<float> boidsMaxRotationSpeeds;
			public NativeArray<Bool> boidsImpacts;
			[WriteOnly]
			public NativeArray<Bool> boidsArenaBorderImpacts;
			[WriteOnly]
			public NativeArray<Bool> lefts;
			[WriteOnly]
			public NativeArray<Bool> rotationBlocks;

			public void Execute()
			{
				for (int i = 0; i < boidsCount; ++i)
				{
					// Visits every ordered pair, so a pair is tested once from each side. The cost
					// grows with the square of the rhino count.
					for (int j = 0; j < boidsCount; ++j)
					{
						if (i != j)
						{
							float headsRadiusSum = boidsHeadRadius[i] + boidsHeadRadius[j];
							float headBodyRadiusSum = boidsHeadRadius[i] + boidsRadius[j];
							// A rhino whose impact flag is already set skips all rhino-to-rhino
							// tests. The flag is read and written within this same loop.
							if (boidsImpacts[i] == Bool.False)
							{
								Vector2 headDelta = boidsHeadPosition[i] - boidsHeadPosition[j];
								// First tests head against head, then head against the other
								// rhino's body. Both tests use strict less-than, so circles that
								// only touch don't count.
								bool hit = headDelta.sqrMagnitude < headsRadiusSum * headsRadiusSum;
								if (!hit)
								{
									headDelta = boidsHeadPosition[i] - boidsPosition[j];
									hit = headDelta.sqrMagnitude < headBodyRadiusSum * headBodyRadiusSum;
								}
								if (hit)
								{
									// The impact flag is set only when the preferred speed is
									// positive. The block and slowdown below apply either way, to
									// both rhinos.
									boidsImpacts[i] = boidsSpeeds[i] > 0 ? Bool.True : Bool.False;
									rotationBlocks[i] = Bool.True;
									rotationBlocks[j] = Bool.True;
									boidsMaxRotationSpeeds[i] = blockedMaxRotationSpeed;
									boidsMaxRotationSpeeds[j] = blockedMaxRotationSpeed;
									// Relative heading of i against j, wrapped to [-π, π]. The two
									// rhinos get opposite side flags, so the base job turns them
									// with opposite signs. A later pass with j as the outer rhino
									// may overwrite j's flag.
									float angle = Mathf.Atan2(boidsDirections[i].x, boidsDirections[i].y) - Mathf.Atan2(boidsDirections[j].x, boidsDirections[j].y);
									angle = Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle));
									lefts[i] = angle < 0 ? Bool.True : Bool.False;
									lefts[j] = angle < 0 ? Bool.False : Bool.True;
								}
							}
						}
					}

					// The arena border is checked first. A border hit only sets the border impact
					// flag, skips the obstacle test and leaves rotation unblocked. Without a hit,
					// the border flag is not cleared here.
					int index = Tools.GetFirstCollisionIndex(boidsHeadPosition[i], boidsHeadRadius[i], arenaBorderCount, arenaBorderPositions, arenaBorderRadiuses);
					if (index >= 0)
					{
						boidsArenaBorderImpacts[i] = boidsSpeeds[i] > 0 ? Bool.True : Bool.False;
					}
					else
					{
						// Index order decides which overlapping obstacle is used when several
						// overlap the head.
						index = Tools.GetFirstCollisionIndex(boidsHeadPosition[i], boidsHeadRadius[i], obstaclesCount, obstaclesPositions, obstaclesRadiuses);
						if (index >= 0)
						{
							boidsImpacts[i] = boidsSpeeds[i] > 0 ? Bool.True : Bool.False;
							rotationBlocks[i] = Bool.True;
							boidsMaxRotationSpeeds[i] = blockedMaxRotationSpeed;
							// This compares the heading with the direction from the rhino's head
							// to the obstacle.
							Vector2 toObstacle = obstaclesPositions[index] - boidsHeadPosition[i];
							float angle = Mathf.Atan2(boidsDirections[i].x, boidsDirections[i].y) - Mathf.Atan2(toObstacle.x, toObstacle.y);
							angle = Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle));
							// A negative angle makes the base job turn with a negative sign while
							// blocked.
							lefts[i] = angle < 0 ? Bool.True : Bool.False;
						}
					}
				}
			}
		}
	}
}
