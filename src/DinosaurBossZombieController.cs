/*
 * Drives a boss enemy through a state machine built in Init. The boss appears, idles until a
 * target is close, walks, fires bullet volleys from each gun transform and then pauses in
 * Tracking. After enough volleys it launches one rocket, and RocketExploded must clear that rocket
 * before another can fire. In TakeDamage only rocket projectiles lower health; health at or below
 * zero enters Dying and then Dead, which dissolves the mesh and removes the zombie. Each frame
 * Update runs the state machine, feeds rotation speed to the animator and turns step-curve events
 * into shake, sound and area damage. Init must run before PrepareToStart.
 */
using System;
using CustomAttributes;
using VELTENOR.Entities;
using UnityEngine;
using CollisionLayer = VELTENOR.Tiltfive.CollisionLayer;

public sealed class DinosaurBossZombieController : BaseZombieController
{
    /// <summary>
    /// These values are only state machine keys and are separate from the animator Action integers
    /// in DinosaurBossZombieTools; for example Tracking is 3 here, but the animator receives 2.
    /// </summary>
    private enum DinosaurBossAction
    {
        Idle = 0,
        Walk = 1,
        AttackBullets = 2,
        Tracking = 3,
        ReceiveRocketDamage = 4,
        Dying = 5,
        Dead = 6,
        ForceIdle = 7,
        Appear = 8
    }

    [Header("BigBoss Config")]
    [SerializeField]
    private float appearingDuration = 1f;
    [SerializeField]
    private float attackBulletsDuration = 1f;
    [SerializeField]
    private float receiveRocketDamageDuration = 1f;
    [SerializeField]
    private float trackingeDuration = 1f;
    [SerializeField]
    private float attackBulletsInterval = 1f;
    [SerializeField]
    private uint usedAreaRadius = 1;
    [SerializeField]
    private float stepDamageForHeroes = 1f;
    [SerializeField]
    private float stepDamageForZombies = 1f;
    [SerializeField]
    private int attacksCountToRocket;
    [SerializeField]
    private Transform[] gunsTransforms;
    [SerializeField]
    private Transform rocketTransform;

    [Header("Audio Clips")]
    [SerializeField]
    private AudioClip[] attackBulletsAudioClips;
    [SerializeField]
    private AudioClip[] rocketHitAudioClips;
    [SerializeField]
    private AudioClip[] rocketAttackAudioClips;
    [SerializeField]
    private AudioClip[] stepAudioClips;

    /// <summary>
    /// Shared timer that Appear, AttackBullets, Tracking, ReceiveRocketDamage and Dead reset on
    /// enter and advance by Time.deltaTime.
    /// </summary>
    [SerializeField, ReadOnly]
    private float stateTime;
    [SerializeField, ReadOnly]
    private int attacksCount;
    /// <summary>
    /// True from a rocket launch until RocketExploded; while true, TryShootRocket refuses to fire.
    /// </summary>
    [SerializeField, ReadOnly]
    private bool rocketActive;
    [SerializeField, ReadOnly]
    private float attackBulletsTime;
    /// <summary>
    /// Yaw in degrees from the previous frame, used by UpdateRotationSpeed.
    /// </summary>
    [SerializeField, ReadOnly]
    private float lastAngle;

    /// <summary>
    /// Last frame's Death and Step curve values, which CurveTools.CheckCurveEvent compares with
    /// this frame's values.
    /// </summary>
    private float deathValue = 1f;
    private float stepValue = 1f;
    private StateMachine<DinosaurBossAction> stateMachine;
    /// <summary>
    /// Current hex reservation, or null when none is held.
    /// </summary>
    private HexUsedArea usedArea;
    private Animator animator;
    private SkinnedMeshRenderer meshRenderer;

