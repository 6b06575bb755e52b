/*
 * Drives a boss enemy through a timed state machine: it fades in, winds up, charges, brakes,
 * strikes, recoils from impacts, teleports when stuck or at the arena border, and dies with a
 * dissolve. Init caches components, allocates entity and area arrays, and registers every state.
 * PrepareToStart resets flags and enters Appear. Update then refreshes the health bracket and
 * ticks the machine each frame. Movement is not computed here: the class registers a rhino entity
 * and one swarm entity per obstacle with SystemsManager systems, and bases its transitions on
 * values such as Impact, ImpactArenaBorder and LastRotationsLeft that arrive through public
 * setters.
 */
using UnityEngine;
using CustomAttributes;
using VELTENOR.Entities;

public sealed class RhinoBossZombieController : BaseZombieController
{
    /// <summary>
    /// States of the boss. Init registers every value listed here and ends in ForceIdle;
    /// PrepareToStart then switches to Appear.
    /// </summary>
    private enum RhinoBossAction
    {
        Idle,
        PreRun,
        Run,
        PostRun,
        Impact,
        Attack,
        PreTeleport,
        Teleport,
        Dying,
        Dead,
        ForceIdle,
        Appear
    }

    /// <summary>
    /// Template for the two sideways sector waves sent out whenever the health bracket changes;
    /// UpdateHealthStatus copies it and replaces only the direction.
    /// </summary>
    [SerializeField]
    private HexSectorWaveConfig damagedSectorWaveConfig;
    /// <summary>
    /// Template for the wave sent forward when the attack lands; the Attack state builds a copy
    /// aimed along the current facing.
    /// </summary>
    [SerializeField]
    private HexSectorWaveConfig attackSectorWaveConfig;
    /// <summary>
    /// Distance the wave origin is pulled back from the head along the wave direction; both the
    /// attack wave and the health-change waves use it.
    /// </summary>
    [SerializeField]
    private float damagedSectorWaveOffset;
    /// <summary>
    /// Poison radius per health bracket, indexed by PoisonRadius; it must hold at least four
    /// entries or that lookup throws.
    /// </summary>
    [SerializeField]
    private float[] poisonRadiuses;
    [SerializeField]
    private float poisonDamage;
    /// <summary>
    /// Once the squared distance to the target drops below the square of this value, a charge turns
    /// into PostRun.
    /// </summary>
    [SerializeField]
    private float postRunDistance;

    /// <summary>
    /// On entering a state, one of these multipliers is copied into rotationSpeedMultiplier; the
    /// choice depends on whether the boss is winding up, charging or braking.
    /// </summary>
    [Header("Speeds settings"),
     Tooltip("Per frame speed multiplier"), SerializeField]
    private float searchRotationSpeedMultiplier;
    [Tooltip("Per frame speed multiplier"), SerializeField]
    private float runRotationSpeedMultiplier;
    [Tooltip("Per frame speed multiplier"), SerializeField]
    private float postRunRotationSpeedMultiplier;

    /// <summary>
    /// Seconds spent in each timed state. Each is compared against stateTime, which the state
    /// zeroes on entry.
    /// </summary>
    [Header("Rhino Config"), Header("States Duration"), SerializeField]
    private float appearingDuration = 1f;
    [SerializeField]
    private float preRunDuration = 1f;
    [SerializeField]
    private float runDuration = 1f;
    [SerializeField]
    private float postRunDuration = 1f;
    [SerializeField]
    private float impactDuration = 1f;
    [SerializeField]
    private float preTeleportDuration = 1f;
    [SerializeField]
    private float teleportDuration = 1f;

    /// <summary>
    /// A charge counts as stuck when the turn side flips more than maxDirectionSwaps times before
    /// maxCheckDirectionSwapsTime seconds pass; that sends the boss to PreTeleport.
    /// </summary>
    [Header("Stuck settings"), SerializeField]
    private int maxDirectionSwaps;
    [SerializeField]
    private float maxCheckDirectionSwapsTime;

    /// <summary>
    /// headDamage and headDamageRadius apply every frame around the head to zombies and other
    /// bosses. impactAttackRadius and impactDamage hit heroes once, when an Impact begins.
    /// </summary>
    [Header("Attack"), SerializeField]
    private float headDamage = 1f;
    [SerializeField]
    private float headDamageRadius = 1f;
    /// <summary>
    /// Projectile hits within this many degrees of the facing axis, from the front or the back
    /// alike, ricochet and deal no damage.
    /// </summary>
    [Tooltip("Min damage angle in degree"), SerializeField]
    private float minDamageAngle = 1f;
    [SerializeField]
    private float impactAttackRadius = 1f;
    [SerializeField]
    private float impactDamage = 1f;

    [Header("Audio Clips"), SerializeField]
    private AudioClip[] ricochetAudioClips;
    [SerializeField]
    private AudioClip[] preRunAudioClips;
    [SerializeField]
    private AudioClip[] runAudioClips;
    [SerializeField]
    private AudioClip teleportAudioClip;
    [SerializeField]
    private AudioClip[] attackAudioClips;
    [SerializeField]
    private AudioClip[] stepAudioClips;
    [SerializeField]
    private AudioClip[] breatheAudioClips;
    [SerializeField]
    private AudioClip[] preattackRoarAudioClips;
    [SerializeField]
    private AudioClip[] preattackTrotAudioClips;

    [Header("Effects"), SerializeField]
    private Transform[] effectSockets;

