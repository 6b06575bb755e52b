/*
 * Holds projectiles as parallel columns. Plain data sits in ComponentDataArrays, transforms in a
 * TransformAccessArray, and move, flesh-hit, obstacle-hit and destroy callbacks in
 * ComponentArrays. Index i in every column and in the transform array refers to the same
 * projectile, so creation, removal and clearing touch all of them together. Jobs read and write
 * the columns through GetDataArraysUnsafe, UpdateDamagesSystem moves projectiles and runs their
 * callbacks, and DestroyUnusedEntities removes projectiles whose state is Finished.
 */
using UnityEngine;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

namespace VELTENOR.Entities
{
	public class ProjectilesSystem : СuttedDataSystem<ProjectileEntityData, ProjectileArrayData>
	{
		private ComponentDataArray<Vector2> positions;
		private ComponentDataArray<Vector2> headings;
		private ComponentDataArray<float> heights;
		private ComponentDataArray<float> speeds;
		private ComponentDataArray<float> accelerations;
		private ComponentDataArray<float> radiuses;
		private ComponentDataArray<float> durations;
		private ComponentDataArray<float> times;
		private ComponentDataArray<float> damages;
		private ComponentDataArray<WeaponType> weaponTypes;
		private ComponentDataArray<ProjectileType> projectileTypes;
		private ComponentDataArray<CollisionLayer> collisionsLayers;
		private ComponentDataArray<CollisionLayer> dealersLayers;
		/// <summary>
		/// Receiver layers this projectile has hit. CalculateDamageDatasSystem ORs them in, and
		/// UpdateDamagesSystem reads them to pick the hit callback.
		/// </summary>
		private ComponentDataArray<CollisionLayer> hitsLayers;
		/// <summary>
		/// Idle until a hit marks it Collided; Finished marks it for removal.
		/// </summary>
		private ComponentDataArray<ProjectileState> states;
		private ComponentDataArray<float> freezings;
		private ComponentDataArray<float> poisons;
		private ComponentDataArray<Bool> piercings;
		/// <summary>
		/// Hash of the receiver hit last, which the projectile pass compares so that the same
		/// receiver is not hit twice in a row.
		/// </summary>
		private ComponentDataArray<int> lastTargetsHashes;
		/// <summary>
		/// Kept in the same order as the data columns and removed at the same index.
		/// </summary>
		private UnityEngine.Jobs.TransformAccessArray transforms;
		/// <summary>
		/// Callbacks that UpdateDamagesSystem invokes with the projectile data and the projectile's
		/// index.
		/// </summary>
		private ComponentArray<ProjectileMove> moves;
		private ComponentArray<ProjectileHit> hitFleshes;
		private ComponentArray<ProjectileHit> hitObstacles;
		private ComponentArray<ProjectileHit> destroys;

		public override void OnCreateManager(int capacitys)
		{
			this.positions = new ComponentDataArray<Vector2>(capacitys);
			this.headings = new ComponentDataArray<Vector2>(capacitys);
			this.heights = new ComponentDataArray<float>(capacitys);
			this.speeds = new ComponentDataArray<float>(capacitys);
			this.accelerations = new ComponentDataArray<float>(capacitys);
			this.radiuses = new ComponentDataArray<float>(capacitys);
			this.durations = new ComponentDataArray<float>(capacitys);
			this.times = new ComponentDataArray<float>(capacitys);
			this.damages = new ComponentDataArray<float>(capacitys);
			this.weaponTypes = new ComponentDataArray<WeaponType>(capacitys);
			this.projectileTypes = new ComponentDataArray<ProjectileType>(capacitys);
			this.collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
			this.dealersLayers = new ComponentDataArray<CollisionLayer>(capacitys);
			this.hitsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
			this.states = new ComponentDataArray<ProjectileState>(capacitys);
			this.freezings = new ComponentDataArray<float>(capacitys);
			this.poisons = new ComponentDataArray<float>(capacitys);
			this.piercings = new ComponentDataArray<Bool>(capacitys);
			this.lastTargetsHashes = new ComponentDataArray<int>(capacitys);
			this.transforms = new UnityEngine.Jobs.TransformAccessArray(capacitys);
			this.moves = new ComponentArray<ProjectileMove>(capacitys);
			this.hitFleshes = new ComponentArray<ProjectileHit>(capacitys);
			this.hitObstacles = new ComponentArray<ProjectileHit>(capacitys);
			this.destroys = new ComponentArray<ProjectileHit>(capacitys);
		}

		public override void OnDestroyManager()
		{
			this.positions.Dispose();
			this.headings.Dispose();
			this.heights.Dispose();
			this.speeds.Dispose();
			this.accelerations.Dispose();
			this.radiuses.Dispose();
			this.durations.Dispose();
			this.times.Dispose();
			this.damages.Dispose();
			this.weaponTypes.Dispose();
			this.projectileTypes.Dispose();
			this.collisionsLayers.Dispose();
			this.dealersLayers.Dispose();
			this.hitsLayers.Dispose();
			this.states.Dispose();
			this.freezings.Dispose();
			this.poisons.Dispose();
			this.piercings.Dispose();
			this.lastTargetsHashes.Dispose();
			this.transforms.Dispose();
			this.moves.Dispose();
			this.hitFleshes.Dispose();
			this.hitObstacles.Dispose();
			this.destroys.Dispose();
		}

