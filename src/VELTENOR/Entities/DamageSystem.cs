/*
 * Stores short-lived area damages as parallel columns, one ComponentDataArray per field, where
 * index i in every column belongs to the same damage. Damages are created and removed on all
 * columns together, which keeps the columns aligned, and jobs receive the columns through
 * GetDataArraysUnsafe. A damage lives until its time, advanced by UpdateDamagesSystem, exceeds its
 * duration.
 */
using Unity.Collections;

namespace VELTENOR.Entities
{
	public sealed class DamageSystem : СuttedDataSystem<DamageEntityData, DamageArrayData>
	{
		private ComponentDataArray<UnityEngine.Vector2> positions;
		private ComponentDataArray<float> heights;
		private ComponentDataArray<float> radiuses;
		private ComponentDataArray<float> damages;
		private ComponentDataArray<float> poisons;
		private ComponentDataArray<float> durations;
		private ComponentDataArray<float> times;
		private ComponentDataArray<CollisionLayer> collisionsLayers;
		private ComponentDataArray<CollisionLayer> dealersLayers;

		/// <summary>
		/// Every column gets the same capacity, so they can grow in step.
		/// </summary>
		public override void OnCreateManager(int capacitys)
		{
			this.positions = new ComponentDataArray<UnityEngine.Vector2>(capacitys);
			this.heights = new ComponentDataArray<float>(capacitys);
			this.radiuses = new ComponentDataArray<float>(capacitys);
			this.damages = new ComponentDataArray<float>(capacitys);
			this.poisons = new ComponentDataArray<float>(capacitys);
			this.durations = new ComponentDataArray<float>(capacitys);
			this.times = new ComponentDataArray<float>(capacitys);
			this.collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
			this.dealersLayers = new ComponentDataArray<CollisionLayer>(capacitys);
		}

		public override void OnDestroyManager()
		{
			this.positions.Dispose();
			this.heights.Dispose();
			this.radiuses.Dispose();
			this.damages.Dispose();
			this.poisons.Dispose();
			this.durations.Dispose();
			this.times.Dispose();
			this.collisionsLayers.Dispose();
			this.dealersLayers.Dispose();
		}

		public override void CreateEntity(ref DamageEntityData data)
		{
			// Completes scheduled jobs first, since they may still be reading columns that are
			// about to change.
			dependency.Complete();
			this.positions.CreateData(ref data.position);
			this.heights.CreateData(ref data.height);
			this.radiuses.CreateData(ref data.radius);
			this.damages.CreateData(ref data.damage);
			this.poisons.CreateData(ref data.poison);
			this.durations.CreateData(ref data.duration);
			this.times.CreateData(ref data.time);
			this.collisionsLayers.CreateData(ref data.collisionLayer);
			this.dealersLayers.CreateData(ref data.dealerLayer);
		}

		public override void DestroyUnusedEntities()
		{
			dependency.Complete();
			int count;
			NativeArray<float> times;
			this.times.GetDataArray(out times, out count);
			NativeArray<float> durations;
			this.durations.GetDataArray(out durations, out count);
			// Walking backwards means a removal at i only moves elements already visited, whether
			// later elements shift down or the last one is swapped in.
			for (int i = count - 1; i >= 0; --i)
			{
				// The comparison is strictly greater, so a damage with duration 0.5 still exists
				// while its time equals 0.5.
				if (times[i] > durations[i])
				{
					this.positions.DestroyData(i);
					this.heights.DestroyData(i);
					this.radiuses.DestroyData(i);
					this.damages.DestroyData(i);
					this.poisons.DestroyData(i);
					this.durations.DestroyData(i);
					this.times.DestroyData(i);
					this.collisionsLayers.DestroyData(i);
					this.dealersLayers.DestroyData(i);
				}
			}
		}

		public override void GetDataArraysUnsafe(out DamageArrayData dataArray)
		{
			// Each call overwrites count, and the final value matches because all columns keep
			// equal lengths.
			this.positions.GetDataArray(out dataArray.positions, out dataArray.count);
			this.heights.GetDataArray(out dataArray.heights, out dataArray.count);
			this.radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
			this.damages.GetDataArray(out dataArray.damages, out dataArray.count);
			this.poisons.GetDataArray(out dataArray.poisons, out dataArray.count);
			this.durations.GetDataArray(out dataArray.durations, out dataArray.count);
			this.times.GetDataArray(out dataArray.times, out dataArray.count);
			this.collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
			this.dealersLayers.GetDataArray(out dataArray.dealersLayers, out dataArray.count);
		}
	}
}