    /// <summary>
    /// Exposed in the inspector for viewing. stateTime is the shared clock of all timed states, and
    /// healthStatus is the bracket last applied by UpdateHealthStatus.
    /// </summary>
    [Header("Dev"), ReadOnly, SerializeField]
    private float stateTime;
    [ReadOnly, SerializeField]
    private RhinoBossZombieTools.HealthStatus healthStatus;

    /// <summary>
    /// Built once in Init. Afterwards, behaviour changes only through CurrentState assignments and
    /// the per-frame Update call from this component's Update.
    /// </summary>
    private StateMachine<RhinoBossAction> stateMachine;

    /// <summary>
    /// obstacles supplies the body shape. swarmEntities and usedAreas hold one slot per obstacle,
    /// filled in the order obstacles.Obstacles is enumerated.
    /// </summary>
    private ObstaclesComponent obstacles;
    private Entity[] swarmEntities;
    private HexUsedArea[] usedAreas;
    /// <summary>
    /// targetAreaAdded records whether the entities in targetAreasEntities are live in
    /// TargetAreasSystem, so adding and removing each happen at most once per cycle.
    /// </summary>
    private TargetAreasComponent targetAreas;
    private Entity[] targetAreasEntities;
    private bool targetAreaAdded;

    /// <summary>
    /// Hides the base animator field with the child Animator found in Init.
    /// </summary>
    private new Animator animator;
    private SkinnedMeshRenderer meshRenderer;
    private CurveEvent deathEvent;
    private CurveEvent attackEvent;
    private CurveEvent attackFinishEvent;
    /// <summary>
    /// Backing fields for the public properties below; the states read them to choose transitions,
    /// aim damage and drive the animator.
    /// </summary>
    private bool impact;
    private bool resetImpact;
    private bool impactArenaBorder;
    private bool lastRotationsLeft;
    private Vector2 headPosition;
    private float rotationSpeed;
    private float rotationSpeedMultiplier;
    /// <summary>
    /// Stuck-detection counters, advanced by UpdateChangeDirection and cleared by
    /// ResetChangeDirection.
    /// </summary>
    private int changeDirectionCount;
    private float changeDirectionTime;
    private bool lastCheckedDirectionLeft;

