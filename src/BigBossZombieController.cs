/*
 * Drives a boss zombie through a state machine built once in Init: it appears, screams, walks or
 * runs toward its target, attacks, takes damage, dies and dissolves. Init must run before
 * PrepareToStart, which moves the machine from ForceIdle to Appear. Each frame Update first
 * handles the invulnerability timer and the health bands, then plays steps, then ticks the current
 * state. Falling into a new quarter of max health makes the boss invulnerable, sets a pending
 * special attack and forces a scream or an attack; the next scream peak or landed hit spends it on
 * hex drawings. While invulnerable, landed attacks and screams are counted until the boss opens up
 * for a timed window.
 */
using System;
using CustomAttributes;
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class BigBossZombieController : BaseZombieController
{
	enum BigBossAction
	{
		Idle,
		Walk,
		Run,
		Attack,
		Dying,
		Dead,
		ForceIdle,
		Scream,
		ReceiveDamage,
		Appear
	}

#pragma warning disable 0414

    [Header("BigBoss Config")]
	[SerializeField]
	private float appearingDuration = 1;
	[SerializeField]
	private uint usedAreaRadius = 1;

	[Header("BigBoss Attacks Settings")]
	[SerializeField]
	private AudioClip[] attackAudioClips = null;
	[SerializeField]
	private AudioClip screamAudioClip = null;
	[SerializeField, Expand("type")]
	private HexDrawingTypeInfo specialPreAttackDrawing;
	[SerializeField, Expand("type")]
	private HexDrawingTypeInfo specialAttackDrawing;
	[SerializeField, Expand(true, false, "type")]
	private HexDrawingTypeInfo[] specialAttackDrawingWaves;
	[SerializeField]
	private HexDrawingWaveConfig specialAttackDrawingWaveConfig;
	[SerializeField]
	private HexWaveConfig attackWaveConfig;
	[SerializeField]
	private Transform handTransform;
	[SerializeField]
	private Transform neckTransform;

	[Header("BigBoss Immune Settings")]
	[SerializeField]
	private int bossInvulnerableAttackToLose = 3;
	[SerializeField]
	private float bossInvulnerableCulldownDuration = 5;

	[Header("Noise settings")]
	[SerializeField]
	private AudioClip noiseAudioClip = null;
	[SerializeField]
	private float decreaseVolumeDuration = 1;
	[SerializeField]
	private float resumeVolumeDuration = 1;

	[Header("Steps")]
	[SerializeField]
	private AudioClip[] stepAudioClips = null;

	/// <summary>
	/// Shared timer for Appear, Dying and Dead, each of which zeroes it on entry.
	/// </summary>
	[SerializeField, ReadOnly]
	private float stateTime = 0;
	/// <summary>
	/// Pending special-attack flag: set when the health band changes, cleared by
	/// TryMakeSpecialAttack.
	/// </summary>
	[SerializeField, ReadOnly]
	private bool specialAttack = false;
	[SerializeField, ReadOnly]
	private int bossInvulnerableAttackToLoseCount = 0;
	/// <summary>
	/// Seconds of vulnerability left; zero or below means invulnerable (see the Invulnerable
	/// property).
	/// </summary>
	[SerializeField, ReadOnly]
	private float bossInvulnerableCulldownTime = 0;
	[SerializeField, ReadOnly]
	private BigBossZombieTools.HealthStatus healthStatus = 0;

#pragma warning restore 0414

	private StateMachine<BigBossAction> stateMachine;

	private HexUsedArea usedArea = null;
	/// <summary>
	/// Master volume captured at a scream, or -1 when no fade is pending; PrepareToFinish uses it
	/// to put the volume back.
	/// </summary>
	private float screamRestoreVolume = -1;

	private Animator animator;
	private SkinnedMeshRenderer meshRenderer;

	private CurveEvent deathEvent;
	private CurveEvent attackEvent;
	private CurveEvent attackFinishEvent;
	private CurveEvent screamEvent;
	private CurveEvent screamFinishEvent;
	private CurveEvent stepEvent;
	/// <summary>
	/// Elapses after 0.83 s of accumulated frame time, which ends the ReceiveDamage state.
	/// </summary>
	private TimeEvent receiveDamageEvent;

	public override void Init()
	{
        base.Init();
		animator = GetComponentInChildren<Animator>();
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

		deathEvent = new CurveEvent(animator, "Death");
		attackEvent = new CurveEvent(animator, "Attack");
		attackFinishEvent = new CurveEvent(animator, "AttackFinish");
		screamEvent = new CurveEvent(animator, "Scream");
		screamFinishEvent = new CurveEvent(animator, "ScreamFinish");
		stepEvent = new CurveEvent(animator, "Step");
		// Wires each animation-curve marker and the hit timer to the animator found under this
		// object, then registers every state.
		receiveDamageEvent = new TimeEvent(.83f);

		stateMachine = new StateMachine<BigBossAction>();
		stateMachine.AddState(BigBossAction.Appear,
			() =>
			{
				preferSpeed = 0;
				stateTime = 0;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				animator.speed = freezing;
				stateTime += Time.deltaTime;
				if (stateTime > appearingDuration)
				{
					stateMachine.CurrentState = BigBossAction.Scream;
				}
			});
		stateMachine.AddState(BigBossAction.Scream,
			() =>
			{
				preferSpeed = 0;
				stateTime = 0;
				screamEvent.Reset();
				screamFinishEvent.Reset();
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueScream);
				// Claims the boss's hex area as it stands still for the scream.
				UpdateUsedArea();
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				animator.speed = freezing;
				if (screamEvent.Check())
				{
					var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BigBossScream);
					effect.transform.position = neckTransform.position;
					SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);
                    AutoSingletonBehaviour<PadsManager>.Instance.VibrateBigBossScream();
					audioSource.PlayOneShot(screamAudioClip);
					// Spends any pending special attack at the scream peak.
					TryMakeSpecialAttack();

					// Drops the master volume to about zero over decreaseVolumeDuration, plays the
					// noise clip, then raises it back over resumeVolumeDuration. Each frame takes
					// volume * dt / duration, so with volume 1 and duration 1 s the sum of the
					// steps is about 1. The final invoke, a fixed step after both ramps, sets the
					// exact captured value so per-frame drift does not linger.
					float volume = SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume;
					screamRestoreVolume = volume;
					this.InvokeRepeatingWithDuration(() =>
					{
						SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume -= volume * Time.deltaTime / decreaseVolumeDuration;
					}, null, 0f, 0f, duration: decreaseVolumeDuration);
					this.Invoke(() =>
					{
						SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(noiseAudioClip);
					}, decreaseVolumeDuration);
					// Given decreaseVolumeDuration where the first ramp gets 0, so the rise
					// follows the drop.
					this.InvokeRepeatingWithDuration(() =>
					{
						SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume += volume * Time.deltaTime / resumeVolumeDuration;
					}, null, decreaseVolumeDuration, 0f, duration: resumeVolumeDuration);
					this.Invoke(() =>
					{
						SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume = volume;
						screamRestoreVolume = -1;
					}, decreaseVolumeDuration + resumeVolumeDuration + Time.fixedDeltaTime);
				}
				if (screamFinishEvent.Check())
				{
					stateMachine.CurrentState = BigBossAction.Idle;
				}
			}, () =>
			{
				// The third callback, passed null for the other states, counts a scream toward the
				// invulnerability counter when it runs while invulnerable.
				if (Invulnerable) bossInvulnerableAttackToLoseCount++;
			});
		stateMachine.AddState(BigBossAction.ReceiveDamage,
			() =>
			{
				preferSpeed = 0;
				stateTime = 0;
				receiveDamageEvent.Reset();
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueReceiveDamage);
				UpdateUsedArea();
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				animator.speed = freezing;
				if (receiveDamageEvent.Check(Time.deltaTime))
				{
					stateMachine.CurrentState = BigBossAction.Run;
				}
			}, null,
			() => stateMachine.CurrentState == BigBossAction.Idle ||
			      stateMachine.CurrentState == BigBossAction.Walk ||
			      stateMachine.CurrentState == BigBossAction.Run ||
			      stateMachine.CurrentState == BigBossAction.Attack);
		stateMachine.AddState(BigBossAction.ForceIdle,
			() =>
			{
				preferSpeed = 0;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
			},
			() =>
			{
				animator.speed = freezing;
			});
		stateMachine.AddState(BigBossAction.Idle,
			() =>
			{
				preferSpeed = 0;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				animator.speed = freezing;
				// Starts walking once the target comes within walk-detect range.
				if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
				{
					stateMachine.CurrentState = BigBossAction.Walk;
				}
			});
		stateMachine.AddState(BigBossAction.Walk,
			() =>
			{
				preferSpeed = Config.walkSpeed;
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				// Re-claims the area every frame because the boss is moving.
				UpdateUsedArea();
				// Actual speed relative to the wanted speed, scaled by freezing. For example,
				// speed 1.5 with preferSpeed 3 and freezing 1 gives 0.5, so the walk animation
				// plays at half speed.
				float speedProgress = (speed / preferSpeed) * freezing;
				// The run range depends on whether the target can be seen.
				if (distanceToTargetSqr < (ableSee ? Config.TargetDetectDistanceSqrToRun : Config.InvisibleTargetDetectDistanceSqrToRun))
				{
					stateMachine.CurrentState = BigBossAction.Run;
				}
				else
				{
					// Below 0.01 the boss is effectively stuck, so it shows the idle pose instead
					// of walking in place.
					if (speedProgress < BigBossZombieTools.speedToTransitionToIdle)
					{
						animator.speed = freezing;
						animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
					}
					else
					{
						animator.speed = speedProgress;
						animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueWalk);
					}
				}
			});
		stateMachine.AddState(BigBossAction.Run,
			() =>
			{
				preferSpeed = Config.runSpeed;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueRun);
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				float speedProgress = (speed / preferSpeed) * freezing;
				if (distanceToTargetSqr < Config.AttackDistanceSqr)
				{
					stateMachine.CurrentState = BigBossAction.Attack;
				}
				else
				{
					if (speedProgress < BigBossZombieTools.speedToTransitionToIdle)
					{
						animator.speed = freezing;
						animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
					}
					else
					{
						animator.speed = speedProgress;
						animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueRun);
					}
				}
				UpdateUsedArea();
			});
		stateMachine.AddState(BigBossAction.Attack,
			() =>
			{
				preferSpeed = 0;
				attackEvent.Reset();
				attackFinishEvent.Reset();
				// Attacks play at normal speed, ignoring freezing, and the state's update never
				// changes it.
				animator.speed = 1;
				audioSource.PlayOneShot(AttackAudioClip);
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueAttack);
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
				if (attackEvent.Check())
				{
					// The hit reaches beyond the attack range by distanceToMakeDamage and is
					// compared squared. For example, 2 + 0.5 gives 2.5, so a squared distance
					// under 6.25 lands.
					float attackDistance = Config.attackDistance + Config.distanceToMakeDamage;
					if (distanceToTargetSqr < attackDistance * attackDistance)
					{
						// A special attack centres damage on the boss itself and skips the hex
						// wave; a normal one strikes at the hand.
						bool specialAttack = TryMakeSpecialAttack();
						var position = specialAttack ? transform.localPosition : handTransform.position;
						// Flattened to the ground plane before taking XZ for the wave, the damage
						// and the effect.
						position.y = 0;
						if (!specialAttack)
						{
							SceneSingletonBehaviour<HexManager>.Instance.CreateWave(position.XZ(), ref attackWaveConfig);
						}
						Tools.MakeDamage(CollisionLayer.BigBoss, CollisionLayer.Heroes, position.XZ(), Config.attackRadius, Config.damage, 0, 0);
						audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip(0));
						var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BigBossAttack);
						effect.transform.position = position;
						SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(position);
						AutoSingletonBehaviour<PadsManager>.Instance.VibrateBigBossAttack();

						// Hot-tempered bosses hurt themselves on each landed hit, but only while
						// vulnerable.
						if (HotTempered && !Invulnerable)
						{
							Health -= Config.hotTemperedDamage;
						}

						if (Invulnerable) bossInvulnerableAttackToLoseCount++;
					}
				}
				if (attackFinishEvent.Check())
				{
					// Chases again if the target moved out of range, otherwise waits in Idle and
					// re-evaluates from there.
					stateMachine.CurrentState = distanceToTargetSqr > Config.AttackDistanceSqr ? BigBossAction.Run : BigBossAction.Idle;
				}
			});
		stateMachine.AddState(BigBossAction.Dying,
			() =>
			{
				preferSpeed = 0;
				stateTime = 0;
				deathEvent.Reset();

				animator.speed = 1;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueDying);

				var position = transform.position;
				EffectsManager effectsManager = SceneSingletonBehaviour<EffectsManager>.Instance;
				GameObject fx = effectsManager.InstantiateEffect(EffectType.BloodExplosion);
				fx.transform.position = position;
				fx = effectsManager.InstantiateEffect(EffectType.BloodSplatsOnTheFloor);
				fx.transform.position = position;

				audioSource.PlayOneShot(soundConfig.DeathAudioClip);
				// The entity is destroyed at the start of dying, while the animation and effects
				// keep playing on this object.
				DestroyEntity();

				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

				SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);
				AutoSingletonBehaviour<AchievementsManager>.Instance.Set(AchievementType.Smasher, 1f);
			},
			() =>
			{
				ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

				if (deathEvent.Check())
				{
					Vector3 position = transform.position;
					SceneSingletonBehaviour<HexManager>.Instance.AddBlood(position.XZ());
					audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
				}

				stateTime += Time.deltaTime;
				// After 5 s of the dying animation the boss goes to Dead.
				if (stateTime > 5f)
				{
					stateMachine.CurrentState = BigBossAction.Dead;
				}
			}, null,
			() => stateMachine.CurrentState != BigBossAction.Dying && stateMachine.CurrentState != BigBossAction.Dead);
		stateMachine.AddState(BigBossAction.Dead,
			() =>
			{
				preferSpeed = 0;
				stateTime = 0;
				animator.speed = 1;
				animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueDead);
				RemoveUsedArea();
			},
			() =>
			{
				stateTime += Time.deltaTime;
				// Dissolve runs from 0 to 1 over the same 5 s, after which the manager removes the
				// zombie.
				ZombieEffectsTools.SetDissolve(meshRenderer, stateTime / 5f);
				if (stateTime > 5f)
				{
					SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
				}
			}, null,
			() => stateMachine.CurrentState == BigBossAction.Dying);
		// Parks the boss until PrepareToStart switches it to Appear.
		stateMachine.CurrentState = BigBossAction.ForceIdle;
	}

	public override void PrepareToStart(Vector2 position, ZombieConfig config)
	{
		base.PrepareToStart(position, config);

		var material = visualConfig.GetRandomMaterial();
		if (material != null) meshRenderer.material = material;
		ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor);
		// Clears any dissolve left over from a previous death.
		ZombieEffectsTools.SetDissolve(meshRenderer, 0);

		stateMachine.CurrentState = BigBossAction.Appear;
		specialAttack = false;
		// Every spawn starts invulnerable with a zeroed counter and full-health status, so no band
		// change fires on the first frame.
		Invulnerable = true;
		healthStatus = BigBossZombieTools.HealthStatus.Full;
	}

	public override void PrepareToFinish()
	{
		base.PrepareToFinish();
		RemoveUsedArea();
		// Stops pending volume fades and invokes started by a scream, so they do not outlive the
		// boss; a lowered master volume is put back to its pre-scream value.
		StopAllCoroutines();
		if (screamRestoreVolume >= 0)
		{
			SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume = screamRestoreVolume;
			screamRestoreVolume = -1;
		}
	}

	public override float Health
	{
		get { return hp; }
		protected set
		{
			hp = value;
			// Any write that reaches zero or below, from a hit, damage over time or hot-tempered
			// self-damage, sends the boss into Dying.
			if (hp <= 0)
			{
				stateMachine.CurrentState = BigBossAction.Dying;
			}
		}
	}

	public override void EnableForceIdleState(bool enable)
	{
		base.EnableForceIdleState(enable);
		// Leaving force-idle always resumes from Idle rather than the earlier state.
		stateMachine.CurrentState = enable ? BigBossAction.ForceIdle : BigBossAction.Idle;
	}

	public override void TakeDamage(ref DamageData damageData)
	{
		// While invulnerable a hit only plays a clang and a metal effect at the hit point raised
		// to its height; health is untouched and no hit reaction starts.
		if (Invulnerable)
		{
			audioSource.PlayOneShot(soundConfig.TakeDamageAudioClip);
			var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BulletHitMetal);
			effect.transform.position = damageData.position.XAY(damageData.height);
		}
		else
		{
			base.TakeDamage(ref damageData);
			// Vulnerable hits lower health through the base class and then request the hit
			// reaction, which the ReceiveDamage predicate may refuse.
			stateMachine.CurrentState = BigBossAction.ReceiveDamage;
		}
	}

	protected override void CreateEntity(ref ZombieEntityInitData data)
	{
		// Turns the new entity to face the nearest target before the base class creates it.
		Tools.FindNearestZombiesTargetPosition(data.position, out Vector2 targetPosition);
		data.heading = (targetPosition - data.position).normalized;
		base.CreateEntity(ref data);
	}

	void Update()
	{
		// A paused frame skips everything, including the vulnerability countdown and state
		// updates.
		if (Time.deltaTime == 0) return;

		if (Invulnerable)
		{
			// After bossInvulnerableAttackToLose counted attacks or screams the boss opens up for
			// bossInvulnerableCulldownDuration seconds, shown by an effect parented to it.
			if (bossInvulnerableAttackToLoseCount >= bossInvulnerableAttackToLose)
			{
				Invulnerable = false;
				SceneSingletonBehaviour<EffectsManager>.Instance
						.InstantiateEffect(EffectType.BigBossVulnerable, bossInvulnerableCulldownDuration)
						.transform.SetParent(transform, false);
			}
		}
		else
		{
			// Counting down to zero or below makes the boss invulnerable again.
			bossInvulnerableCulldownTime -= Time.deltaTime;
			// Damage over time applies only while vulnerable.
			if (damagePerSec != 0 && IsAlive)
			{
				Health -= damagePerSec * Time.deltaTime;
			}
		}

		// hp > 0 keeps a fatal drop from starting a special attack instead of Dying. For example,
		// going from 0.8 to 0.6 of max health moves from Full to AlmostFull and forces an attack.
		var newHealthStatus = BigBossZombieTools.GetHealthStatus(hp / Config.maxHp);
		if (healthStatus != newHealthStatus && hp > 0)
		{
			healthStatus = newHealthStatus;
			specialAttack = true;

			// Full has no case here: it only sets the flag and status.
			switch (healthStatus)
			{
				case BigBossZombieTools.HealthStatus.Half:
					Invulnerable = true;
					stateMachine.CurrentState = BigBossAction.Scream;
					SceneSingletonBehaviour<HexManager>.Instance.CreateDrawing(Vector2.zero, specialPreAttackDrawing.Type);
					break;
				case BigBossZombieTools.HealthStatus.AlmostDead:
				case BigBossZombieTools.HealthStatus.AlmostFull:
					Invulnerable = true;
					stateMachine.CurrentState = BigBossAction.Attack;
					SceneSingletonBehaviour<HexManager>.Instance.CreateDrawing(Vector2.zero, specialPreAttackDrawing.Type);
					break;
			}
		}

		UpdateSteps();
		stateMachine.Update();
	}

	private AudioClip AttackAudioClip
	{
		// Returns null for an empty array; Random.Range with ints excludes the upper bound, so any
		// index is valid.
		get { return attackAudioClips.Length == 0 ? null : attackAudioClips[Random.Range(0, attackAudioClips.Length)]; }
	}

	private AudioClip StepAudioClip
	{
		get { return stepAudioClips.Length == 0 ? null : stepAudioClips[Random.Range(0, stepAudioClips.Length)]; }
	}

	/// <summary>
	/// Assigning resets the counter; true zeroes the timer for immediate invulnerability, false
	/// starts a vulnerable window of bossInvulnerableCulldownDuration seconds.
	/// </summary>
	private bool Invulnerable
	{
		get { return bossInvulnerableCulldownTime <= 0; }
		set
		{
			bossInvulnerableAttackToLoseCount = 0;

			if (value)
			{
				bossInvulnerableCulldownTime = 0;
			}
			else
			{
				bossInvulnerableCulldownTime = bossInvulnerableCulldownDuration;
			}
		}
	}

	/// <summary>
	/// Returns true only when a pending special attack was spent, which lets the attack state
	/// choose where its hit lands.
	/// </summary>
	private bool TryMakeSpecialAttack()
	{
		if (specialAttack)
		{
			SceneSingletonBehaviour<HexManager>.Instance.CreateDrawing(specialAttackDrawing.Type);
			SceneSingletonBehaviour<HexManager>.Instance.CreateDrawingWave(Vector2.zero, ref specialAttackDrawingWaveConfig,
				specialAttackDrawingWaves[Random.Range(0, specialAttackDrawingWaves.Length)].Type);
			specialAttack = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes the previous claim before adding one at the current position, so only one area is
	/// held at a time.
	/// </summary>
	private void UpdateUsedArea()
	{
		if (usedArea != null)
		{
			SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
		}

		usedArea = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(transform.localPosition.XZ(), usedAreaRadius);
	}

	private void RemoveUsedArea()
	{
		if (usedArea != null)
		{
			SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
			usedArea = null;
		}
	}

	private void UpdateSteps()
	{
		// Step sounds follow the animation markers regardless of state.
		if (stepEvent.Check())
		{
			audioSource.PlayOneShot(StepAudioClip);
		}
	}
}

public static class BigBossZombieTools
{
	public enum HealthStatus
	{
		Full,
		AlmostFull,
		Half,
		AlmostDead
	}

	public const float speedToTransitionToIdle = 0.01f;

	public static readonly int parameterActionHash = Animator.StringToHash("Action");
	public static readonly int parameterVariantWeightHash = Animator.StringToHash("VariantWeight");
	public const int parameterActionValueIdle = 0;
	public const int parameterActionValueWalk = 1;
	/// <summary>
	/// Run shares the value of Walk.
	/// </summary>
	public const int parameterActionValueRun = 1;
	public const int parameterActionValueScream = 2;
	public const int parameterActionValueAttack = 3;
	public const int parameterActionValueReceiveDamage = 4;
	public const int parameterActionValueDying = 5;
	public const int parameterActionValueDead = 6;

	/// <summary>
	/// Maps current hp over max hp to a quarter band; each bound is exclusive. For example, 0.5
	/// gives AlmostFull, 0.25 gives Half and 0.1 gives AlmostDead.
	/// </summary>
	public static HealthStatus GetHealthStatus(float healthProgress)
	{
		if (healthProgress < 0.25f) return HealthStatus.AlmostDead;
		if (healthProgress < 0.50f) return HealthStatus.Half;
		if (healthProgress < 0.75f) return HealthStatus.AlmostFull;
		return HealthStatus.Full;
	}
}
