/*
 * Drives one pooled zombie's behaviour and animation through a state machine keyed by
 * SimpleZombieTools.Action. Init builds the states and timers once. PrepareToStart readies a
 * reused instance and enters Idle, and PrepareToFinish parks it in Empty. Each frame, Update
 * applies damage over time and ticks the machine, whose states move from Idle to Walk to Run to
 * Attack by squared distance to the target. The Health setter switches to Dying at zero or below,
 * and Dead dissolves the body and hands it back to ZombiesManager.DestroyZombie.
 */
using System;
using UnityEngine;

public class SimpleZombieController : BaseZombieController
{
	protected StateMachine<SimpleZombieTools.Action> stateMachine;

	protected TimeEvent deathEvent;
	protected TimeEvent deathFinishEvent;
	protected TimeEvent disappearEvent;
	/// <summary>
	/// Attack timers: damage is applied when attackEvent fires, and the next attack-or-run decision
	/// is made when attackFinishEvent fires.
	/// </summary>
	protected TimeEvent attackEvent;
	protected TimeEvent attackFinishEvent;

	protected Animator animator;
	protected SkinnedMeshRenderer meshRenderer;

	[Header("Duration settings")]
	[SerializeField]
	private float deathDuration = 0.2f;
	[SerializeField]
	private float attackDuration = 0.15f;
	[SerializeField]
	private float attackFinishDuration = 0.6f;