    /// <summary>
    /// Must run before PrepareToStart. It caches the animator, renderer and child components,
    /// allocates arrays sized from them, and registers every state as a setup handler, a per-frame
    /// handler and, for some states, a closing handler.
    /// </summary>
    public override void Init()
    {
        base.Init();

        animator = GetComponentInChildren<Animator>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        // Each CurveEvent is bound to a named animator curve; the states Reset them on entry and
        // poll Check every frame.
        deathEvent = new CurveEvent(animator, "Death");
        attackEvent = new CurveEvent(animator, "Attack");
        attackFinishEvent = new CurveEvent(animator, "AttackFinish");

        obstacles = GetComponentInChildren<ObstaclesComponent>();
        // Order matters: the three Create calls size their arrays from obstacles and from the
        // target area component, so those must be found first.
        CreateSwarmEntities();
        CreateUsedAreas();
        CreateTargetAreas();

        stateMachine = new StateMachine<RhinoBossAction>();
        // Appear: the boss stands still and fades in, with dissolve falling from maxDissolve by
        // one unit per appearingDuration seconds, then moves on to PreRun.
        stateMachine.AddState(RhinoBossAction.Appear,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = searchRotationSpeedMultiplier;

               stateTime = 0;
               animator.speed = 1f;
               // Each entry feeds a fresh random value between 0 and 1 to the variant-weight
               // parameter.
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueIdle);

               UpdateSwarmEntities();
           },
           () =>
           {
                UpdateSwarmEntities();

                stateTime += Time.deltaTime;

                // Example: with maxDissolve 1 and appearingDuration 2, the dissolve is 0.75 after
                // 0.5 s and reaches 0 at 2 s.
                ZombieEffectsTools.SetDissolve(meshRenderer,
                   RhinoBossZombieTools.maxDissolve - stateTime / appearingDuration);

                if (stateTime > appearingDuration)
                {
                    stateMachine.CurrentState = RhinoBossAction.PreRun;
                }
            },
           () =>
           {
                // Closing Appear turns on the effect sockets and forces the dissolve to 0 in case
                // the last frame left a remainder. It also starts the heroes' escape effect, which
                // PostRun later stops.
                foreach (var socket in effectSockets)
                    socket.gameObject.SetActive(true);
                ZombieEffectsTools.SetDissolve(meshRenderer, 0f);

                SceneSingletonBehaviour<HeroesManager>.Instance.ActivateEscapeAttackEffect();
            });

        // ForceIdle freezes movement and rotation and only keeps the swarm entities tracking the
        // obstacles. It has no timed exit, so only EnableForceIdleState, PrepareToStart or death
        // through Health leaves it.
        stateMachine.AddState(RhinoBossAction.ForceIdle,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueIdle);
           },
           () =>
           {
                UpdateSwarmEntities();
           }, null);

        // Idle also never changes state by itself. Unlike ForceIdle, it keeps the search rotation
        // and applies head damage and poison every frame.
        stateMachine.AddState(RhinoBossAction.Idle,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = searchRotationSpeedMultiplier;

               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueIdle);

               UpdateUsedArea();
           },
           () =>
           {
               UpdateDamage();
               UpdatePoison();
               UpdateSwarmEntities();
           });

        // PreRun: the boss stands and turns with the search multiplier, passing the current
        // rotation speed in degrees and the turn side to the animator. It leaves for Run only
        // after preRunDuration and only while ableSee is true.
        stateMachine.AddState(RhinoBossAction.PreRun,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = searchRotationSpeedMultiplier;

               stateTime = 0;
               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterRotationSpeedHash,
                  RotationSpeed * Mathf.Rad2Deg);
               animator.SetBool(RhinoBossZombieTools.parameterRotationLeftHash,
                  lastRotationsLeft);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValuePreRun);
               audioSource.PlayOneShot(PreRunAudioClip);

               UpdateUsedArea();

               // Clears the stuck counters so each wind-up starts a fresh swap window.
               ResetChangeDirection();
           },
           () =>
           {
                UpdateDamage();
                UpdatePoison();

                // Target areas are removed and added again every frame, so their entities are
                // recreated at the obstacles' current positions; targetAreaAdded keeps the pair
                // balanced.
                RemoveTargetAreas();
                AddTargetAreas();
                UpdateSwarmEntities();

                // May itself switch to PreTeleport when the turn side has flipped too often.
                UpdateChangeDirection();

                animator.SetFloat(RhinoBossZombieTools.parameterRotationSpeedHash,
                   RotationSpeed * Mathf.Rad2Deg);
                animator.SetBool(RhinoBossZombieTools.parameterRotationLeftHash,
                   lastRotationsLeft);

                stateTime += Time.deltaTime;

                // The border check comes before the timer, so a boss pressed against the border
                // teleports even when it could see its target and charge.
                if (ImpactArenaBorder)
                {
                    stateMachine.CurrentState = RhinoBossAction.PreTeleport;
                }
                else if (stateTime > preRunDuration && ableSee)
                {
                    stateMachine.CurrentState = RhinoBossAction.Run;
                }
            },
           () =>
           {
               // Leaving PreRun zeroes the turn parameters so they are not left at their last
               // values for the next animation.
               animator.SetFloat(RhinoBossZombieTools.parameterRotationSpeedHash,
                  0f);
               animator.SetBool(RhinoBossZombieTools.parameterRotationLeftHash,
                  false);
           });

        // Run: a timed charge at Config.runSpeed. Each frame checks, in order, closeness to the
        // target, the arena border and an impact. Only when none applies does it move, deal damage
        // and advance the timer, falling back to PreRun after runDuration.
        stateMachine.AddState(RhinoBossAction.Run,
           () =>
           {
               preferSpeed = Config.runSpeed;
               rotationSpeedMultiplier = runRotationSpeedMultiplier;

               stateTime = 0;
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueRun);
               audioSource.PlayOneShot(RunAudioClip);
           },
           () =>
           {
                UpdateSwarmEntities();

                if (distanceToTargetSqr < postRunDistance * postRunDistance)
                {
                    stateMachine.CurrentState = RhinoBossAction.PostRun;
                }
                else if (ImpactArenaBorder)
                {
                    stateMachine.CurrentState = RhinoBossAction.PreTeleport;
                }
                else if (Impact)
                {
                    stateMachine.CurrentState = RhinoBossAction.Impact;
                }
                else
                {
                    // Animation speed follows actual speed relative to desired speed: with
                    // runSpeed 8 and a current speed of 4, it plays at 0.5. The zero check avoids
                    // dividing by zero.
                    animator.speed = preferSpeed == 0f ? 0f : speed / preferSpeed;

                    // The used area is registered again every frame because the body keeps moving.
                    UpdateUsedArea();
                    UpdateDamage();
                    UpdatePoison();

                    RemoveTargetAreas();
                    AddTargetAreas();

                    UpdateChangeDirection();

                    stateTime += Time.deltaTime;

                    if (stateTime > runDuration)
                    {
                        stateMachine.CurrentState = RhinoBossAction.PreRun;
                    }
                }
            });

        // PostRun: the charge brakes near the target. Entry stops the escape effect and drops the
        // target areas. Reaching attack distance starts Attack; the border and impact checks work
        // as in Run.
        stateMachine.AddState(RhinoBossAction.PostRun,
           () =>
           {
               preferSpeed = Config.runSpeed;
               rotationSpeedMultiplier = postRunRotationSpeedMultiplier;

               stateTime = 0;
               RemoveTargetAreas();
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueRun);

               SceneSingletonBehaviour<HeroesManager>.Instance.DeactivateEscapeAttackEffect();
           },
           () =>
           {
                UpdateSwarmEntities();

                if (distanceToTargetSqr < Config.AttackDistanceSqr)
                {
                    stateMachine.CurrentState = RhinoBossAction.Attack;
                }
                else if (ImpactArenaBorder)
                {
                    stateMachine.CurrentState = RhinoBossAction.PreTeleport;
                }
                else if (Impact)
                {
                    stateMachine.CurrentState = RhinoBossAction.Impact;
                }
                else
                {
                    UpdateUsedArea();
                    UpdateDamage();
                    UpdatePoison();

                    UpdateChangeDirection()
                        ;
                    // Desired speed falls linearly to zero over postRunDuration: with runSpeed 6
                    // and postRunDuration 2, it is 4.5 at stateTime 0.5 and 0 at 2. It is computed
                    // before stateTime advances, so the exit frame uses the previous time.
                    preferSpeed = Config.runSpeed * (1f - stateTime / postRunDuration);
                    animator.speed = preferSpeed == 0f ? 0f : speed / preferSpeed;

                    stateTime += Time.deltaTime;

                    if (stateTime > postRunDuration)
                    {
                        stateMachine.CurrentState = RhinoBossAction.PreRun;
                    }
                }
            });

        // Impact: a collision during a charge stops the boss, adds a shake effect, and hits heroes
        // around the head once with impactDamage inside impactAttackRadius.
        stateMachine.AddState(RhinoBossAction.Impact,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               stateTime = 0;
               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueImpact);
               audioSource.PlayOneShot(AttackAudioClip);

               SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(
                  transform.localPosition);
               Tools.MakeDamage(CollisionLayer.RhinoBoss,
                  CollisionLayer.Heroes, headPosition, impactAttackRadius, impactDamage);

               RemoveTargetAreas();
           },
           () =>
           {
                UpdateSwarmEntities();

                stateTime += Time.deltaTime;
                if (stateTime >= impactDuration)
                {
                    // ResetImpact is raised just before returning to PreRun. This class never
                    // reads it and clears it only in PrepareToStart.
                    ResetImpact = true;
                    stateMachine.CurrentState = RhinoBossAction.PreRun;
                }
            });

        // Attack: plays the melee animation and waits on two animator curve events; the first
        // lands the blow and the second ends the state.
        stateMachine.AddState(RhinoBossAction.Attack,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               animator.speed = 1f;
               attackEvent.Reset();
               attackFinishEvent.Reset();
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueAttack);
               audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip());
               audioSource.PlayOneShot(AttackAudioClip);
           },
           () =>
           {
                UpdateSwarmEntities();

                // When the attack event fires, a copy of attackSectorWaveConfig is aimed along the
                // current facing and started just behind the head, and a shake effect is added.
                if (attackEvent.Check())
                {
                    var sectorWaveConfig = new HexSectorWaveConfig(MathTools.XZ(transform.forward),
                       attackSectorWaveConfig.Sector, attackSectorWaveConfig.ActionDuration,
                       attackSectorWaveConfig.MovingDuration, attackSectorWaveConfig.Height,
                       attackSectorWaveConfig.Radius, attackSectorWaveConfig.Width, attackSectorWaveConfig.Soft,
                       attackSectorWaveConfig.Deadly);

                    SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(
                         headPosition - sectorWaveConfig.Direction * damagedSectorWaveOffset, ref sectorWaveConfig);

                    SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(
                       transform.localPosition);

                    // The hit, its effect and the optional self-damage happen only if the target
                    // is still close enough when the blow lands.
                    if (distanceToTargetSqr < Config.distanceToMakeDamage)
                    {
                        var effect =
                           SceneSingletonBehaviour<EffectsManager>.Instance.
                              InstantiateEffect(EffectType.BigBossAttack);
                        effect.transform.position = MathTools.XAY(headPosition, 0f);

                        Tools.MakeDamage(CollisionLayer.RhinoBoss,
                           CollisionLayer.Heroes, headPosition,
                           Config.attackRadius, Config.damage);

                        // A hot-tempered boss hurts itself on each landed hit. Because this goes
                        // through Health, it can start Dying.
                        if (HotTempered)
                        {
                            Health -= Config.hotTemperedDamage;
                        }
                    }
                }

                if (attackFinishEvent.Check())
                {
                    stateMachine.CurrentState = RhinoBossAction.PreRun;
                }
            });

        // PreTeleport: the boss stands still while dissolve rises from 0 to maxDissolve over
        // preTeleportDuration, then Teleport follows. Its closing handler resets the dissolve to
        // 0, which Teleport's entry overrides at once.
        stateMachine.AddState(RhinoBossAction.PreTeleport,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               stateTime = 0;
               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueIdle);

               UpdateUsedArea();
           },
           () =>
           {
                UpdateDamage();
                UpdatePoison();
                UpdateSwarmEntities();

                stateTime += Time.deltaTime;

                ZombieEffectsTools.SetDissolve(meshRenderer,
                   RhinoBossZombieTools.maxDissolve * stateTime / preTeleportDuration);

                if (stateTime >= preTeleportDuration)
                {
                    stateMachine.CurrentState = RhinoBossAction.Teleport;
                }
            },
           () =>
           {
                ZombieEffectsTools.SetDissolve(meshRenderer, 0f);
            });

        stateMachine.AddState(RhinoBossAction.Teleport,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               stateTime = 0;
               animator.speed = 1f;
               animator.SetFloat(RhinoBossZombieTools.parameterVariantWeightHash, Random.value);
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueIdle);
               audioSource.PlayOneShot(teleportAudioClip);

               // RotatePi is applied to the entity through the rhino system before the used area
               // is refreshed. The mesh then starts fully dissolved and fades back in over
               // teleportDuration.
               SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.RotatePi(Entity);

               UpdateUsedArea();

               ZombieEffectsTools.SetDissolve(meshRenderer, RhinoBossZombieTools.maxDissolve);
           },
           () =>
           {
                UpdateDamage();
                UpdatePoison();
                UpdateSwarmEntities();

                stateTime += Time.deltaTime;

                ZombieEffectsTools.SetDissolve(meshRenderer,
                   RhinoBossZombieTools.maxDissolve - stateTime / teleportDuration);

                if (stateTime >= teleportDuration)
                {
                    stateMachine.CurrentState = RhinoBossAction.PreRun;
                }
            },
           () =>
           {
                ZombieEffectsTools.SetDissolve(meshRenderer, 0f);
            });

        // Length in seconds shared by the Dying wait and the Dead fade-out.
        const float deathTime = 5.0f;
        // Dying: entry removes the system entities, target areas and socket effects, spawns blood
        // effects and records the kill; after deathTime seconds it moves to Dead. Its last lambda
        // is true only while the machine is in neither Dying nor Dead.
        stateMachine.AddState(RhinoBossAction.Dying,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               stateTime = 0;
               deathEvent.Reset();
               animator.speed = 1f;
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueDying);

               var effect =
                  SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(
                     EffectType.BloodExplosion);
               var position = transform.position;
               effect.transform.position = position;
               effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(
                  EffectType.BloodSplatsOnTheFloor);
               effect.transform.position = position;
               audioSource.PlayOneShot(soundConfig.DeathAudioClip);

               DestroyEntity();

               RemoveTargetAreas();

               foreach (var socket in effectSockets)
                   socket.gameObject.SetActive(false);

               SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(
                  Config.type);
           },
           () =>
           {
                // When the death curve event fires, blood is added to the hex grid at the body's
                // position and the fall sound plays.
                if (deathEvent.Check())
                {
                    SceneSingletonBehaviour<HexManager>.Instance.AddBlood(
                       MathTools.XZ(transform.position));
                    audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
                }

                stateTime += Time.deltaTime;

                if (stateTime > deathTime)
                {
                    stateMachine.CurrentState = RhinoBossAction.Dead;
                }
            },
           null,
           () => stateMachine.CurrentState != RhinoBossAction.Dying
              && stateMachine.CurrentState != RhinoBossAction.Dead);

        // Dead: releases the used areas and fades the corpse out, dissolve rising linearly to
        // maxDissolve over deathTime, then asks ZombiesManager to destroy this zombie. Its last
        // lambda is true only while the current state is Dying.
        stateMachine.AddState(RhinoBossAction.Dead,
           () =>
           {
               preferSpeed = 0f;
               rotationSpeedMultiplier = 0f;

               stateTime = 0;
               animator.speed = 1f;
               animator.SetInteger(RhinoBossZombieTools.parameterActionHash, RhinoBossZombieTools.parameterActionValueDead);

               RemoveUsedArea();
           },
           () =>
           {
                stateTime += Time.deltaTime;

                ZombieEffectsTools.SetDissolve(meshRenderer,
                   RhinoBossZombieTools.maxDissolve * stateTime / deathTime);

                if (stateTime > deathTime)
                {
                    SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
                }
            }, null,
           () => stateMachine.CurrentState == RhinoBossAction.Dying);

        stateMachine.CurrentState = RhinoBossAction.ForceIdle;
    }

    /// <summary>
    /// Resets flags, rotation state and sockets before the base setup. It then applies a random
    /// material when one is configured, clears the dissolve and starts Appear.
    /// </summary>
    public override void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        healthStatus = RhinoBossZombieTools.HealthStatus.Full;

        Impact = false;
        ResetImpact = false;
        ImpactArenaBorder = false;

        LastRotationsLeft = false;
        rotationSpeed = 0f;
        rotationSpeedMultiplier = 0f;

        foreach (var socket in effectSockets)
            socket.gameObject.SetActive(false);

        base.PrepareToStart(position, config);

        var material = visualConfig.GetRandomMaterial();
        if (material != null)
        {
            meshRenderer.material = material;
        }

        ZombieEffectsTools.SetDissolve(meshRenderer, 0f);

        stateMachine.CurrentState = RhinoBossAction.Appear;
    }

    /// <summary>
    /// Releases the hex-grid target areas and used areas. Both removals tolerate entries already
    /// released, through the flag and null checks.
    /// </summary>
    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        RemoveTargetAreas();
        RemoveUsedArea();
    }

    /// <summary>
    /// Any write that leaves hp at or below 0 switches to Dying. This includes self-damage in
    /// Attack and further hits after death.
    /// </summary>
    public override float Health
    {
        get
        {
            return hp;
        }
        protected set
        {
            hp = value;

            if (hp <= 0f)
            {
                stateMachine.CurrentState = RhinoBossAction.Dying;
            }
        }
    }

    /// <summary>
    /// Enabling forces ForceIdle; disabling always lands in Idle, not in whatever state was active
    /// before.
    /// </summary>
    public override void EnableForceIdleState(bool enable)
    {
        base.EnableForceIdleState(enable);

        stateMachine.CurrentState = enable ? RhinoBossAction.ForceIdle : RhinoBossAction.Idle;
    }

    /// <summary>
    /// Only projectile hits change health. The hit direction is compared with the facing on the
    /// ground plane, and the absolute dot product treats front and back hits alike. Example: a hit
    /// along the facing gives dot 1, angle 0 and a ricochet; a hit from the side gives dot 0, angle
    /// 90 and damage.
    /// </summary>
    public override void TakeDamage(ref DamageData damageData)
    {
        if (damageData.projectileType != ProjectileType.None)
        {
            var forward = transform.forward;

            var dot = Mathf.Abs(Vector2.Dot(damageData.direction, MathTools.XZ(forward)));
            var angle = Mathf.Rad2Deg * Mathf.Acos(dot);

            if (angle < minDamageAngle)
            {
                var effect =
                   SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(
                      EffectType.BulletHitMetal);
                effect.transform.position =
                    MathTools.XAY(damageData.position, damageData.height);
                audioSource.PlayOneShot(RicochetAudioClip);
            }
            else
            {
                Health -= damageData.damage;
                audioSource.PlayOneShot(soundConfig.TakeDamageAudioClip);

                var effect =
                   SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(
                      EffectType.BulletHitFlesh);
                effect.transform.position = MathTools.XAY(damageData.position,
                   0f);
            }
        }

        // Records a weapon kill whenever IsAlive is false after the hit and a weapon type is set;
        // this check also runs for non-projectile damage.
        if (!IsAlive && damageData.weaponType != WeaponType.None)
        {
            SceneSingletonBehaviour<GameStatisticManager>.Instance.
               AddWeaponKilling(damageData.weaponType, 1);
        }
    }

    #region Entities

    /// <summary>
    /// Places the boss facing the nearest zombie target and registers its system entities: one
    /// swarm entity per obstacle, plus a rhino entity built from the first obstacle as head and the
    /// second as neck. Each registration is skipped for an entity that already exists.
    /// </summary>
    protected override void CreateEntity(ref ZombieEntityInitData data)
    {
        Vector2 target;
        Tools.FindNearestZombiesTargetPosition(data.position, out target);
        // The heading becomes a yaw through Atan2(x, y): heading (0,1) gives 0 degrees and (1,0)
        // gives 90.
        data.heading = (target - data.position).normalized;

        transform.localPosition = MathTools.XAY(data.position, 0f);
        transform.localRotation = Quaternion.Euler(
           0f,
           Mathf.Rad2Deg * Mathf.Atan2(data.heading.x, data.heading.y),
           0f);

        Obstacle head = default(Obstacle), neck = default(Obstacle);
        var index = 0;
        var obstaclesData = data;
        // Obstacle entities are created at zero preferred speed, each with its own obstacle's
        // position and radius.
        obstaclesData.preferSpeed = 0f;
        foreach (var obstacle in obstacles.Obstacles)
        {
            if (!SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
               HasEntity(swarmEntities[index]))
            {
                obstaclesData.position = obstacle.Position;
                obstaclesData.radius = obstacle.Radius;
                SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
                   CreateEntity(swarmEntities[index], ref obstaclesData);
            }

            // With fewer than two obstacles, head or neck would keep their default values.
            if (index == 0)
                head = obstacle;
            else if (index == 1)
                neck = obstacle;

            ++index;
        }

        var swarmConstants = SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSwarmSystem
           .GetConstants();

        // headOffset is the spawn-time distance from the body position to the head obstacle; all
        // flags and speeds start at zero.
        if (!SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.HasEntity(Entity))
        {
            var rhinosData = new RhinoEntityInitData
            {
                position = data.position,
                headPosition = head.Position,
                heading = data.heading,
                radius = neck.Radius,
                headRadius = head.Radius,
                speed = 0f,
                preferSpeed = 0f,
                rotationSpeedMultiplier = 0f,
                maxRotationSpeed = swarmConstants.baseMaxRotationSpeed,
                rotationSpeed = 0f,
                headOffset = Vector2.Distance(head.Position, data.position),
                rotationBlock = Bool.False,
                lastRotationLeft = Bool.False,
                impact = Bool.False,
                distanceToTargetSqr = data.distanceToTargetSqr,
                transform = transform,
                rhino = this
            };
            SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.CreateEntity(Entity,
               ref rhinosData);
        }
    }

    /// <summary>
    /// Removes every swarm entity and the rhino entity that is still registered. Each removal is
    /// guarded by HasEntity, so a partly created set is handled.
    /// </summary>
    protected override void DestroyEntity()
    {
        for (var i = 0; i < swarmEntities.Length; ++i)
        {
            if (SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
               HasEntity(swarmEntities[i]))
                SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
                   DestroyEntity(swarmEntities[i]);
        }

        if (SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.HasEntity(Entity))
            SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem.DestroyEntity(
               Entity);

    }

    #endregion

    /// <summary>
    /// When deltaTime is 0, as with a time scale of 0, the whole update is skipped, freezing every
    /// state timer and the health check.
    /// </summary>
    private void Update()
    {
        if (Time.deltaTime == 0f) return;

        UpdateHealthStatus();

        stateMachine.Update();
    }

    #region Audio

    /// <summary>
    /// Each clip property returns a random clip from its array, or null for an empty array.
    /// Random.Range with ints excludes the upper bound, so the index stays in range.
    /// </summary>
    private AudioClip RicochetAudioClip
    {
        get
        {
            if (ricochetAudioClips.Length == 0)
            {
                return null;
            }

            return ricochetAudioClips[Random.Range(0, ricochetAudioClips.Length)];
        }
    }
    private AudioClip PreRunAudioClip
    {
        get
        {
            if (preRunAudioClips.Length == 0)
            {
                return null;
            }

            return preRunAudioClips[Random.Range(0, preRunAudioClips.Length)];
        }
    }
    private AudioClip RunAudioClip
    {
        get
        {
            if (runAudioClips.Length == 0)
            {
                return null;
            }

            return runAudioClips[Random.Range(0, runAudioClips.Length)];
        }
    }
    private AudioClip AttackAudioClip
    {
        get
        {
            if (attackAudioClips.Length == 0)
            {
                return null;
            }

            return attackAudioClips[Random.Range(0, attackAudioClips.Length)];
        }
    }
    private AudioClip StepAudioClip
    {
        get
        {
            if (stepAudioClips.Length == 0)
            {
                return null;
            }

            return stepAudioClips[Random.Range(0, stepAudioClips.Length)];
        }
    }
    private AudioClip BreatheAudioClip
    {
        get
        {
            if (breatheAudioClips.Length == 0)
            {
                return null;
            }

            return breatheAudioClips[Random.Range(0, breatheAudioClips.Length)];
        }
    }
    private AudioClip PreattackRoarAudioClip
    {
        get
        {
            if (preattackRoarAudioClips.Length == 0)
            {
                return null;
            }

            return preattackRoarAudioClips[Random.Range(0, preattackRoarAudioClips.Length)];
        }
    }
    private AudioClip PreattackTrotAudioClip
    {
        get
        {
            if (preattackTrotAudioClips.Length == 0)
            {
                return null;
            }

            return preattackTrotAudioClips[Random.Range(0, preattackTrotAudioClips.Length)];
        }
    }

    #endregion

    /// <summary>
    /// Creates one entity handle per obstacle; they are registered with the zombie system only in
    /// CreateEntity.
    /// </summary>
    private void CreateSwarmEntities()
    {
        swarmEntities = new Entity[obstacles.Count];
        for (var i = 0; i < swarmEntities.Length; ++i)
        {
            swarmEntities[i] = new Entity();
        }
    }

    /// <summary>
    /// Moves each registered swarm entity to its obstacle's current position; unregistered ones,
    /// such as after DestroyEntity, are skipped.
    /// </summary>
    private void UpdateSwarmEntities()
    {
        var index = 0;
        foreach (var obstacle in obstacles.Obstacles)
        {
            if (SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
               HasEntity(swarmEntities[index]))
            {
                var position = obstacle.Position;
                SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.
                   ChangeEntityPosition(swarmEntities[index], ref position);
            }
            ++index;
        }
    }

    private void CreateUsedAreas()
    {
        usedAreas = new HexUsedArea[obstacles.Count];
    }

    /// <summary>
    /// Replaces each obstacle's used area with a new one at its current position, so at most one
    /// area per obstacle is held. The radius is rounded up to an integer: a radius of 1.2 uses 2.
    /// </summary>
    private void UpdateUsedArea()
    {
        var index = 0;
        foreach (var obstacle in obstacles.Obstacles)
        {
            if (usedAreas[index] != null)
            {
                SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedAreas[index]);
            }
            usedAreas[index] = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(
               obstacle.Position, (uint)Mathf.CeilToInt(obstacle.Radius + 0f));
            ++index;
        }
    }

    private void RemoveUsedArea()
    {
        for (var i = 0; i < usedAreas.Length; ++i)
        {
            if (usedAreas[i] != null)
            {
                SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedAreas[i]);
                usedAreas[i] = null;
            }
        }
    }

    private void CreateTargetAreas()
    {
        targetAreas = GetComponentInChildren<TargetAreasComponent>();
        targetAreasEntities = new Entity[targetAreas.Count];
        for (var i = 0; i < targetAreasEntities.Length; ++i)
        {
            targetAreasEntities[i] = new Entity();
        }
    }

    /// <summary>
    /// Registers one target-area entity per target area, copying position, target and radius and
    /// precomputing the squared radius; for example, radius 3 stores 9.
    /// </summary>
    private void AddTargetAreas()
    {
        if (!targetAreaAdded)
        {
            var index = 0;
            foreach (var targetArea in targetAreas.TargetAreas)
            {
                SceneSingletonBehaviour<SystemsManager>.Instance.TargetAreasSystem.CreateEntity(
                   targetAreasEntities[index],
                   new TargetAreaEntityData
                   {
                       position = targetArea.Position,
                       target = targetArea.Target,
                       radius = targetArea.Radius,
                       radiusSqr = targetArea.Radius * targetArea.Radius
                   });

                ++index;
            }

            targetAreaAdded = true;
        }
    }

    private void RemoveTargetAreas()
    {
        if (targetAreaAdded)
        {
            for (var i = 0; i < targetAreasEntities.Length; ++i)
            {
                SceneSingletonBehaviour<SystemsManager>.Instance.TargetAreasSystem.DestroyEntity(
                   targetAreasEntities[i]);
            }

            targetAreaAdded = false;
        }
    }

    /// <summary>
    /// Counts flips of the turn side and, once a flip has been seen, runs a timer. If the timer
    /// passes maxCheckDirectionSwapsTime, the window resets. If the count first exceeds
    /// maxDirectionSwaps, the counters reset and the boss goes to PreTeleport; with a limit of 3,
    /// the fourth flip inside one window triggers it.
    /// </summary>
    private void UpdateChangeDirection()
    {
        if (lastCheckedDirectionLeft != LastRotationsLeft)
        {
            lastCheckedDirectionLeft = LastRotationsLeft;
            ++changeDirectionCount;
        }

        if (changeDirectionCount > 0)
        {
            changeDirectionTime += Time.deltaTime;

            if (changeDirectionTime > maxCheckDirectionSwapsTime)
                ResetChangeDirection();

            if (changeDirectionCount > maxDirectionSwaps)
            {
                ResetChangeDirection();
                stateMachine.CurrentState = RhinoBossAction.PreTeleport;
            }
        }
    }

    private void ResetChangeDirection()
    {
        changeDirectionCount = 0;
        changeDirectionTime = 0f;
        // Because the last checked side returns to false, a boss currently turning left counts one
        // flip on the next check.
        lastCheckedDirectionLeft = false;
    }

    /// <summary>
    /// Maps the health fraction to a bracket; hp 500 of maxHp 1000, for example, passes 0.5. On
    /// each bracket change it emits two damaged sector waves, one each way along the right axis,
    /// spawns a toxic explosion in every effect socket and adds a shake effect.
    /// </summary>
    private void UpdateHealthStatus()
    {
        var newHealthStatus = RhinoBossZombieTools.GetHealthStatus(hp / Config.maxHp);
        if (healthStatus != newHealthStatus)
        {
            healthStatus = newHealthStatus;

            var forward = transform.right;
            var sectorWaveConfig = new HexSectorWaveConfig(-MathTools.XZ(forward),
               damagedSectorWaveConfig.Sector, damagedSectorWaveConfig.ActionDuration,
               damagedSectorWaveConfig.MovingDuration, damagedSectorWaveConfig.Height,
               damagedSectorWaveConfig.Radius, damagedSectorWaveConfig.Width, damagedSectorWaveConfig.Soft,
               damagedSectorWaveConfig.Deadly);

            SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(
                 headPosition - sectorWaveConfig.Direction * damagedSectorWaveOffset, ref sectorWaveConfig);

            sectorWaveConfig = new HexSectorWaveConfig(MathTools.XZ(forward),
               damagedSectorWaveConfig.Sector, damagedSectorWaveConfig.ActionDuration,
               damagedSectorWaveConfig.MovingDuration, damagedSectorWaveConfig.Height,
               damagedSectorWaveConfig.Radius, damagedSectorWaveConfig.Width, damagedSectorWaveConfig.Soft,
               damagedSectorWaveConfig.Deadly);

            SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(
                 headPosition - sectorWaveConfig.Direction * damagedSectorWaveOffset, ref sectorWaveConfig);

            foreach (var socket in effectSockets)
            {
                var effect =
                   SceneSingletonBehaviour<EffectsManager>.Instance.
                      InstantiateEffect(EffectType.ToxicExplosion);
                effect.transform.SetParent(socket, false);
            }

            SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);
        }
    }

    /// <summary>
    /// Head damage is dealt on every call to zombies and the other boss layers around the head, but
    /// not to heroes.
    /// </summary>
    private void UpdateDamage()
    {
        Tools.MakeDamage(CollisionLayer.RhinoBoss,
           CollisionLayer.Zombies | CollisionLayer.BigBoss | CollisionLayer.DinosaurBoss |
           CollisionLayer.TwoheadedBoss | CollisionLayer.FlyingBoss, headPosition,
           headDamageRadius, headDamage);
    }

    /// <summary>
    /// Poison also reaches heroes. It is centred on the body rather than the head, with a radius
    /// chosen by health bracket.
    /// </summary>
    private void UpdatePoison()
    {
        Tools.MakeDamage(CollisionLayer.RhinoBoss,
           CollisionLayer.Heroes | CollisionLayer.Zombies | CollisionLayer.BigBoss |
           CollisionLayer.DinosaurBoss | CollisionLayer.TwoheadedBoss | CollisionLayer.FlyingBoss,
           MathTools.XZ(transform.position), PoisonRadius(), 0f, poisonDamage, 0f);
    }

    /// <summary>
    /// Each listed health bracket selects a fixed slot of poisonRadiuses; any other status gives
    /// radius 0.
    /// </summary>
    private float PoisonRadius()
    {
        switch (healthStatus)
        {
            case RhinoBossZombieTools.HealthStatus.Full:
                return poisonRadiuses[0];
            case RhinoBossZombieTools.HealthStatus.AlmostFull:
                return poisonRadiuses[1];
            case RhinoBossZombieTools.HealthStatus.AlmostDead:
                return poisonRadiuses[2];
            case RhinoBossZombieTools.HealthStatus.Half:
                return poisonRadiuses[3];
            default: return 0f;
        }
    }

    #region Properties

    /// <summary>
    /// Plain accessors. Apart from resets in PrepareToStart and ResetImpact in the Impact state,
    /// this class never writes these values itself, so they come in through the setters.
    /// </summary>
    public bool Impact
    {
        get
        {
            return impact;
        }
        set
        {
            impact = value;
        }
    }
    public bool ResetImpact
    {
        get
        {
            return resetImpact;
        }
        set
        {
            resetImpact = value;
        }
    }
    public bool ImpactArenaBorder
    {
        get
        {
            return impactArenaBorder;
        }
        set
        {
            impactArenaBorder = value;
        }
    }
    public bool LastRotationsLeft
    {
        get
        {
            return lastRotationsLeft;
        }
        set
        {
            lastRotationsLeft = value;
        }
    }
    public float RotationSpeedMultiplier
    {
        get
        {
            return rotationSpeedMultiplier;
        }
        set
        {
            rotationSpeedMultiplier = value;
        }
    }
    public Vector2 HeadPosition
    {
        get
        {
            return headPosition;
        }
        set
        {
            headPosition = value;
        }
    }
    public float RotationSpeed
    {
        get
        {
            return rotationSpeed;
        }
        set
        {
            rotationSpeed = value;
        }
    }

    #endregion

    #region Animation Events

    /// <summary>
    /// Animation event handlers; each plays one random clip from its array, and an empty array
    /// yields a null clip.
    /// </summary>
    public void OnAnimationEventStep()
    {
        audioSource.PlayOneShot(StepAudioClip);
    }

    public void OnAnimationEventBreathe()
    {
        audioSource.PlayOneShot(BreatheAudioClip);
    }

    public void OnAnimationEventRoar()
    {
        audioSource.PlayOneShot(PreattackRoarAudioClip);
    }

    public void OnAnimationEventTrot()
    {
        audioSource.PlayOneShot(PreattackTrotAudioClip);
    }

    #endregion
}
