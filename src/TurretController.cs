/*
 * Drives a stationary turret through a state machine: it idles until a zombie is within sight
 * range, turns the pole towards the nearest one, shoots once the pole is aligned and the weapon is
 * ready, and reloads with a wobbling sweep when the magazine needs it. Init builds the state
 * machine and must run before PrepareToStart, which mounts a pistol and registers an obstacle and
 * a hex used area; PrepareToFinish undoes both. Every state except None dereferences the weapon.
 */
using VELTENOR.Entities;
using UnityEngine;

public sealed class TurretController : MonoBehaviour, IWeaponOwner, IPoolElement
{
	private enum TurretState
	{
		None,
		Idle,
		Aim,
		Shoot,
		Reload
	}

	[SerializeField]
	private WeaponStateInfo weaponStateInfo;

	[SerializeField]
	private Transform weaponSocketTransform;

	[SerializeField]
	private Transform turretPoleTransform;

	[Header("AudioClips")]
	[SerializeField]
	private AudioClip[] reloadAudioClips;

	[SerializeField]
	private float turretSightRange = 13.5f;

	[SerializeField]
	private float damageMultiplier = 1f;

	[SerializeField]
	private float radiusUsedArea = 1f;

	[SerializeField]
	private float radiusObstacles = 0.5f;

	[SerializeField]
	private float reloadingMultiplier = 4.5f;

	private AudioSource audioSource;

	private HexUsedArea usedArea;

	private StateMachine<TurretState> stateMachine;

	private WeaponController weapon;

	private Entity obstaclesEntity = new Entity();

	/// <summary>
	/// Set from the SetWeapon argument; always false when no weapon is mounted.
	/// </summary>
	public bool IsWeaponTimed { get; private set; }

	private AudioClip ReloadAudioClip
	{
		get
		{
			// Returns null when no clips are configured.
			if (reloadAudioClips.Length == 0)
			{
				return null;
			}
			return reloadAudioClips[Random.Range(0, reloadAudioClips.Length)];
		}
	}

	public void Init()
	{
		audioSource = GetComponentInChildren<AudioSource>();
		weaponStateInfo.Reset();
		weaponStateInfo.SetDamageMultiplier("Turret", damageMultiplier);
		// The turret's own reload multiplier and damage factor are applied to the state the weapon
		// is later created with.
		weaponStateInfo.reloadingTimeMultiplier = reloadingMultiplier;
		// Shots are credited to ArenaUnits and hit everything except heroes.
		weaponStateInfo.dealerLayer = CollisionLayer.ArenaUnits;
		weaponStateInfo.collisionLayer = CollisionLayer.AllExcludeHeroes;
		InitStateMachine();
		stateMachine.CurrentState = TurretState.None;
	}

	public void PrepareToStart()
	{
		SetWeapon(WeaponType.Pistol);
		stateMachine.CurrentState = TurretState.Idle;
		AddObstaclesAndUsedArea();
	}

	public void PrepareToFinish()
	{
		// The state is set to None before the weapon is removed, because the handlers of every
		// other state call into the weapon.
		stateMachine.CurrentState = TurretState.None;
		SetWeapon(WeaponType.None);
		RemoveObstacles();
		audioSource.Stop();
	}

	/// <summary>
	/// True parks the turret in None, which has no handlers; false resumes from Idle.
	/// </summary>
	public void EnableForceIdleState(bool enable)
	{
		stateMachine.CurrentState = (enable ? TurretState.None : TurretState.Idle);
	}

	public void Reload()
	{
		weapon.Idle();
		stateMachine.CurrentState = TurretState.Reload;
	}

	public WeaponController GetWeapon()
	{
		return weapon;
	}

	public void SetWeapon(WeaponType type, bool timed = false)
	{
		// Any existing weapon is destroyed first, so only one is mounted at a time.
		if (weapon)
		{
			SceneSingletonBehaviour<WeaponsManager>.Instance.DestroyWeapon(weapon);
			weapon = null;
		}
		if (type != WeaponType.None)
		{
			weapon = SceneSingletonBehaviour<WeaponsManager>.Instance.InstantiateWeapon(type, weaponStateInfo);
			// Passing false makes the weapon take the socket's local pose.
			weapon.transform.SetParent(weaponSocketTransform, false);
			IsWeaponTimed = timed;
			stateMachine.CurrentState = TurretState.Idle;
		}
		else
		{
			IsWeaponTimed = false;
		}
	}

	/// <summary>
	/// Yaw of the pole in radians; Unity reports the euler angle in the range 0–360 degrees.
	/// </summary>
	private float CurrentAngleInRad => turretPoleTransform.localEulerAngles.y * Mathf.Deg2Rad;

