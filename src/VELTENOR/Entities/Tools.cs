/*
 * Static helpers for entity systems: queuing damage, circle-overlap tests, push-out of a point
 * from circles, and nearest-point searches over parallel position and radius arrays. The core
 * overloads take a count and NativeArrays, with no access to shared managers, so jobs can call
 * them; the collision job calls GetFirstCollisionIndex. The wrappers further down first call
 * Complete() on SystemsManager.Dependency, then fetch one system's arrays and pass them to a core
 * overload. Overlap is always a strict comparison of squared distances against squared radius
 * sums, so circles that only touch don't collide.
 */
using UnityEngine;
using Unity.Collections;
using System.Runtime.CompilerServices;

namespace VELTENOR.Entities
{
    public static class Tools
    {
        /// <summary>
        /// Only freezing is set, to 1. Every other field keeps its default.
        /// </summary>
        public static readonly DamageData defaultDamageData = new DamageData() { freezing = 1f };
        public static readonly float killingDamage = 100500f;

        /// <summary>
        /// Creates a damage entity in DamageSystem instead of applying damage directly. The
        /// entity's time starts at 0, its height comes from ProjectilesManager's default projectile
        /// height, and poison and duration default to 0.
        /// </summary>
        public static void MakeDamage(CollisionLayer dealerLayer, CollisionLayer collisionLayer, Vector2 position, float radius, float damage, float poison = 0f, float duration = 0f)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.DamageSystem.CreateEntity(new DamageEntityData()
            {
                dealerLayer = dealerLayer,
                collisionLayer = collisionLayer,
                position = position,
                radius = radius,
                damage = damage,
                poison = poison,
                duration = duration,
                time = 0f,
                height = SceneSingletonBehaviour<ProjectilesManager>.Instance.DefaultProjectileHeight,
            });
        }

