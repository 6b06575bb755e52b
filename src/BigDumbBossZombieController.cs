/*
 * Drives a large melee boss zombie through a state machine built in Init and advanced once per
 * frame from Update. Init registers enter and update callbacks for every state and leaves the
 * machine in ForceIdle; PrepareToStart then switches it to Idle. From there the distance to the
 * target moves it through Walk, Run and Attack, then AttackCooldown and back to Walk. Writing
 * Health at or below zero switches to Dying, which after five seconds becomes Dead; Dead dissolves
 * the mesh and then returns the zombie to ZombiesManager. While moving, the boss keeps one hex
 * used area registered at its position, and that area is dropped on death or finish.
 */
using CustomAttributes;
using UnityEngine;

public sealed class BigDumbBossZombieController : BaseZombieController
{
    #region Enums

    /// <summary>
    /// Boss states; the animator never sees these, only the integer Action values each state writes
    /// through BigBossZombieTools.
    /// </summary>
    private enum Action
    {
        Idle,
        Walk,
        Run,
        Attack,
        AttackCooldown,
        Dying,
        Dead,
        ForceIdle,
    }

    #endregion

    #region Fields

    /// <summary>
    /// Radius passed to HexManager.AddUsedArea every time the occupied area is re-registered.
    /// </summary>
    [Header("BigDumbBoss Config")]
    [SerializeField]
    private uint usedAreaRadius = 1u;
    /// <summary>
    /// Seconds spent in AttackCooldown before the boss walks again.
    /// </summary>
    [SerializeField]
    private float attackCooldownDuration = 1f;

    [Header("BigDumbBoss Attacks Settings")]
    [SerializeField]
    private UnityEngine.AudioClip[] attackAudioClips = null;
    [SerializeField]
    private HexWaveConfig attackWaveConfig;
    /// <summary>
    /// Impact point for the wave, shake and damage; its y is zeroed before use.
    /// </summary>
    [SerializeField]
    private Transform handTransform = null;

    [Header("Steps")]
    [SerializeField]
    private UnityEngine.AudioClip[] stepAudioClips = null;

    /// <summary>
    /// One countdown shared by AttackCooldown, Dying and Dead; each resets it on entry, so only one
    /// duration is running at a time.
    /// </summary>
    [SerializeField, ReadOnly]
    private TimeEvent stateEvent;

    private StateMachine<Action> stateMachine;
    /// <summary>
    /// The hex area currently registered, or null; UpdateUsedArea and RemoveUsedArea keep at most
    /// one registered.
    /// </summary>
    private HexUsedArea usedArea;
    
    private Animator animator;
    private SkinnedMeshRenderer meshRenderer;

    /// <summary>
    /// Events driven by named animator curves; Attack and Dying reset theirs on entry, while
    /// stepEvent is never reset and is polled every frame.
    /// </summary>
    private CurveEvent deathEvent;
    private CurveEvent attackEvent;
    private CurveEvent attackFinishEvent;
    private CurveEvent stepEvent;

    public override void Init()
    {
        base.Init();

        animator = GetComponentInChildren<Animator>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        deathEvent = new CurveEvent(animator, "Death");
        attackEvent = new CurveEvent(animator, "Attack");
        attackFinishEvent = new CurveEvent(animator, "AttackFinish");
        stepEvent = new CurveEvent(animator, "Step");

        stateMachine = new StateMachine<Action>();

        // ForceIdle holds still and only follows the freeze factor; none of its callbacks change
        // state, so it is left only through EnableForceIdleState, PrepareToStart or a Health write
        // at zero or below.
        stateMachine.AddState(Action.ForceIdle,
        () =>
        {
            preferSpeed = 0f;
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            animator.speed = freezing;
        });

        stateMachine.AddState(Action.Idle,
        () =>
        {
            preferSpeed = 0f;
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

            // Inside walk-detect range the boss starts walking; otherwise it stays idle.
            if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
            {
                stateMachine.CurrentState = Action.Walk;
            }
        });

        stateMachine.AddState(Action.Walk,
        () =>
        {
            preferSpeed = Config.walkSpeed;
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            UpdateUsedArea();

            // Actual speed over preferred speed, scaled by freezing, so the gait matches ground
            // speed; for example, speed 1, walkSpeed 2 and freezing 1 give an animator speed of
            // 0.5.
            float animationSpeed = speed / preferSpeed * freezing;

            // Run starts closer in, using a separate threshold when ableSee is false.
            if (distanceToTargetSqr < (ableSee ? Config.TargetDetectDistanceSqrToRun : Config.InvisibleTargetDetectDistanceSqrToRun))
            {
                stateMachine.CurrentState = Action.Run;
            }
            else if (animationSpeed < BigBossZombieTools.speedToTransitionToIdle)
            {
                // When the ratio falls below the idle threshold, the boss is barely moving, so the
                // idle pose is shown while the state stays Walk.
                animator.speed = freezing;
                animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
            }
            else
            {
                animator.speed = animationSpeed;
                animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueWalk);
            }
        });

