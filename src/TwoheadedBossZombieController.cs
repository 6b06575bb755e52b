/*
 * Drives a two-headed boss that throws projectiles, through a state machine built in Init and
 * advanced from Update. After PrepareToStart it goes from Appear to Scream and Idle, then loops
 * through Run, Pickup and Attack; Attack returns either to Run or to Scream. attacksToHeavyCounter
 * carries the rhythm across states: screams and throws raise it, and it decides both when a throw
 * is heavy and when a Scream is inserted. Pickup attaches a bullet effect to the hand, and Attack
 * removes it as the projectile is fired. Health at or below zero leads to Dying and then Dead,
 * which dissolves the mesh and returns the zombie to ZombiesManager; the hex used area is freed on
 * death or finish.
 */
using CustomAttributes;
using UnityEngine;

public sealed class TwoheadedBossZombieController : BaseZombieController
{
    #region Enums

    /// <summary>
    /// Boss states; Init leaves the machine in ForceIdle and PrepareToStart enters Appear.
    /// </summary>
    private enum Action
    {
        Idle,
        Run,
        Attack,
        Pickup,
        Dying,
        Dead,
        ForceIdle,
        Scream,
        Appear,
    }

    #endregion

    #region Fields

    /// <summary>
    /// Seconds in Appear before the first Scream.
    /// </summary>
    [Header("TwoheadedBoss Config")]
    [SerializeField]
    private float appearingDuration = 1f;
    /// <summary>
    /// Radius passed to HexManager.AddUsedArea each time the area is re-registered.
    /// </summary>
    [SerializeField]
    private uint usedAreaRadius = 1u;
    /// <summary>
    /// Seconds in Scream; the scream effect is given the time left on this timer when it spawns.
    /// </summary>
    [SerializeField]
    private float screamDuration = 1f;
    /// <summary>
    /// Seconds in Pickup before Attack starts.
    /// </summary>
    [SerializeField]
    private float pickupDuration = 1f;
    /// <summary>
    /// Seconds in Attack before moving on to Scream or Run.
    /// </summary>
    [SerializeField]
    private float attackDuration = 1f;
    /// <summary>
    /// Compared against Random.value on each TakeDamage call: 0 never screams, and 0.25 screams on
    /// about a quarter of hits.
    /// </summary>
    [SerializeField]
    private float takeDamageScreamChance = 1f;

    /// <summary>
    /// Counter value at which the next throw becomes heavy; the trace in Attack shows the resulting
    /// rhythm.
    /// </summary>
    [Header("TwoheadedBoss Attacks Settings")]
    [SerializeField]
    private int attacksToHeavy;
    [SerializeField]
    private HexWaveConfig screamWaveConfig;
    /// <summary>
    /// Template for the heavy-throw sector wave; each use copies it with the direction replaced by
    /// the boss's facing.
    /// </summary>
    [SerializeField]
    private HexSectorWaveConfig attackWaveConfig;
    /// <summary>
    /// Distance along the wave direction from the boss to where the sector wave starts.
    /// </summary>
    [SerializeField]
    private float attackWaveOffset;

    /// <summary>
    /// Parent of the picked-up bullet effect and launch point of the projectiles.
    /// </summary>
    [SerializeField]
    private Transform handTransform = null;
    /// <summary>
    /// Spawn point of the scream effect.
    /// </summary>
    [SerializeField]
    private Transform neckTransform = null;

    [Header("Audio Clips")]
    [SerializeField]
    private UnityEngine.AudioClip[] screamAudioClips = null;
    [SerializeField]
    private UnityEngine.AudioClip[] stepAudioClips = null;
    [SerializeField]
    private UnityEngine.AudioClip[] takeDamageScreamAudioClips = null;

    /// <summary>
    /// Shared timer reset on entry by Appear, Scream, Pickup, Attack, Dying and Dead.
    /// </summary>
    [SerializeField, ReadOnly]
    private TimeEvent stateEvent;
    /// <summary>
    /// Raised by each scream and each throw, and set back to zero by a heavy throw.
    /// </summary>
    [SerializeField, ReadOnly]
    private int attacksToHeavyCounter = 0;

