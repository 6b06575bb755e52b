/*
 * Spawns, tracks and recycles zombies through one pool per ZombieType, indexed by the enum's
 * integer value. Init registers each tagged target area as an entity, maps types to their
 * inspector info and builds the pools, whose factory instantiates a random prefab under the
 * zombies root. InstantiateZombie takes a pooled controller, scales its mode config by the damage
 * and hp multipliers and starts it. DestroyZombie finishes a zombie and returns it to its pool.
 * Global settings such as hot temper, sight and speed are stored here and pushed to the zombies
 * that are alive.
 */
using VELTENOR.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using Entity = VELTENOR.Entities.Entity;

public class ZombiesManager : SceneSingletonBehaviour<ZombiesManager>
{
	[Serializable]
	private class ZombieInfo
	{
		public ZombieType type;
		public BaseZombieController[] prefabs;
		public ZombieConfigWrapper survivalConfig;
		public ZombieConfigWrapper tdConfig;
		public ZombieConfigWrapper coopConfig;

		/// <summary>
		/// Modes without their own case fall back to the survival config.
		/// </summary>
		public ZombieConfigWrapper GetConfig(ModeType mode)
		{
			switch (mode)
			{
				case ModeType.Survival:
					return survivalConfig;
				case ModeType.Td:
					return tdConfig;
				case ModeType.Coop:
					return coopConfig;
				default:
					return survivalConfig;
			};
		}

		/// <summary>
		/// This size is passed to the pool for this type; types without an entry use 1.
		/// </summary>
		public int initialPoolSize = 1;
	}

	[Header("Zombies information")]
	[SerializeField]
	private ZombieInfo[] zombiesInfo;

	[Header("Zombies limit")]
	[SerializeField]
	private int maxZombiesInScene = int.MaxValue;

	[Header("Tags")]
	[SerializeField]
	[CustomAttributes.TagAsString]
	private string zombiesRootTag = "";
	[SerializeField]
	[CustomAttributes.TagAsString]
	private string targetAreaTag = "";

	[Header("Dev")]
	[SerializeField]
	[CustomAttributes.ReadOnly]
	private float damageMultiplier = 1;
	[SerializeField]
	[CustomAttributes.ReadOnly]
	private float hpMultiplier = 1;
	[SerializeField]
	[CustomAttributes.ReadOnly]
	private bool hotTempered = false;
	[SerializeField]
	[CustomAttributes.ReadOnly]
	private bool ableSee = true;

	private Transform zombiesRootTransform;
	/// <summary>
	/// Indexed by (int)ZombieType; a slot stays null for any type that has no entry in zombiesInfo.
	/// </summary>
	private ZombieInfo[] zombiesInfoMap;

	private Pool<BaseZombieController>[] zombiesPool;

	protected override void Init()
	{
		// GameMode starts as Survival, which selects the configs until it is changed.
		GameMode = ModeType.Survival;

		var targetAreas = GameObject.FindGameObjectsWithTag(targetAreaTag);
		foreach (var targetAreaObject in targetAreas)
		{
			// Every object carrying targetAreaTag must have a TargetAreaComponent; its radius is
			// squared once here for the entity.
			var targetAreaComponent = targetAreaObject.GetComponent<TargetAreaComponent>();
            SceneSingletonBehaviour<SystemsManager>.Instance.TargetAreasSystem.CreateEntity(new Entity(), new TargetAreaEntityData()
            {
                position = targetAreaComponent.Position,
                target = targetAreaComponent.Target,
                radius = targetAreaComponent.Radius,
                radiusSqr = targetAreaComponent.Radius * targetAreaComponent.Radius
            });
		}

		zombiesRootTransform = GameObject.FindGameObjectWithTag(zombiesRootTag).transform;

		// Set up Type to Info map
		var zombiesTypes = Enum.GetValues(typeof(ZombieType));
		// The map and the pools are sized by the number of enum values, so the enum's integer
		// values must run from 0 without gaps. If two entries share a type, the later one wins.
		zombiesInfoMap = new ZombieInfo[zombiesTypes.Length];

		foreach (ZombieInfo value in zombiesInfo)
		{
			zombiesInfoMap[(int)value.type] = value;
		}

		zombiesPool = new Pool<BaseZombieController>[zombiesTypes.Length];

		foreach (ZombieType type in zombiesTypes)
		{
			zombiesPool[(int)type] = new Pool<BaseZombieController>(GetDefaultPoolSize(type), () =>
			{
				// Each new pool object gets a fresh random prefab, parented under the zombies
				// root, and runs Init once; getting an object activates it and releasing
				// deactivates it.
				var zombieController = Instantiate(GetRandomZombiePrefab(type), zombiesRootTransform);
				zombieController.Init();
				return zombieController;
			}, value =>
			{
				Destroy(value.gameObject);
			}, value =>
			{
				value.gameObject.SetActive(true);
			}, value =>
			{
                value.gameObject.SetActive(false);
			});
		}
	}