        /// <summary>
        /// Returns on the first overlap found. Only the first obstaclesCount entries are read, so a
        /// count of zero yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool CheckCollision(Vector2 position, float radius, int obstaclesCount, NativeArray<Vector2> obstaclesPositions, NativeArray<float> obstaclesRadiuses)
        {
            for (int i = 0; i < obstaclesCount; i++)
            {
                float radiusSum = obstaclesRadiuses[i] + radius;
                if ((position - obstaclesPositions[i]).sqrMagnitude < radiusSum * radiusSum)
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector2 AvoidCollisions(Vector2 position, float radius, int obstaclesCount, NativeArray<Vector2> obstaclesPositions, NativeArray<float> obstaclesRadiuses)
        {
            // Pushes are applied in array order, each starting from the result of the previous
            // one. The result is not rechecked against obstacles earlier in the loop.
            Vector2 result = position;
            for (int i = 0; i < obstaclesCount; i++)
            {
                Vector2 delta = result - obstaclesPositions[i];
                float distance = delta.magnitude;
                float distanceSum = radius + obstaclesRadiuses[i];
                if (distance < distanceSum)
                {
                    // The offset is delta scaled by (distanceSum - distance)/distance, a vector as
                    // long as the overlap depth. Example: radii 1 and 1, centres 1 apart: the
                    // point moves 1 further away, ending 2 from the obstacle.
                    result += delta * ((distanceSum - distance) / distance);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds deltaPosition to position, then snaps the result onto the edge of any obstacle it
        /// lands in. The first test is a coarse band around the obstacle, widened by the move's
        /// length. A result inside the obstacle's own radius is left where it is. Example: obstacle
        /// at the origin with radius 1, radius 0.5, result at (1.2, 0): 1.44 lies in the band and
        /// 1.2 &lt; 1.5, so the result becomes (1.5, 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector2 AvoidCollisions(Vector2 position, Vector2 deltaPosition, float radius, int obstaclesCount, NativeArray<Vector2> obstaclesPositions, NativeArray<float> obstaclesRadiuses)
        {
            float radiusSum = radius + deltaPosition.magnitude;
            Vector2 result = position + deltaPosition;
            for (int i = 0; i < obstaclesCount; i++)
            {
                Vector2 delta = result - obstaclesPositions[i];

                float deltaSqrMagnitude = delta.sqrMagnitude;
                float radiusSumForStaticLimit = obstaclesRadiuses[i] + radiusSum;
                if (deltaSqrMagnitude < radiusSumForStaticLimit * radiusSumForStaticLimit && deltaSqrMagnitude > obstaclesRadiuses[i] * obstaclesRadiuses[i])
                {
                    delta = result - obstaclesPositions[i];
                    radiusSumForStaticLimit = radius + obstaclesRadiuses[i];
                    if (delta.sqrMagnitude < radiusSumForStaticLimit * radiusSumForStaticLimit)
                    {
                        // Places the point exactly at the touching distance, which the strict test
                        // treats as no overlap.
                        result = obstaclesPositions[i] + delta.normalized * radiusSumForStaticLimit;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the raw vector from the first overlapping obstacle's centre to position, without
        /// normalising it. Vector2.zero is returned both when nothing overlaps and when position
        /// sits exactly on an overlapping centre.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector2 GetDeltaFromFirstCollision(Vector2 position, float radius, int obstaclesCount, NativeArray<Vector2> obstaclesPositions, NativeArray<float> obstaclesRadiuses)
        {
            for (int i = 0; i < obstaclesCount; i++)
            {
                Vector2 delta = position - obstaclesPositions[i];
                float radiusSum = radius + obstaclesRadiuses[i];
                if (delta.sqrMagnitude < radiusSum * radiusSum)
                {
                    return delta;
                }
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Returns -1 when nothing overlaps or the count is zero. Otherwise it returns the lowest
        /// overlapping index.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetFirstCollisionIndex(Vector2 position, float radius, int obstaclesCount, NativeArray<Vector2> obstaclesPositions, NativeArray<float> obstaclesRadiuses)
        {
            for (int i = 0; i < obstaclesCount; i++)
            {
                Vector2 delta = position - obstaclesPositions[i];
                float radiusSum = radius + obstaclesRadiuses[i];
                if (delta.sqrMagnitude < radiusSum * radiusSum)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns false only when no target was checked, that is, when the count is zero. On ties
        /// the earlier index wins, because the comparison is strict.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool FindNearestPosition(Vector2 position, int targetPositionsCount, NativeArray<Vector2> targetPositions, out Vector2 nearestTargetPosition)
        {
            nearestTargetPosition = Vector2.zero;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < targetPositionsCount; i++)
            {
                float distance = (targetPositions[i] - position).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestTargetPosition = targetPositions[i];
                }
            }
            return nearestDistance != float.MaxValue;
        }

        /// <summary>
        /// Skips targets whose squared distance is not above minDistance². With minDistance 0, a
        /// target exactly at position is skipped. With minDistance 2, a target 2 away is skipped
        /// and one 2.1 away qualifies. Returns false when no target qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool FindNearestPosition(Vector2 position, float minDistance, int targetPositionsCount, NativeArray<Vector2> targetPositions, out Vector2 nearestTargetPosition)
        {
            nearestTargetPosition = Vector2.zero;
            float nearestDistance = float.MaxValue;
            float minDistanceSqr = minDistance * minDistance;
            for (int i = 0; i < targetPositionsCount; i++)
            {
                float distance = (targetPositions[i] - position).sqrMagnitude;
                if (distance > minDistanceSqr && distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestTargetPosition = targetPositions[i];
                }
            }
            return nearestDistance != float.MaxValue;
        }

        /// <summary>
        /// Each wrapper blocks the calling thread in Complete() on SystemsManager.Dependency before
        /// reading arrays that scheduled jobs may write. ZombiesTargetsSystem hands back its arrays
        /// as a return value with Count, Positions and Radiuses, while the other systems fill an
        /// out struct.
        /// </summary>
        public static bool CheckCollisionWithZombiesTargets(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            var data = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();

            return CheckCollision(position, radius, data.Count, data.Positions, data.Radiuses);
        }

        /// <summary>
        /// Same pattern as above, using HeroesSystem's arrays.
        /// </summary>
        public static bool CheckCollisionWithHeroes(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            HeroArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.GetDataArraysUnsafe(out data);

            return CheckCollision(position, radius, data.count, data.positions, data.radiuses);
        }

        public static bool CheckCollisionWithZombies(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ZombieArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out data);

            return CheckCollision(position, radius, data.count, data.positions, data.radiuses);
        }

        public static bool CheckCollisionWithObstacles(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ObstacleArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out data);

            return CheckCollision(position, radius, data.count, data.positions, data.radiuses);
        }

        public static bool CheckCollisionWithStaticUnits(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            StaticUnitArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.StaticUnitsSystem.GetDataArraysUnsafe(out data);

            return CheckCollision(position, radius, data.count, data.positions, data.radiuses);
        }

        public static bool CheckCollisionWithBonuses(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            BonusArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.GetDataArraysUnsafe(out data);

            return CheckCollision(position, radius, data.count, data.positions, data.radiuses);
        }

        /// <summary>
        /// Runs the single-position AvoidCollisions overload against the target positions, pushing
        /// out from each overlapping circle in array order.
        /// </summary>
        public static Vector2 AvoidCollisionsWithZombiesTargets(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            var data = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();

            return AvoidCollisions(position, radius, data.Count, data.Positions, data.Radiuses);
        }

        public static Vector2 AvoidCollisionsWithHeroes(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            HeroArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.GetDataArraysUnsafe(out data);

            return AvoidCollisions(position, radius, data.count, data.positions, data.radiuses);
        }

        /// <summary>
        /// Pushes out from the zombie circles after waiting on the shared dependency.
        /// </summary>
        public static Vector2 AvoidCollisionsWithZombies(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ZombieArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out data);

            return AvoidCollisions(position, radius, data.count, data.positions, data.radiuses);
        }

        public static Vector2 AvoidCollisionsWithObstacles(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ObstacleArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out data);

            return AvoidCollisions(position, radius, data.count, data.positions, data.radiuses);
        }

        public static Vector2 AvoidCollisionsWithStaticUnits(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            StaticUnitArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.StaticUnitsSystem.GetDataArraysUnsafe(out data);

            return AvoidCollisions(position, radius, data.count, data.positions, data.radiuses);
        }

        public static Vector2 AvoidCollisionsWithBonuses(Vector2 position, float radius)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            BonusArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.GetDataArraysUnsafe(out data);

            return AvoidCollisions(position, radius, data.count, data.positions, data.radiuses);
        }

        /// <summary>
        /// The result is false when there are no targets. nearestTargetPosition is then
        /// Vector2.zero.
        /// </summary>
        public static bool FindNearestZombiesTargetPosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            var data = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.GetDataArraysUnsafe();

            return FindNearestPosition(position, data.Count, data.Positions, out nearestTargetPosition);
        }

        public static bool FindNearestHeroPosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            HeroArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.GetDataArraysUnsafe(out data);

            return FindNearestPosition(position, data.count, data.positions, out nearestTargetPosition);
        }

        public static bool FindNearestZombiePosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ZombieArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out data);

            return FindNearestPosition(position, data.count, data.positions, out nearestTargetPosition);
        }

        /// <summary>
        /// Looks at obstacle centres only and ignores their radii.
        /// </summary>
        public static bool FindNearestObstaclePosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            ObstacleArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.GetDataArraysUnsafe(out data);

            return FindNearestPosition(position, data.count, data.positions, out nearestTargetPosition);
        }

        public static bool FindNearestStaticUnitPosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            StaticUnitArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.StaticUnitsSystem.GetDataArraysUnsafe(out data);

            return FindNearestPosition(position, data.count, data.positions, out nearestTargetPosition);
        }

        /// <summary>
        /// Same nearest-position search, over the bonus positions.
        /// </summary>
        public static bool FindNearestBonusPosition(Vector2 position, out Vector2 nearestTargetPosition)
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

            BonusArrayData data;
            SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.GetDataArraysUnsafe(out data);

            return FindNearestPosition(position, data.count, data.positions, out nearestTargetPosition);
        }
    }
}