    private StateMachine<Action> stateMachine;
    /// <summary>
    /// The registered hex area, or null; at most one is held at a time.
    /// </summary>
    private HexUsedArea usedArea;
    
    private Animator animator;
    private SkinnedMeshRenderer meshRenderer;

    /// <summary>
    /// Events driven by animator curves; each state that uses one resets it on entry, while
    /// stepEvent is polled every frame.
    /// </summary>
    private CurveEvent deathEvent;
    private CurveEvent pickupEvent;
	private CurveEvent attackEvent;
    private CurveEvent screamEvent;
    private CurveEvent stepEvent;

    #endregion
    #region Methods

    public override void Init()
    {
        base.Init();

        animator = GetComponentInChildren<Animator>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        deathEvent = new CurveEvent(animator, "Death");
        pickupEvent = new CurveEvent(animator, "Pickup");
        attackEvent = new CurveEvent(animator, "Attack");
        screamEvent = new CurveEvent(animator, "Scream");
        stepEvent = new CurveEvent(animator, "Step");

        stateMachine = new StateMachine<Action>();

        // Appear holds the idle pose for appearingDuration seconds, then screams.
        stateMachine.AddState(Action.Appear,
        () =>
        {
            preferSpeed = 0f;
            stateEvent.Reset(appearingDuration);
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

            if (stateEvent.Check(Time.deltaTime))
            {
                stateMachine.CurrentState = Action.Scream;
            }
        });

        stateMachine.AddState(Action.Scream,
        () =>
        {
            preferSpeed = 0f;
            stateEvent.Reset(screamDuration);
            screamEvent.Reset();
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueScream);

            // The area is registered on entering Scream, before the boss starts to move.
            UpdateUsedArea();
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

			// When the scream curve fires: a sound plays, an effect lasting the state's remaining
			// time appears at the neck, the camera shakes, a hex wave spreads from the boss, and
			// the heavy counter goes up by one.
			if (screamEvent.Check())
            {
                audioSource.PlayOneShot(ScreamAudioClip);
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BigBossScream, stateEvent.TimeLeft).transform.position = neckTransform.position;
                SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);
                SceneSingletonBehaviour<HexManager>.Instance.CreateWave(MathTools.XZ(transform.localPosition), ref screamWaveConfig);
                attacksToHeavyCounter++;
            }
            // The state ends on its own timer, whether or not the curve fired.
            if (stateEvent.Check(Time.deltaTime))
            {
                stateMachine.CurrentState = Action.Idle;
            }
        }
        );

        // ForceIdle only follows the freeze factor; none of its callbacks change state.
        stateMachine.AddState(Action.ForceIdle,
        () =>
        {
			preferSpeed = 0f;
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            animator.speed = freezing;
        });

        stateMachine.AddState(Action.Idle,
        () =>
        {
            preferSpeed = 0f;
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueIdle);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

            // Idle goes straight to Run; this boss has no walk state.
            if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
            {
                stateMachine.CurrentState = Action.Run;
            }
        });

        stateMachine.AddState(Action.Run,
        () =>
        {
            preferSpeed = Config.runSpeed;
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueRun);
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            UpdateUsedArea();

            // For example, speed 3, runSpeed 6 and freezing 1 give an animator speed of 0.5.
            float animationSpeed = speed / preferSpeed * freezing;
            
            // Inside attack range the boss first picks up a bullet instead of attacking.
            if (distanceToTargetSqr < Config.AttackDistanceSqr)
            {
                stateMachine.CurrentState = Action.Pickup;
            }
            else if (animationSpeed < TwoheadedBossZombieTools.speedToTransitionToIdle)
            {
                animator.speed = freezing;
                animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueIdle);
            }
            else
            {
                animator.speed = animationSpeed;
                animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueRun);
            }
        });

        stateMachine.AddState(Action.Pickup,
        () =>
        {
			preferSpeed = 0f;
			// Pickup plays at full animator speed whatever the freeze factor, and so does Attack.
			animator.speed = 1f;

            pickupEvent.Reset();
            stateEvent.Reset(pickupDuration);
			animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValuePickup);
            UpdateUsedArea();
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // When the pickup curve fires, a bullet effect is attached to the hand; passing false
            // to SetParent keeps its local offset relative to the hand.
            if (pickupEvent.Check())
            {
                GameObject bullet = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.TwoheadedBulletPickup);

                bullet.transform.SetParent(handTransform, false);
            }
            // Attack follows after pickupDuration seconds, whether or not the curve fired.
            if (stateEvent.Check(Time.deltaTime))
            {
                stateMachine.CurrentState = Action.Attack;
            }
        });

        stateMachine.AddState(Action.Attack,
        () =>
        {
			preferSpeed = 0f;
			animator.speed = 1f;

			attackEvent.Reset();
            stateEvent.Reset(attackDuration);
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueAttack);
            audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip());
        },
        () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // On the attack curve, melee damage hits Heroes around the boss, then a projectile
            // leaves the hand along the boss's forward direction.
            if (attackEvent.Check())
            {
                Vector3 forward = transform.forward;

                VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.TwoheadedBoss, CollisionLayer.Heroes, MathTools.XZ(transform.localPosition), Config.attackRadius, Config.damage, 0f, 0f);
				// The throw is heavy once the counter has reached attacksToHeavy; the layer mask
				// lists everything the projectile may collide with.
				SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles
				(
					attacksToHeavyCounter >= attacksToHeavy ? ProjectileType.TwoheadedHeavyBullet : ProjectileType.TwoheadedBullet,
					WeaponType.None,
					CollisionLayer.TwoheadedBoss,
					CollisionLayer.ArenaUnits | CollisionLayer.StaticObstacles | CollisionLayer.Heroes | CollisionLayer.Zombies | CollisionLayer.BigBoss | CollisionLayer.RhinoBoss | CollisionLayer.DinosaurBoss | CollisionLayer.FlyingBoss,
					MathTools.XAZ(handTransform.position, SceneSingletonBehaviour<ProjectilesManager>.Instance.DefaultProjectileHeight),
					MathTools.XAZ(forward, 0f),
					1f
				);

                // A heavy throw resets the counter and adds a sector wave aimed along the boss's
                // facing.
                if (attacksToHeavyCounter >= attacksToHeavy)
                {
                    attacksToHeavyCounter = 0;

                    // A fresh config copies the listed fields of attackWaveConfig but takes its
                    // direction from the current forward vector.
                    HexSectorWaveConfig hexSectorWaveConfig = new HexSectorWaveConfig(MathTools.XZ(forward), attackWaveConfig.Sector, attackWaveConfig.ActionDuration, attackWaveConfig.MovingDuration, attackWaveConfig.Height, attackWaveConfig.Radius, attackWaveConfig.Width, attackWaveConfig.Soft, attackWaveConfig.Deadly);
                    SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(MathTools.XZ(transform.localPosition) + attackWaveOffset * hexSectorWaveConfig.Direction, ref hexSectorWaveConfig);
                }
                
                // The increment comes after a possible reset, so a heavy throw leaves the counter
                // at 1, not 0.
                attacksToHeavyCounter++;

                // Removes the first child of the hand, where Pickup attached the bullet effect.
                if (handTransform.childCount > 0)
                {
                    SceneSingletonBehaviour<EffectsManager>.Instance.DestroyEffect(handTransform.GetChild(0).gameObject);
                }

                SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);
            }
            if (stateEvent.Check(Time.deltaTime))
            {
                // With attacksToHeavy 3 and the counter at 1 after the first scream: a normal
                // throw leaves 2, which equals 3 - 1, so Scream raises it to 3. The next throw is
                // heavy and leaves 1, so the boss runs; the following normal throw leaves 2 and
                // another Scream follows.
                if (attacksToHeavyCounter == attacksToHeavy - 1)
                {
                    stateMachine.CurrentState = Action.Scream;
                }
                else
                {
                    stateMachine.CurrentState = Action.Run;
                }
            }
        },
        () =>
        {
         
        });

        // Dying is registered with an extra condition that is true only while the current state is
        // neither Dying nor Dead; it lasts five seconds.
        stateMachine.AddState(Action.Dying,
        () =>
        {
            preferSpeed = 0f;
			stateEvent.Reset(5f);

            deathEvent.Reset();
            animator.speed = 1f;
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueDying);

			Vector3 position = transform.position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodExplosion).transform.position = position;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor).transform.position = position;

			// DestroyEntity runs on entry, before the death animation plays out; the kill is then
			// added to the statistics.
			DestroyEntity();
			ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

			SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);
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
            animator.SetInteger(TwoheadedBossZombieTools.parameterActionHash, TwoheadedBossZombieTools.parameterActionValueDead);

            // The hex area is freed at the start of Dead, while the body is still dissolving.
            RemoveUsedArea();
        },
        () =>
        {
            // Dissolve follows the five-second timer's progress; when the timer finishes,
            // ZombiesManager destroys this zombie.
            ZombieEffectsTools.SetDissolve(meshRenderer, stateEvent.Progress);

            if (stateEvent.Check(Time.deltaTime))
            {
                SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
            }
        },
        null,
        () => stateMachine.CurrentState == Action.Dying);

        // Init parks the machine in ForceIdle; PrepareToStart later switches it to Appear.
        stateMachine.CurrentState = Action.ForceIdle;
    }

    public override void PrepareToStart(UnityEngine.Vector2 position, ZombieConfig config)
    {
        base.PrepareToStart(position, config);
        
        Material material = visualConfig.GetRandomMaterial();

        if (material != null)
        {
            meshRenderer.material = material;
        }

        ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor);
        ZombieEffectsTools.SetDissolve(meshRenderer, 0f);

        // The counter restarts so each start begins the heavy-throw rhythm from zero.
        attacksToHeavyCounter = 0;
        stateMachine.CurrentState = Action.Appear;
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        // Frees the hex area when the boss leaves play.
        RemoveUsedArea();
    }

    #endregion
    #region Properties

    public override float Health
    {
        get { return hp; }
        // Every write of zero or less requests Dying.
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

        // Turning force idle off always goes to Idle, skipping Appear and Scream.
        stateMachine.CurrentState = enable ? Action.ForceIdle : Action.Idle;
    }

    public override void TakeDamage(ref VELTENOR.Entities.DamageData damageData)
    {
        // The scream plays before base damage handling, so even a killing hit can scream.
        if (Random.value < takeDamageScreamChance)
        {
            audioSource.PlayOneShot(TakeDamageScreamAudioClip);
        }

		base.TakeDamage(ref damageData);
    }

    protected override void CreateEntity(ref VELTENOR.Entities.ZombieEntityInitData data)
    {
		Vector2 position;
		// The initial heading points from the spawn point to the nearest zombie target position;
		// if the two coincide, normalized yields a zero vector.
		VELTENOR.Entities.Tools.FindNearestZombiesTargetPosition(data.position, out position);

		data.heading = (position - data.position).normalized;

		base.CreateEntity(ref data);
    }

    #endregion
    #region Unity events

    private void Update()
    {
        // With a delta time of zero, neither steps nor states advance.
        if (Time.deltaTime == 0f)
        {
            return;
        }

        UpdateSteps();
        stateMachine.Update();
    }

    #endregion
    #region Sounds

    private UnityEngine.AudioClip ScreamAudioClip
    {
        get
        {
            // Picks a random clip with an exclusive upper bound; an empty array yields null, as
            // for the step and damage clips.
            return screamAudioClips.Length == 0 ? null : screamAudioClips[Random.Range(0, screamAudioClips.Length)];
        }
    }

    private UnityEngine.AudioClip StepAudioClip
    {
        get
        {
            return stepAudioClips.Length == 0 ? null : stepAudioClips[Random.Range(0, stepAudioClips.Length)];
        }
    }

    private UnityEngine.AudioClip TakeDamageScreamAudioClip
    {
        get
        {
            return takeDamageScreamAudioClips.Length == 0 ? null : takeDamageScreamAudioClips[Random.Range(0, takeDamageScreamAudioClips.Length)];
        }
    }

    #endregion
    #region Entities

    /// <summary>
    /// Removes the old area before adding one at the current local position; Run calls this every
    /// frame, so the area follows the boss.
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