	private void InitStateMachine()
	{
		stateMachine = new StateMachine<TurretState>();
		stateMachine.AddState(TurretState.None);
		// Idle idles the weapon and goes straight to Reload if the magazine needs it; its second
		// handler moves to Aim as soon as any zombie is within sight range.
		stateMachine.AddState(TurretState.Idle, delegate
		{
			weapon.Idle();
			if (weapon.NeedReload)
			{
				stateMachine.CurrentState = TurretState.Reload;
			}
		}, delegate
		{
			if (FindEnemyToAttack(out var _))
			{
				stateMachine.CurrentState = TurretState.Aim;
			}
		});
		stateMachine.AddState(TurretState.Aim, delegate
		{
			if (weapon.NeedReload)
			{
				stateMachine.CurrentState = TurretState.Reload;
			}
			else if (weapon.State != WeaponState.ReadyToShoot)
			{
				weapon.Aim();
			}
		}, delegate
		{
			Vector2 targetPosition;
			if (!FindEnemyToAttack(out targetPosition))
			{
				stateMachine.CurrentState = TurretState.Idle;
			}
			else if (RotateToDiraction((targetPosition - MathTools.XZ(base.transform.position)).normalized) && weapon.State == WeaponState.ReadyToShoot)
			{
				stateMachine.CurrentState = TurretState.Shoot;
			}
		});
		stateMachine.AddState(TurretState.Shoot, delegate
		{
			weapon.Shoot();
		}, delegate
		{
			// Goes back to Aim once the weapon is ready again; meanwhile it keeps tracking the
			// nearest target.
			if (weapon.State == WeaponState.ReadyToShoot)
			{
				stateMachine.CurrentState = TurretState.Aim;
			}
			else if (FindEnemyToAttack(out var targetPosition))
			{
				RotateToDiraction((targetPosition - MathTools.XZ(base.transform.position)).normalized);
			}
		});
		stateMachine.AddState(TurretState.Reload, delegate
		{
			weapon.Reload();
		}, delegate
		{
			if (weapon.ReloadingProgress >= 1f)
			{
				stateMachine.CurrentState = TurretState.Idle;
				audioSource.PlayOneShot(ReloadAudioClip);
			}
			else
			{
				// While reloading, the pole sweeps towards a point 45 degrees ahead at 12π·min(p,
				// 1−p) radians per second, peaking at 6π at half progress; e.g. at p = 0.25 and a
				// 0.02 s frame it turns about 0.19 rad. The result is converted back to degrees.
				float angle = CurrentAngleInRad;
				Vector3 localEulerAngles = turretPoleTransform.localEulerAngles;
				localEulerAngles.y = Rotate(angle, angle + Mathf.PI / 4f, 12f * Mathf.PI * ((weapon.ReloadingProgress < 0.5f) ? weapon.ReloadingProgress : (1f - weapon.ReloadingProgress)), Time.deltaTime) * 57.29578f;
				turretPoleTransform.localEulerAngles = localEulerAngles;
			}
		});
	}

	/// <summary>
	/// Steps from towards to by at most value·scale along the shorter arc, since atan2(sin, cos)
	/// wraps the difference into −π..π. Example: from 0.1 to 6.2 gives a wrapped delta of about
	/// −0.18; with value π and scale 0.016 the step is about 0.05, returning 0.05. It returns to
	/// exactly once within reach.
	/// </summary>
	private float Rotate(float from, float to, float value, float scale)
	{
		float delta = to - from;
		delta = Mathf.Atan2(Mathf.Sin(delta), Mathf.Cos(delta));
		value *= scale;
		if (Mathf.Abs(delta) > value)
		{
			if (delta > 0f)
			{
				return from + value;
			}
			return from - value;
		}
		return to;
	}

	private void Update()
	{
		// Skipped when game time is stopped, so no state advances.
		if (Time.deltaTime != 0f)
		{
			stateMachine.Update();
		}
	}

	private bool FindEnemyToAttack(out Vector2 position)
	{
		position = Vector2.zero;
		float minSqrDistance = float.MaxValue;
		Vector2 origin = MathTools.XZ(base.transform.position);
		SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();
		SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetDataArraysUnsafe(out var data);
		// Picks the nearest zombie by squared distance, then accepts it only within sight range;
		// the default range of 13.5 means a squared distance of up to 182.25.
		for (int i = 0; i < data.count; i++)
		{
			float sqrMagnitude = (data.positions[i] - origin).sqrMagnitude;
			if (sqrMagnitude < minSqrDistance)
			{
				minSqrDistance = sqrMagnitude;
				position = data.positions[i];
			}
		}
		// With no zombies there is nothing to attack; otherwise the nearest must lie within
		// sight range.
		if (data.count == 0 || (position - origin).sqrMagnitude > turretSightRange * turretSightRange)
		{
			return false;
		}
		return true;
	}

	private bool RotateToDiraction(Vector2 direction)
	{
		// atan2(x, y) measures the heading from the +Z axis towards +X, matching the pole's yaw;
		// the turn rate is capped at π radians per second.
		float targetAngle = Mathf.Atan2(direction.x, direction.y);
		float angle = CurrentAngleInRad;
		angle = Rotate(angle, targetAngle, Mathf.PI, Time.deltaTime);
		turretPoleTransform.localEulerAngles = new Vector3(0f, angle * 57.29578f, 0f);
		weapon.AimDirection = direction;
		// Exact equality works because Rotate returns the target value itself on arrival.
		if (targetAngle != angle)
		{
			return false;
		}
		return true;
	}

	private void AddObstaclesAndUsedArea()
	{
		Vector2 position = MathTools.XZ(base.transform.position);
		SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.CreateEntity(obstaclesEntity, new ObstacleEntityData
		{
			position = position,
			radius = radiusObstacles
		});
		// The used-area radius is rounded to whole hexes, e.g. 1.4 becomes 1.
		usedArea = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(position, (uint)Mathf.RoundToInt(radiusUsedArea));
	}

	private void RemoveObstacles()
	{
		SceneSingletonBehaviour<SystemsManager>.Instance.ObstaclesSystem.DestroyEntity(obstaclesEntity);
		SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
		usedArea = null;
	}
}