	public override void Init()
	{
		base.Init();
		animator = GetComponentInChildren<Animator>();
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		// The death-finish and disappear timers are fixed at 5 seconds; the other timers take the
		// serialized durations.
		deathEvent = new TimeEvent(deathDuration);
		deathFinishEvent = new TimeEvent(5f);
		disappearEvent = new TimeEvent(5f);
		attackEvent = new TimeEvent(attackDuration);
		attackFinishEvent = new TimeEvent(attackFinishDuration);
		stateMachine = new StateMachine<SimpleZombieTools.Action>();
		// Empty has no delegates; it is the parked state before PrepareToStart and after
		// PrepareToFinish.
		stateMachine.AddState(SimpleZombieTools.Action.Empty, null, null, null, null);
		// ForceIdle enters like Idle, but its update only ties animator speed to freezing, with no
		// tint fade and no transition, so it holds until EnableForceIdleState(false) selects Idle.
		stateMachine.AddState(SimpleZombieTools.Action.ForceIdle, delegate ()
		{
			preferSpeed = 0.0f;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, UnityEngine.Random.value);
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueIdle);
		}, delegate
		{
			animator.speed = freezing;
		}, null, null);
		stateMachine.AddState(SimpleZombieTools.Action.Idle, delegate ()
		{
			preferSpeed = 0.0f;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, UnityEngine.Random.value);
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueIdle);
		}, delegate
		{
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			animator.speed = freezing;

			// Within walk detection range the zombie starts walking; both sides are squared
			// distances, so no square root is taken.
			if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Walk;
			}
		}, null, null);
		stateMachine.AddState(SimpleZombieTools.Action.Walk, delegate ()
		{
			preferSpeed = Config.walkSpeed;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, UnityEngine.Random.value);
		}, delegate
		{
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			// Animation speed follows actual movement: speed 0.5 with walkSpeed 1 and freezing 1
			// plays the walk at 0.5, while speed 0.005 gives 0.005, below 0.01, so the idle pose
			// is shown without leaving Walk.
			float animationSpeed = speed / preferSpeed * freezing;

			// A zombie that cannot see uses the separate invisible-target range to start running.
			if (distanceToTargetSqr < (ableSee ? Config.TargetDetectDistanceSqrToRun : Config.InvisibleTargetDetectDistanceSqrToRun))
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Run;
			}
			else if (animationSpeed < SimpleZombieTools.speedToTransitionToIdle)
			{
				animator.speed = freezing;
				animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueIdle);
			}
			else
			{
				animator.speed = animationSpeed;
				animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueWalk);
			}
		}, null, null);
		stateMachine.AddState(SimpleZombieTools.Action.Run, delegate ()
		{
			preferSpeed = Config.runSpeed;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, UnityEngine.Random.value);
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueRun);
		}, delegate
		{
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			float animationSpeed = speed / preferSpeed * freezing;
			if (distanceToTargetSqr < Config.AttackDistanceSqr)
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Attack;
			}
			else if (animationSpeed < SimpleZombieTools.speedToTransitionToIdle)
			{
				animator.speed = freezing;
				animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueIdle);
			}
			else
			{
				animator.speed = animationSpeed;
				animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueRun);
			}
		}, null, null);
		stateMachine.AddState(SimpleZombieTools.Action.Attack, delegate ()
		{
			// The same random weight picks both the animation variant and the attack sound.
			float variantWeight = UnityEngine.Random.value;
			preferSpeed = 0.0f;
			// Both timers restart on every entry into Attack.
			attackEvent.Reset();
			attackFinishEvent.Reset();
			animator.speed = 1.0f;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, variantWeight);
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueAttack);
			audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip(variantWeight));
		}, delegate
		{
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			if (attackEvent.Check(Time.deltaTime))
			{
				// Damage lands only if the target is still within attack distance plus the extra
				// reach, e.g. 1.5 + 0.5 = 2, compared as 4 against the squared distance.
				float damageReach = Config.attackDistance + Config.distanceToMakeDamage;
				if (distanceToTargetSqr < damageReach * damageReach)
				{
					VELTENOR.Entities.ZombieEntityInitData zombieEntityInitData;
					SceneSingletonBehaviour<VELTENOR.Entities.SystemsManager>.Instance.ZombiesSystem.GetEntityData(Entity, out zombieEntityInitData);
					// The hit sphere is centred attackDistance ahead of the entity along its
					// heading and hits every layer except zombies.
					Vector3 hitCentre = zombieEntityInitData.position + zombieEntityInitData.heading * Config.attackDistance;
					VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.Zombies, CollisionLayer.AllEexcludeZombies, hitCentre, Config.attackRadius, Config.damage, 0.0f, 0.0f);
					// A hot-tempered zombie loses hotTemperedDamage of its own health per landed
					// hit, which through Health can start Dying.
					if (HotTempered)
					{
						Health -= Config.hotTemperedDamage;
					}
				}
			}
			if (attackFinishEvent.Check(Time.deltaTime))
			{
				// After the full attack length the zombie attacks again if still in range,
				// otherwise it goes back to Run.
				stateMachine.CurrentState = (distanceToTargetSqr <= Config.AttackDistanceSqr) ? SimpleZombieTools.Action.Attack : SimpleZombieTools.Action.Run;
			}
		}, null, null);
		stateMachine.AddState(SimpleZombieTools.Action.Dying, delegate ()
		{
			preferSpeed = 0.0f;
			deathEvent.Reset();
			deathFinishEvent.Reset();
			animator.speed = 1.0f;
			animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, UnityEngine.Random.value);
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueDying);

			Vector3 position = transform.position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodExplosion).transform.position = position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor).transform.position = position;

			audioSource.PlayOneShot(soundConfig.DeathAudioClip);

			// The entity is destroyed on entry, while the body keeps animating through the death
			// timers below.
			DestroyEntity();
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);

			// An off-screen death skips the death animation and goes straight to Dead.
			if (!meshRenderer.isVisible)
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Dead;
			}
		}, delegate
		{
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
			// At deathDuration a blood mark is added at the body's XZ position and the fall sound
			// plays.
			if (deathEvent.Check(Time.deltaTime))
			{
				Vector3 position = transform.position;
				SceneSingletonBehaviour<HexManager>.Instance.AddBlood(MathTools.XZ(position));
				audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
			}
			if (deathFinishEvent.Check(Time.deltaTime))
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Dead;
			}
		}, null, delegate
		{
			// The last delegate is a condition that holds only while the current state is neither
			// Dying nor Dead.
			return stateMachine.CurrentState != SimpleZombieTools.Action.Dying && stateMachine.CurrentState != SimpleZombieTools.Action.Dead;
		});
		stateMachine.AddState(SimpleZombieTools.Action.Dead, delegate ()
		{
			preferSpeed = 0.0f;
			animator.speed = 1f;
			disappearEvent.Reset();
			animator.SetInteger(SimpleZombieTools.parameterActionHash, SimpleZombieTools.parameterActionValueDead);
			// For an off-screen body the disappear timer is finished at once instead of running a
			// 5-second dissolve.
			if (!meshRenderer.isVisible)
			{
				disappearEvent.Finish();
			}
		}, delegate
		{
			if (disappearEvent.Check(Time.deltaTime))
			{
				// DestroyZombie calls PrepareToFinish, which sets Empty, and releases this
				// instance; the return skips SetDissolve on the released object.
				SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
				return;
			}
			// Dissolve tracks the timer's Progress while the body remains.
			ZombieEffectsTools.SetDissolve(meshRenderer, disappearEvent.Progress);
		}, null, delegate
		{
			// This condition is true only when the current state is Dying.
			return stateMachine.CurrentState == SimpleZombieTools.Action.Dying;
		});
		stateMachine.CurrentState = SimpleZombieTools.Action.Empty;
	}

	public override void PrepareToStart(UnityEngine.Vector2 position, ZombieConfig config)
	{
		base.PrepareToStart(position, config);
		// Instances are reused, so tint and dissolve left from an earlier death are cleared here;
		// a null random material keeps the current one.
		UnityEngine.Material randomMaterial = visualConfig.GetRandomMaterial();
		if (randomMaterial != null)
		{
			meshRenderer.material = randomMaterial;
		}
		ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor);
		ZombieEffectsTools.SetDissolve(meshRenderer, 0f);
		stateMachine.CurrentState = SimpleZombieTools.Action.Idle;
	}

	public override void PrepareToFinish()
	{
		base.PrepareToFinish();
		stateMachine.CurrentState = SimpleZombieTools.Action.Empty;
	}

	public override float Health
	{
		get
		{
			return hp;
		}
		protected set
		{
			hp = value;
			// Any write that reaches zero or below switches to Dying, whether it comes from
			// Update, an attack or elsewhere.
			if (hp <= 0f)
			{
				stateMachine.CurrentState = SimpleZombieTools.Action.Dying;
			}
		}
	}

	public override void EnableForceIdleState(bool enable)
	{
		base.EnableForceIdleState(enable);
		stateMachine.CurrentState = (enable ? SimpleZombieTools.Action.ForceIdle : SimpleZombieTools.Action.Idle);
	}

	private void Update()
	{
		float delta = Time.deltaTime;
		// Nothing runs when deltaTime is zero, for example while the time scale is 0, so timers
		// and damage over time pause.
		if (delta != 0)
		{
			// Damage over time is per second, scaled by frame time: 10 per second over 0.02 s
			// removes 0.2.
			if (damagePerSec != 0 && IsAlive)
			{
				Health -= damagePerSec * delta;
			}
			stateMachine.Update();
		}
	}
}