	private BaseZombieController GetRandomZombiePrefab(ZombieType type)
	{
		ZombieInfo info = zombiesInfoMap[(int)type];
		// Random.Range with integers excludes the upper bound, so with 3 prefabs the indexes 0 to
		// 2 are equally likely.
		return info.prefabs[UnityEngine.Random.Range(0, info.prefabs.Length)];
	}

	private int GetDefaultPoolSize(ZombieType type)
	{
		// Uses the first entry with this type, unlike the map, where the last entry wins.
		var info = Array.Find(zombiesInfo, value => value.type == type);
		if (info != null)
		{
			return info.initialPoolSize;
		}
		return 1;
	}

	public BaseZombieController InstantiateZombie(ZombieType type)
	{
		// Returns null once the limit is reached, so callers must check the result.
		if (AliveCount() < maxZombiesInScene)
		{
			var zombieController = zombiesPool[(int)type].GetNewObject();
			var config = zombiesInfoMap[(int)type].GetConfig(GameMode).Config;
			// The multipliers scale the fetched config: damage 10 with damageMultiplier 1.5
			// becomes 15.
			config.damage = config.damage * damageMultiplier;
			config.maxHp = config.maxHp * hpMultiplier;
			zombieController.transform.localPosition = Vector3.zero;
			zombieController.PrepareToStart(Vector2.zero, config);
			// The current global hot-temper and sight settings are copied to each new zombie.
			zombieController.HotTempered = hotTempered;
			zombieController.AbleSee = ableSee;
			return zombieController;
		}
		return null;
	}

	public BaseZombieController InstantiateZombie(ZombieType type, Vector2 position)
	{
		if (AliveCount() < maxZombiesInScene)
		{
			var zombieController = zombiesPool[(int)type].GetNewObject();
			var config = zombiesInfoMap[(int)type].GetConfig(GameMode).Config;
			config.damage = config.damage * damageMultiplier;
			config.maxHp = config.maxHp * hpMultiplier;
			zombieController.transform.localPosition = position.XAY();
			zombieController.PrepareToStart(position, config);
			zombieController.HotTempered = hotTempered;
			zombieController.AbleSee = ableSee;
			return zombieController;
		}
		return null;
	}

	public void DestroyZombie(BaseZombieController zombie)
	{
		// PrepareToFinish runs before Release, so a simple zombie is already in Empty when the
		// pool deactivates it; the pool is chosen by the zombie's config type.
		zombie.PrepareToFinish();
		zombiesPool[(int)zombie.Config.type].Release(zombie);
	}

	public void Reset()
	{
		foreach (var zombieController in ActiveZombies)
		{
			DestroyZombie(zombieController);
		}
		// Multipliers and flags return to their defaults; SpeedMultiplier writes through to the
		// zombies system.
		damageMultiplier = 1;
		hpMultiplier = 1;
		SpeedMultiplier = 1;
		hotTempered = false;
        ableSee = true;
	}