        stateMachine.AddState(Action.Run,
        () =>
        {
            preferSpeed = Config.runSpeed;
            // Run reuses the walk animation value; the faster gait comes only from the larger
            // animator speed computed each frame.
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueWalk);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            float animationSpeed = speed / preferSpeed * freezing;

            // Attack can only be reached from Run, once the target is inside attack range.
            if (distanceToTargetSqr < Config.AttackDistanceSqr)
            {
                stateMachine.CurrentState = Action.Attack;
            }
            else if (animationSpeed < BigBossZombieTools.speedToTransitionToIdle)
            {
                animator.speed = freezing;
                animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
            }
            else
            {
                animator.speed = animationSpeed;
                animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueWalk);
            }

            // The area is refreshed after the transition check, so it also moves on the frame
            // Attack is entered.
            UpdateUsedArea();
        });

        stateMachine.AddState(Action.Attack,
        () =>
        {
            preferSpeed = 0f;
            // Both curve events are rearmed for the new attack animation.
            attackEvent.Reset();
            attackFinishEvent.Reset();
            // The attack plays at full animator speed whatever the freeze factor.
            animator.speed = 1f;
            audioSource.PlayOneShot(AttackAudioClip);
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueAttack);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // The hit is applied when the attack curve fires, not on entry, and only if the target
            // is still close enough.
            if (attackEvent.Check())
            {
                // Reach plus tolerance, compared squared: with attackDistance 2 and
                // distanceToMakeDamage 1 the limit is 3, so the hit lands while
                // distanceToTargetSqr is below 9.
                float distanceToTolerance = Config.attackDistance + Config.distanceToMakeDamage;

                if (distanceToTargetSqr < distanceToTolerance * distanceToTolerance)
                {
                    Vector3 handPosition = handTransform.position;

                    // Zeroing y puts the shake effect on the ground under the hand.
                    handPosition.y = 0;
                    SceneSingletonBehaviour<HexManager>.Instance.CreateWave(MathTools.XZ(handPosition), ref attackWaveConfig);

                    SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(handPosition);

                    // Damage is dealt as the Zombies layer to the AllEexcludeZombies layers within
                    // attackRadius of the hand.
                    VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.Zombies, CollisionLayer.AllEexcludeZombies, MathTools.XZ(handPosition), Config.attackRadius, Config.damage, 0f, 0f);
                    audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip());

                    // A hot-tempered boss pays hotTemperedDamage for each landed hit; because this
                    // goes through Health, it can kill the boss and start Dying.
                    if (HotTempered)
                    {
                        Health -= Config.hotTemperedDamage;
                    }
                }
            }
            // Finish is checked on the same frame as the hit, so both can happen in one update.
            if (attackFinishEvent.Check())
            {
                stateMachine.CurrentState = Action.AttackCooldown;
            }
        });

        stateMachine.AddState(Action.AttackCooldown,
        () =>
        {
            preferSpeed = 0f;
            stateEvent.Reset(attackCooldownDuration);
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

            // Driven by Time.deltaTime, so the cooldown lasts attackCooldownDuration seconds of
            // game time; it ends in Walk, not Idle.
            if (stateEvent.Check(Time.deltaTime))
            {
                stateMachine.CurrentState = Action.Walk;
            }
        });

        // Dying is registered with an extra condition that is true only while the current state is
        // neither Dying nor Dead.
        stateMachine.AddState(Action.Dying,
        () =>
        {
            preferSpeed = 0f;
            // Five seconds before Dying turns into Dead.
            stateEvent.Reset(5f);

            deathEvent.Reset();
            animator.speed = 1f;
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueDying);

			Vector3 position = transform.position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodExplosion).transform.position = position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor).transform.position = position;
		    audioSource.PlayOneShot(soundConfig.DeathAudioClip);

			// DestroyEntity runs on entry, before the death animation plays out; the kill
			// statistic and achievement are also recorded here.
			DestroyEntity();
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

			SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);
	        AutoSingletonBehaviour<AchievementsManager>.Instance.Set(AchievementType.Smasher, 1f);
        },
        () =>
        {
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

			// When the death curve fires, the body hits the floor: blood is added to the hex grid
			// and the fall sound plays.
			if (deathEvent.Check())
            {
				Vector3 position = transform.position;
				SceneSingletonBehaviour<HexManager>.Instance.AddBlood(MathTools.XZ(position));
				audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
			}

            if (stateEvent.Check(Time.deltaTime))
            {
                stateMachine.CurrentState = Action.Dead;
            }
        },
        null,
        () => stateMachine.CurrentState != Action.Dying && stateMachine.CurrentState != Action.Dead);

        // Dead is registered with an extra condition that is true only while the current state is
        // Dying.
        stateMachine.AddState(Action.Dead,
        () =>
        {
            preferSpeed = 0f;
			stateEvent.Reset(5f);

            animator.speed = 1f;
            animator.SetInteger(BigBossZombieTools.parameterActionHash, BigBossZombieTools.parameterActionValueDead);

            // The hex area is freed at the start of Dead, while the body is still dissolving.
            RemoveUsedArea();
        },
        () =>
        {
            // Dissolve follows the timer's progress over five seconds; when the timer finishes,
            // ZombiesManager destroys this zombie.
            ZombieEffectsTools.SetDissolve(meshRenderer, stateEvent.Progress);

            if (stateEvent.Check(Time.deltaTime))
            {
                SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
            }
        },
        null,
        () => stateMachine.CurrentState == Action.Dying);

        // Init parks the machine in ForceIdle; PrepareToStart later switches it to Idle.
        stateMachine.CurrentState = Action.ForceIdle;
    }

    public override void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        base.PrepareToStart(position, config);

        // A random material is applied only when the visual config returns one; otherwise the
        // current material stays.
        Material material = visualConfig.GetRandomMaterial();

        if (material != null)
        {
            meshRenderer.material = material;
        }

        // Tint and dissolve are reset so no look from earlier play carries over.
        ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor);
        ZombieEffectsTools.SetDissolve(meshRenderer, .0f);

        stateMachine.CurrentState = Action.Idle;
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        // Frees the hex area and stops every coroutine on this behaviour.
        RemoveUsedArea();
        StopAllCoroutines();
    }

    #endregion
    #region Properties

    public override float Health
    {
        get { return hp; }
        // Every write of zero or less requests Dying, including the HotTempered self-damage from
        // attacks.
        protected set
        {
            hp = value;

            if (hp <= 0)
            {
                stateMachine.CurrentState = Action.Dying;
            }
        }
    }

    #endregion
    #region IZombieController

    public override void EnableForceIdleState(bool enable)
    {
        base.EnableForceIdleState(enable);

        // Turning force idle off always goes to Idle, not back to the state that was active
        // before.
        stateMachine.CurrentState = enable ? Action.ForceIdle : Action.Idle;
    }

    #endregion
    #region Unity events

    private void Update()
    {
        // With a delta time of zero, for example at timeScale 0, neither steps nor states advance.
        if (Time.deltaTime == 0f)
        {
            return;
        }

        // Steps are polled before the state update, whatever the state.
        UpdateSteps();
        stateMachine.Update();
    }

    #endregion
    #region Sounds

    private UnityEngine.AudioClip AttackAudioClip
    {
        get
        {
            // Picks a random clip; the int overload of Random.Range excludes the upper bound, and
            // an empty array yields null.
            return attackAudioClips.Length == 0 ? null : attackAudioClips[Random.Range(0, attackAudioClips.Length)];
        }
    }

    private UnityEngine.AudioClip StepAudioClip
    {
        get
        {
            return stepAudioClips.Length == 0 ? null : stepAudioClips[Random.Range(0, stepAudioClips.Length)];
        }
    }

    #endregion
    #region Entities

    /// <summary>
    /// Re-registers the area at the current local position, removing the old one first so only one
    /// is held; Walk and Run call this every frame, so the area follows the boss.
    /// </summary>
    private void UpdateUsedArea()
    {
        if (usedArea != null)
        {
            SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
        }

        usedArea = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(MathTools.XZ(transform.localPosition), usedAreaRadius);
    }

    /// <summary>
    /// The null check and reset let both Dead and PrepareToFinish call this without removing the
    /// same area twice.
    /// </summary>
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
        // Plays a random step clip whenever the Step curve fires.
        if (stepEvent.Check())
        {
            audioSource.PlayOneShot(StepAudioClip);
        }
    }
    #endregion
}
