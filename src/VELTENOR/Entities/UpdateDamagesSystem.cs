/*
 * Advances projectile and area-damage lifetimes on the main thread once per update, without
 * scheduling jobs. It moves live projectiles and reacts to collisions flagged by
 * CalculateDamageDatasSystem. It then removes Finished projectiles and expired damages, and
 * finally ages the remaining damages.
 */
using UnityEngine;
using Unity.Jobs;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace VELTENOR.Entities
{
	public class UpdateDamagesSystem : SystemBase
	{
		public override void OnCreateManager(int capacitys)
		{
		}

		public override JobHandle OnUpdate(JobHandle inputDeps)
		{
			ProjectileArrayData projectileArray;
			SystemsManager.Instance.ProjectilesSystem.GetDataArraysUnsafe(out projectileArray);
			DamageArrayData damageArray;
			SystemsManager.Instance.DamageSystem.GetDataArraysUnsafe(out damageArray);

			UpdateProjectiles(ref projectileArray);
			// NOTE: Can't execute from jobs
			SystemsManager.Instance.ProjectilesSystem.DestroyUnusedEntities();
			SystemsManager.Instance.DamageSystem.DestroyUnusedEntities();

			UpdateDamages(ref damageArray);

			return inputDeps;
		}

		public override void OnDestroyManager()
		{
		}

		private void UpdateProjectiles(ref ProjectileArrayData projectiles)
		{
			float deltaTime = Time.deltaTime;
			for (int i = 0; i < projectiles.count; i++)
			{
				float projectileTime = projectiles.times[i];
				if (projectileTime < projectiles.durations[i])
				{
					// A projectile whose time is still 0 is moved with a step of 0, so it is not
					// advanced in the frame it starts.
					projectiles.moves[i](ref projectiles, i, projectileTime > 0f ? deltaTime : 0f);

					if (projectiles.states[i] == ProjectileState.Collided)
					{
						// When a hit covers both flesh and obstacle layers, only the flesh
						// callback runs.
						if ((projectiles.hitsLayers[i] & CollisionLayer.AllFlesh) != 0)
						{
							projectiles.hitFleshes[i](ref projectiles, i);
						}
						else if ((projectiles.hitsLayers[i] & CollisionLayer.AllObstacles) != 0)
						{
							projectiles.hitObstacles[i](ref projectiles, i);
						}

						// The destroy callback runs only if the hit callback left the state as
						// Collided.
						if (projectiles.states[i] == ProjectileState.Collided)
						{
							projectiles.destroys[i](ref projectiles, i);
						}
					}

					projectiles.times[i] += deltaTime;
				}
				else
				{
					// Once its time reaches the duration, the projectile is no longer moved or
					// aged, and only its destroy callback runs.
					projectiles.destroys[i](ref projectiles, i);
				}
			}
		}

		private void UpdateDamages(ref DamageArrayData damages)
		{
			float deltaTime = Time.deltaTime;
			for (int i = 0; i < damages.count; i++)
			{
				damages.times[i] += deltaTime;
			}
		}
	}
}