	public void KillAll()
	{
		foreach (var zombieController in AliveZombies)
		{
			zombieController.Kill();
		}
	}

	public void KillAllButBoss()
	{
		foreach (var zombieController in AliveZombies)
		{
			if (!IsZombieTypeBoss(zombieController.Config.type))
			{
				zombieController.Kill();
			}
		}
	}

	public void SetFreezings(float freezing, float speedMultiplier)
	{
		// Completes the systems manager's pending dependency before the arrays are read and
		// written.
		SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

		SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.SpeedMultiplier = speedMultiplier;
		SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombieArrayData);

		for (int index = 0; index < zombieArrayData.count; ++index)
		{
			// Freezing only ever lowers: a zombie at 0.8 with freezing 0.5 drops to 0.5, while one
			// at 0.3 keeps 0.3.
			if (freezing < zombieArrayData.freezings[index])
			{
				zombieArrayData.freezings[index] = freezing;
			}
		}
	}

	public float SpeedMultiplier
	{
		// This value is not stored here; it reads and writes the zombies system's value.
		get => SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.SpeedMultiplier;
		set => SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.SpeedMultiplier = value;
	}

	public float DamageMultiplier
	{
		get => damageMultiplier;
		set => damageMultiplier = value;
	}

	public float HpMultiplier
	{
		get => hpMultiplier;
		set => hpMultiplier = value;
	}

	public bool HotTemperedDamage
	{
		get => hotTempered;
		set
		{
			hotTempered = value;

			// Unlike AbleSee, every write is pushed to alive zombies, even when the value is
			// unchanged.
			foreach (var zombieController in AliveZombies)
			{
				zombieController.HotTempered = hotTempered;
			}
		}
	}

	public bool AbleSee
	{
		get => ableSee;
		set
		{
			// Only a change is pushed to alive zombies.
			if (ableSee != value)
			{
				ableSee = value;

				foreach (var zombieController in AliveZombies)
				{
					zombieController.AbleSee = ableSee;
				}
			}
		}
	}

	public ModeType GameMode
	{
		get;
		set;
	}

	public static bool IsZombieTypeBoss(ZombieType type)
	{
		switch (type)
		{
			case ZombieType.BigBoss:
			case ZombieType.BigdumbBoss:
			case ZombieType.RhinoBoss:
			case ZombieType.DinosaurBoss:
			case ZombieType.FlyingBoss:
			case ZombieType.TwoheadedBoss:
				return true;
		}
		return false;
	}

	public IEnumerable<BaseZombieController> ActiveZombies
	{
		get
		{
			foreach (var pool in zombiesPool)
			{
				// Each pool is walked from its last index down to 0.
				for (var i = pool.Count - 1; i >= 0; --i)
				{
					yield return pool[i];
				}
			}
		}
	}

	public IEnumerable<BaseZombieController> AliveZombies
	{
		get
		{
			foreach (var pool in zombiesPool)
			{
				for (var i = pool.Count - 1; i >= 0; --i)
				{
					if (pool[i].IsAlive)
					{
						yield return pool[i];
					}
				}
			}
		}
	}

	public IEnumerable<BaseZombieController> AliveZombiesByType(ZombieType type)
	{
		var index = (int)type;
		for (var i = zombiesPool[index].Count - 1; i >= 0; --i)
		{
			if (zombiesPool[index][i].IsAlive)
			{
				yield return zombiesPool[index][i];
			}
		}
	}

	public IEnumerable<BaseZombieController> DeadZombies
	{
		get
		{
			foreach (var pool in zombiesPool)
			{
				for (var i = pool.Count - 1; i >= 0; --i)
				{
					if (!pool[i].IsAlive)
					{
						yield return pool[i];
					}
				}
			}
		}
	}

	public int AliveCount()
	{
		var alive = 0;
		// Sums every pool's Count without checking IsAlive.
		foreach (var pool in zombiesPool)
		{
			alive += pool.Count;
		}
		return alive;
	}
}