    public override void Init()
    {
        base.Init();

        animator = GetComponentInChildren<Animator>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        stateMachine = new StateMachine<DinosaurBossAction>();
        // Appear stands still for appearingDuration, then goes to Idle. Its exit callback claims
        // the hex area and shakes the screen at the boss position.
        stateMachine.AddState(DinosaurBossAction.Appear, () =>
        {
            preferSpeed = 0f;
            stateTime = 0f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueIdle);
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            // freezing from the base class serves as the animation speed factor in every state
            // that sets it.
            animator.speed = freezing;
            stateTime += Time.deltaTime;
            if (stateTime > appearingDuration)
            {
                stateMachine.CurrentState = DinosaurBossAction.Idle;
            }
        }, () =>
        {
            UpdateUsedArea();
            SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);
        });
        stateMachine.AddState(DinosaurBossAction.ForceIdle, () =>
        {
            preferSpeed = 0f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueIdle);
        }, () => animator.speed = freezing);
        stateMachine.AddState(DinosaurBossAction.Idle, () =>
        {
            preferSpeed = 0f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueIdle);
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
            animator.speed = freezing;

            // Squared distances are compared, so Config holds squared thresholds.
            if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
            {
                stateMachine.CurrentState = DinosaurBossAction.Walk;
            }
        });
        stateMachine.AddState(DinosaurBossAction.Walk, () =>
        {
            preferSpeed = Config.walkSpeed;
            stepValue = 1f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueWalk);
        }, () =>
        {
            // The hex reservation is moved to the current position on every walking frame.
            UpdateUsedArea();
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // Actual speed relative to walkSpeed, scaled by freezing. With speed 1, preferSpeed 2
            // and freezing 1 the walk plays at 0.5; below 0.01 the idle pose is shown instead.
            float preferredAnimationSpeed = speed / preferSpeed * freezing;
            if (distanceToTargetSqr < Config.AttackDistanceSqr)
            {
                stateMachine.CurrentState = DinosaurBossAction.AttackBullets;
            }
            else if (preferredAnimationSpeed < DinosaurBossZombieTools.speedToTransitionToIdle)
            {
                animator.speed = freezing;
                animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueIdle);
            }
            else
            {
                animator.speed = preferredAnimationSpeed;
                animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueWalk);
            }
        });
        stateMachine.AddState(DinosaurBossAction.AttackBullets, () =>
        {
            preferSpeed = 0f;
            animator.speed = 1f;
            stateTime = 0f;
            attackBulletsTime = attackBulletsInterval;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueAttack);

            // Two sounds play at once: the configured melee clip and a random bullet clip.
            audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip());
            audioSource.PlayOneShot(AttackBulletsAudioClip);
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            stateTime += Time.deltaTime;
            if (stateTime < attackBulletsDuration)
            {
                attackBulletsTime += Time.deltaTime;
                if (attackBulletsTime >= attackBulletsInterval)
                {
                    attackBulletsTime = 0f;

                    foreach (Transform gun in gunsTransforms)
                    {
                        Vector3 zombieGunPosition = gun.position;
                        Vector3 zombieDirection = transform.forward;
                        // Bullets fly along the boss's forward axis and can hit arena units,
                        // obstacles, heroes, zombies and the other boss layers, but not the
                        // DinosaurBoss layer itself.
                        SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(ProjectileType.DinoBullet, WeaponType.None,
                            CollisionLayer.DinosaurBoss, CollisionLayer.ArenaUnits | CollisionLayer.StaticObstacles | CollisionLayer.Heroes | CollisionLayer.Zombies |
                            CollisionLayer.BigBoss | CollisionLayer.RhinoBoss | CollisionLayer.TwoheadedBoss | CollisionLayer.FlyingBoss,
                            zombieGunPosition, zombieDirection, 1f, 1f, 0f, true, 0f);

                        var shotVfx = SceneSingletonBehaviour<EffectsManager>.
                            Instance.InstantiateEffect(EffectType.DinosaurBossShot);
                        // Passing false keeps the effect's local transform, so the flash sits on
                        // the gun and follows it.
                        shotVfx.transform.SetParent(gun, false);
                    }
                }
            }
            else
            {
                // When the volley phase ends, one attack is counted and a rocket may fire before
                // Tracking begins.
                ++attacksCount;
                TryShootRocket();
                stateMachine.CurrentState = DinosaurBossAction.Tracking;
            }
        });
        stateMachine.AddState(DinosaurBossAction.Tracking, () =>
        {
            preferSpeed = 0f;
            animator.speed = 1f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueTracking);
            stateTime = 0f;
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            stateTime += Time.deltaTime;
            if (stateTime >= trackingeDuration)
            {
                // After tracking, the boss attacks again if the target is still in range;
                // otherwise it walks.
                stateMachine.CurrentState = distanceToTargetSqr < Config.AttackDistanceSqr ? DinosaurBossAction.AttackBullets : DinosaurBossAction.Walk;
            }
        });
        stateMachine.AddState(DinosaurBossAction.ReceiveRocketDamage, () =>
        {
            preferSpeed = 0f;
            stateTime = 0f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueIdle);

            Vector3 position = transform.position;
            SceneSingletonBehaviour<EffectsManager>.Instance.
                InstantiateEffect(EffectType.DinosaurBossHit).transform.position = position;

            audioSource.PlayOneShot(RocketHitAudioClip);

            // The rage tint is applied by UpdateTintColor each frame and cleared by this state's
            // exit callback.
            tintColor = ZombieEffectsTools.parameterTintValueDinosaurRage;
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            stateTime += Time.deltaTime;
            if (stateTime >= receiveRocketDamageDuration)
            {
                stateMachine.CurrentState = DinosaurBossAction.Walk;
            }
        }, () => ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor));
        // Dying plays the death sound and blood effect and adds one kill to the statistics on
        // enter. The extra predicate passed for this state is true only when the current state is
        // neither Dying nor Dead.
        stateMachine.AddState(DinosaurBossAction.Dying, () =>
        {
            preferSpeed = 0f;
            deathValue = 1f;
            animator.speed = 1f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueDying);

            audioSource.PlayOneShot(soundConfig.DeathAudioClip);

            SceneSingletonBehaviour<EffectsManager>.Instance.
                InstantiateEffect(EffectType.BloodExplosion).transform.position = transform.position;

            DestroyEntity();

            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // Add statistics about killed zombies.
            SceneSingletonBehaviour<GameStatisticManager>.
                Instance.AddKilledZombies(Config.type, 1);
        }, () =>
        {
            ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);

            // When CheckCurveEvent reports an event between last frame's and this frame's Death
            // curve values, floor blood, hex blood and the fall sound are produced.
            float deathValueFromAnimator = animator.GetFloat(DinosaurBossZombieTools.parameterDeathHash);
            if (CurveTools.CheckCurveEvent(deathValueFromAnimator, deathValue))
            {
                Vector3 position = transform.position;
                SceneSingletonBehaviour<EffectsManager>.
                    Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor).transform.position = position;
                SceneSingletonBehaviour<HexManager>.Instance.AddBlood(position.XZ());

                audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
            }

            deathValue = deathValueFromAnimator;
            stateTime += Time.deltaTime;
            // More than 5 seconds of stateTime moves the boss to Dead.
            if (stateTime > 5f)
            {
                stateMachine.CurrentState = DinosaurBossAction.Dead;
            }
        }, null, () => stateMachine.CurrentState != DinosaurBossAction.Dying && stateMachine.CurrentState != DinosaurBossAction.Dead);
        // Dead releases the hex area and dissolves the mesh over 5 seconds, for example stateTime
        // 2.5 gives 0.5. It then asks ZombiesManager to destroy the boss. Its predicate is true
        // only when the current state is Dying.
        stateMachine.AddState(DinosaurBossAction.Dead, () =>
        {
            preferSpeed = 0f;
            stateTime = 0f;
            animator.speed = 1f;
            animator.SetInteger(DinosaurBossZombieTools.parameterActionHash, DinosaurBossZombieTools.parameterActionValueDead);

            RemoveUsedArea();
        }, () =>
        {
            stateTime += Time.deltaTime;
            ZombieEffectsTools.SetDissolve(meshRenderer, stateTime / 5f);
            if (stateTime > 5f)
            {
                SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
            }
        }, () => { }, () => stateMachine.CurrentState == DinosaurBossAction.Dying);
        // The boss waits in ForceIdle until PrepareToStart switches it to Appear.
        stateMachine.CurrentState = DinosaurBossAction.ForceIdle;
    }

    public override void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        // Rocket state is cleared before the base start logic runs, so no earlier rocket blocks
        // the first launch.
        rocketActive = false;
        attacksCount = 0;
        // We need to use localRotation by reasons we need it's initial values.
        lastAngle = transform.localRotation.eulerAngles.y;

        base.PrepareToStart(position, config);

        var randomMaterial = visualConfig.GetRandomMaterial();
        if (randomMaterial != null)
        {
            meshRenderer.material = randomMaterial;
        }

        // Tint and dissolve are reset so the boss starts fully visible with no rage color.
        ZombieEffectsTools.ResetTintColor(meshRenderer, ref tintColor);
        ZombieEffectsTools.SetDissolve(meshRenderer, 0f);

        stateMachine.CurrentState = DinosaurBossAction.Appear;
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        // Releases the hex reservation so the area is not left claimed after the boss finishes.
        RemoveUsedArea();
    }

    public override float Health
    {
        get => hp;
        // Any value at or below zero requests Dying, including repeated sets after death.
        protected set
        {
            hp = value;
            if (hp <= 0f)
            {
                stateMachine.CurrentState = DinosaurBossAction.Dying;
            }
        }
    }

    public override void EnableForceIdleState(bool enable)
    {
        base.EnableForceIdleState(enable);
        // true forces ForceIdle; false always returns to Idle, whatever the state was.
        stateMachine.CurrentState = enable ? DinosaurBossAction.ForceIdle : DinosaurBossAction.Idle;
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // Every hit plays the damage sound and a metal-hit effect at the hit position, raised to
        // damageData.height.
        audioSource.PlayOneShot(soundConfig.TakeDamageAudioClip);

        Vector3 position = damageData.position.XAY(damageData.height);
        SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BulletHitMetal).transform.position = position;

        if (damageData.projectileType == ProjectileType.DinoRocket)
        {
            // The state is set before Health, so a lethal rocket first enters ReceiveRocketDamage
            // and the Health setter then switches to Dying.
            stateMachine.CurrentState = DinosaurBossAction.ReceiveRocketDamage;
            Health -= damageData.damage;
        }

        // The weapon kill statistic counts only when the boss is dead and the weapon type is not
        // None.
        if (IsAlive || damageData.weaponType == WeaponType.None) return;
        SceneSingletonBehaviour<GameStatisticManager>.Instance.AddWeaponKilling(damageData.weaponType, 1);
    }

    protected override void CreateEntity(ref ZombieEntityInitData data)
    {
        // The initial heading points at the nearest zombie target position. If the two positions
        // are equal, normalized gives a zero vector.
        Tools.FindNearestZombiesTargetPosition(data.position, out var position);
        data.heading = (position - data.position).normalized;
        base.CreateEntity(ref data);
    }

    /// <summary>
    /// Called when a rocket ends; it re-enables launches.
    /// </summary>
    public void RocketExploded()
    {
        rocketActive = false;
    }

    private void Update()
    {
        // A zero delta time skips the frame, so timers and curve events do not advance while the
        // game is paused.
        if (Time.deltaTime == 0) return;

        // StateMachine.
        stateMachine.Update();
        // Rotation and step handling run in every state after the state machine has updated.
        UpdateRotationSpeed();
        UpdateSteps();

        // A rocket that becomes ready outside AttackBullets still fires while the boss is not
        // appearing, dying or dead, and the boss switches to Tracking to follow its target.
        if (stateMachine.CurrentState != DinosaurBossAction.Appear &&
            stateMachine.CurrentState != DinosaurBossAction.Dying &&
            stateMachine.CurrentState != DinosaurBossAction.Dead &&
            TryShootRocket())
        {
            stateMachine.CurrentState = DinosaurBossAction.Tracking;
        }
    }

    /// <summary>
    /// Each clip getter returns a random element of its array, or null when the array is empty; the
    /// int overload of Random.Range excludes the upper bound.
    /// </summary>
    private AudioClip RocketAttackAudioClip
    {
        get
        {
            if (rocketAttackAudioClips.Length > 0)
            {
                return rocketAttackAudioClips[UnityEngine.Random.Range(0, rocketAttackAudioClips.Length)];
            }

            return null;
        }
    }

    private AudioClip RocketHitAudioClip
    {
        get
        {
            if (rocketHitAudioClips.Length > 0)
            {
                return rocketHitAudioClips[UnityEngine.Random.Range(0, rocketHitAudioClips.Length)];
            }

            return null;
        }
    }

    private AudioClip AttackBulletsAudioClip
    {
        get
        {
            if (attackBulletsAudioClips.Length > 0)
            {
                return attackBulletsAudioClips[UnityEngine.Random.Range(0, attackBulletsAudioClips.Length)];
            }

            return null;
        }
    }

    private AudioClip StepAudioClip
    {
        get
        {
            if (stepAudioClips.Length > 0)
            {
                return stepAudioClips[UnityEngine.Random.Range(0, stepAudioClips.Length)];
            }

            return null;
        }
    }

    /// <summary>
    /// The old area is removed before the new one is added, so only one reservation exists at a
    /// time.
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
        // Calling this without a reservation does nothing, so Dead and PrepareToFinish can both
        // call it.
        if (usedArea == null) return;

        SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
        usedArea = null;
    }

    private bool TryShootRocket()
    {
        // With attacksCountToRocket 3, a rocket fires after the third volley state ends. If a
        // rocket is still active, attacksCount keeps growing, and Update fires as soon as
        // RocketExploded clears the flag.
        if (rocketActive || attacksCount < attacksCountToRocket) return false;

        attacksCount = 0;
        rocketActive = true;
        SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BigBossAttack).transform.position = transform.position;
        SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.localPosition);

        audioSource.PlayOneShot(RocketAttackAudioClip);

        Vector3 position = rocketTransform.position;
        Vector3 direction = transform.forward;
        // The rocket uses CollisionLayer.All, unlike the bullets, and leaves from rocketTransform
        // along the boss's forward axis.
        SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(
            ProjectileType.DinoRocket, WeaponType.None, CollisionLayer.DinosaurBoss, CollisionLayer.All,
            position, direction, 1f, 1f, 0f, false, 0f);

        return true;
    }

    private void UpdateRotationSpeed()
    {
        float angle = transform.localRotation.eulerAngles.y;
        // DeltaAngle wraps the difference into -180..180. For example, 350 to 10 gives 20, so the
        // animator gets degrees per frame rather than per second.
        animator.SetFloat(DinosaurBossZombieTools.parameterRotationSpeedHash, Mathf.Abs(Mathf.DeltaAngle(lastAngle, angle)));
        lastAngle = angle;
    }

    private void UpdateSteps()
    {
        // Step events come from the animator's Step curve in any state; Walk resets stepValue to 1
        // on enter.
        float stepValueFromAnimator = animator.GetFloat(DinosaurBossZombieTools.parameterStepHash);
        if (CurveTools.CheckCurveEvent(stepValueFromAnimator, stepValue))
        {
            Vector3 position = transform.position;
            SceneSingletonBehaviour<EffectsManager>.
                Instance.InstantiateEffect(EffectType.DinosaurBossStep).transform.position = position;
            SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(position);

            audioSource.PlayOneShot(StepAudioClip);

            // Each step damages heroes and the zombie and boss layers separately within
            // Config.attackRadius, using different amounts.
            Tools.MakeDamage(CollisionLayer.DinosaurBoss, CollisionLayer.Heroes,
                position.XZ(), Config.attackRadius, stepDamageForHeroes, 0f, 0f);
            Tools.MakeDamage(CollisionLayer.DinosaurBoss, CollisionLayer.Zombies | CollisionLayer.BigBoss |
                CollisionLayer.RhinoBoss | CollisionLayer.TwoheadedBoss | CollisionLayer.FlyingBoss,
                position.XZ(), Config.attackRadius, stepDamageForZombies, 0f, 0f);
        }

        stepValue = stepValueFromAnimator;
    }
}