		public override void CreateEntity(ref ProjectileEntityData data)
		{
			// Completes scheduled jobs before any column grows.
			dependency.Complete();
			this.positions.CreateData(ref data.position);
			this.headings.CreateData(ref data.heading);
			this.heights.CreateData(ref data.height);
			this.speeds.CreateData(ref data.speed);
			this.accelerations.CreateData(ref data.acceleration);
			this.radiuses.CreateData(ref data.radius);
			this.durations.CreateData(ref data.duration);
			this.times.CreateData(ref data.time);
			this.damages.CreateData(ref data.damage);
			this.weaponTypes.CreateData(ref data.weaponType);
			this.projectileTypes.CreateData(ref data.projectileType);
			this.collisionsLayers.CreateData(ref data.collisionLayer);
			this.dealersLayers.CreateData(ref data.dealerLayer);
			// These runtime columns start from fixed values instead of values from data: no hits,
			// Idle, and a last target hash of 0.
			this.hitsLayers.CreateData(CollisionLayer.None);
			this.states.CreateData(ProjectileState.Idle);
			this.freezings.CreateData(ref data.freezing);
			this.poisons.CreateData(ref data.poison);
			this.piercings.CreateData(ref data.piercing);
			this.lastTargetsHashes.CreateData(default(int));
			this.transforms.Add(data.transform);
			this.moves.CreateData(ref data.move);
			this.hitFleshes.CreateData(ref data.hitFlesh);
			this.hitObstacles.CreateData(ref data.hitObstacle);
			this.destroys.CreateData(ref data.destroy);
		}

		public override void DestroyUnusedEntities()
		{
			dependency.Complete();
			ProjectileState state;
			// Iterates backwards so a removal only moves projectiles already checked; the times
			// column supplies the shared count.
			for (int i = times.Count - 1; i >= 0; --i)
			{
				states.GetData(i, out state);
				if (state == ProjectileState.Finished)
				{
					this.positions.DestroyData(i);
					this.headings.DestroyData(i);
					this.heights.DestroyData(i);
					this.speeds.DestroyData(i);
					this.accelerations.DestroyData(i);
					this.radiuses.DestroyData(i);
					this.durations.DestroyData(i);
					this.times.DestroyData(i);
					this.damages.DestroyData(i);
					this.weaponTypes.DestroyData(i);
					this.projectileTypes.DestroyData(i);
					this.collisionsLayers.DestroyData(i);
					this.dealersLayers.DestroyData(i);
					this.hitsLayers.DestroyData(i);
					this.states.DestroyData(i);
					this.freezings.DestroyData(i);
					this.poisons.DestroyData(i);
					this.piercings.DestroyData(i);
					this.lastTargetsHashes.DestroyData(i);
					// The transform is removed at the same index i as every data column.
					this.transforms.RemoveAtSwapBack(i);
					this.moves.DestroyData(i);
					this.hitFleshes.DestroyData(i);
					this.hitObstacles.DestroyData(i);
					this.destroys.DestroyData(i);
				}
			}
		}

		public override void GetDataArraysUnsafe(out ProjectileArrayData dataArray)
		{
			this.positions.GetDataArray(out dataArray.positions, out dataArray.count);
			this.headings.GetDataArray(out dataArray.headings, out dataArray.count);
			this.heights.GetDataArray(out dataArray.heights, out dataArray.count);
			this.speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
			this.accelerations.GetDataArray(out dataArray.accelerations, out dataArray.count);
			this.radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
			this.durations.GetDataArray(out dataArray.durations, out dataArray.count);
			this.times.GetDataArray(out dataArray.times, out dataArray.count);
			this.damages.GetDataArray(out dataArray.damages, out dataArray.count);
			this.weaponTypes.GetDataArray(out dataArray.weaponTypes, out dataArray.count);
			this.projectileTypes.GetDataArray(out dataArray.projectileTypes, out dataArray.count);
			this.collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
			this.dealersLayers.GetDataArray(out dataArray.dealersLayers, out dataArray.count);
			this.hitsLayers.GetDataArray(out dataArray.hitsLayers, out dataArray.count);
			this.states.GetDataArray(out dataArray.states, out dataArray.count);
			this.freezings.GetDataArray(out dataArray.freezings, out dataArray.count);
			this.poisons.GetDataArray(out dataArray.poisons, out dataArray.count);
			this.piercings.GetDataArray(out dataArray.piercings, out dataArray.count);
			this.lastTargetsHashes.GetDataArray(out dataArray.lastTargetsHashes, out dataArray.count);
			// The transform array is handed over directly rather than through a data view.
			dataArray.transforms = transforms;
			this.moves.GetDataArray(out dataArray.moves, out dataArray.count);
			this.hitFleshes.GetDataArray(out dataArray.hitFleshes, out dataArray.count);
			this.hitObstacles.GetDataArray(out dataArray.hitObstacles, out dataArray.count);
			this.destroys.GetDataArray(out dataArray.destroys, out dataArray.count);
		}

		/// <summary>
		/// Removes every projectile after completing any jobs that may still use the columns.
		/// </summary>
		public void Reset()
		{
			dependency.Complete();
			this.positions.Clear();
			this.headings.Clear();
			this.heights.Clear();
			this.speeds.Clear();
			this.accelerations.Clear();
			this.radiuses.Clear();
			this.durations.Clear();
			this.times.Clear();
			this.damages.Clear();
			this.weaponTypes.Clear();
			this.projectileTypes.Clear();
			this.collisionsLayers.Clear();
			this.dealersLayers.Clear();
			this.hitsLayers.Clear();
			this.states.Clear();
			this.freezings.Clear();
			this.poisons.Clear();
			this.piercings.Clear();
			this.lastTargetsHashes.Clear();
			this.moves.Clear();
			this.hitFleshes.Clear();
			this.hitObstacles.Clear();
			this.destroys.Clear();
			while (this.transforms.length > 0) this.transforms.RemoveAtSwapBack(0);
		}
	}
}
