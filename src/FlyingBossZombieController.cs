/*
 * Drives a stationary flying boss through a state machine of appear, idle, wind-up, spinning
 * attack, shield break, dying and dead phases, which Update ticks only while game time advances.
 * Damage first drains a shield scaled by the zombie manager's HP multiplier. Emptying the shield
 * forces a timed ShieldBreak that refills it afterwards, and only unshielded hits reach Health,
 * whose setter starts Dying at zero. Idle turns the boss gradually and, after idleDuration, moves
 * to PreAttack, which waits on an animator curve before Attack spins the body and fires
 * alternating green and pink volleys from each emission transform. Dying removes the collision and
 * obstacle entities, and Dead dissolves the mesh before handing the boss back to the zombie
 * manager.
 */
using System;
using UnityEngine;
using CustomAttributes;
using VELTENOR.Entities;


public sealed class FlyingBossZombieController : BaseZombieController
{
    [Header("FlyingBoss Config")]
    [SerializeField] private float appearingDuration = 1f;
    /// <summary>
    /// Base shield before scaling; PrepareToStart and the end of ShieldBreak set the live shield to
    /// this value times the zombie manager's HP multiplier.
    /// </summary>
    [SerializeField] private float maxShield;
    /// <summary>
    /// Radius of the obstacle entity registered in CreateEntity, separate from the collision radius
    /// passed in the init data.
    /// </summary>
    [SerializeField] private float obstacleRadius;
    [SerializeField] private float idleDuration;
    [SerializeField] private float attackDuration;
    [SerializeField] private float shieldBreakDuration;
    [SerializeField] private float idleSoundCooldownDuration;
    /// <summary>
    /// Degrees per second turned about the local y axis on each Attack frame, whereas
    /// idleRotationSpeed is a per-second angle limit for RotateTowards, in radians.
    /// </summary>
    [SerializeField] private float attackRotationSpeed;
    /// <summary>
    /// Seconds between volleys during Attack.
    /// </summary>
    [SerializeField] private float attackCooldownDuration;
    [SerializeField] private float idleRotationSpeed;
    /// <summary>
    /// Each transform emits one projectile per volley.
    /// </summary>
    [SerializeField] private Transform[] busgsEmitionTransforms;
    [SerializeField] private AudioClip[] idleAudioClips;
    [SerializeField] private AudioClip[] shieldHitAudioClips;
    [SerializeField] private AudioClip shieldExplodeAudioClip;
    [SerializeField] private AudioClip shieldRecoverAudioClip;
    /// <summary>
    /// Shared timer for whichever state is running; Appear, Idle, Attack, ShieldBreak, Dying and
    /// Dead reset it on start, while ForceIdle and PreAttack leave it as is.
    /// </summary>
    [SerializeField, ReadOnly] private float stateTime;
    [SerializeField, ReadOnly] private float idleSoundCooldownTime;
    [SerializeField, ReadOnly] private float attackCooldownTime;
    /// <summary>
    /// Picks the next volley's colour and flips after each volley; PrepareToStart resets it, so the
    /// first volley is green.
    /// </summary>
    [SerializeField, ReadOnly] private bool attackPinkProjectile;
    [SerializeField, ReadOnly] private float shield;

    /// <summary>
    /// Attack curve value sampled on the previous PreAttack frame.
    /// </summary>
    private float attackValue = 1f;


    private enum FlyingBossAction
    {
            Idle, PreAttack, Attack, 
            ShieldBreak, Dying, Dead, 
            ForceIdle, Appear
    }
    
    private StateMachine<FlyingBossAction> stateMachine;
    private Animator animator;
    private SkinnedMeshRenderer meshRenderer;
    private Entity obstaclesEntitiy;

    public override void Init() 
    {
        // CreateEntity and DestroyEntity hand this entity to the obstacles system alongside the
        // inherited Entity.
        obstaclesEntitiy = new Entity();
        
        base.Init();

        animator = GetComponentInChildren<Animator>();
        meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        
        
        stateMachine = new StateMachine<FlyingBossAction>();
        
        stateMachine.AddState(
            state: FlyingBossAction.Appear,
            onStart: () =>
            {
                this.stateTime = 0f;
                // Appear only shows the idle animation; the boss is placed and shielded in
                // PrepareToStart.
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueIdle);
            },
            onUpdate: () =>
            {
                this.stateTime += Time.deltaTime;
                if (this.stateTime > this.appearingDuration)
                    this.stateMachine.CurrentState = FlyingBossAction.Idle;
            });
        
        // ForceIdle has no update, so the boss stays still until EnableForceIdleState or
        // PrepareToStart picks another state.
        stateMachine.AddState(
            state: FlyingBossAction.ForceIdle,
            onStart: () =>
            {
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueIdle);
            });
            
        stateMachine.AddState(
            state: FlyingBossAction.Idle,
            onStart: () =>
            {
                this.stateTime = 0f;
                // Zeroing the sound timer means the first idle sound plays a full
                // idleSoundCooldownDuration after Idle is entered.
                this.idleSoundCooldownTime = 0f;
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueIdle);
            },
            onUpdate: () =>
            {
                this.idleSoundCooldownTime += Time.deltaTime;
                if (this.idleSoundCooldownTime >= this.idleSoundCooldownDuration)
                {
                    this.idleSoundCooldownTime = 0f;
                    this.audioSource.PlayOneShot(IdleAudioClip);
                }

                Vector3 targetPosition = Vector3.zero;
                Vector3 localPosition = transform.localPosition;
                // Finds the nearest alive hero by squared distance; with no alive heroes the
                // target stays at Vector3.zero, and because the test is <=, the last of several
                // equally near heroes wins.
                float minSqrDistance = float.MaxValue;
                foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AliveHeroes)
                {
                    var heroPosition = hero.transform.localPosition;
                    float sqrDistance = (heroPosition - localPosition).sqrMagnitude;
                    if (sqrDistance <= minSqrDistance)
                    {
                        minSqrDistance = sqrDistance;
                        targetPosition = heroPosition;
                    }
                }
                
                // RotateTowards turns forward toward the vector from the chosen hero to the boss
                // by at most deltaTime * idleRotationSpeed radians per frame, e.g. 2 rad/s at 60
                // fps is about 0.033 rad; the zero magnitude delta keeps this a pure rotation.
                transform.rotation = Quaternion.LookRotation(
                    Vector3.RotateTowards(
                        transform.forward, 
                        localPosition - targetPosition, 
                        Time.deltaTime * this.idleRotationSpeed,
                        0f));
                
                this.stateTime += Time.deltaTime;
                // After idleDuration seconds of Idle, the boss winds up for an attack.
                if (this.stateTime >= idleDuration)
                    this.stateMachine.CurrentState = FlyingBossAction.PreAttack;
            });
            
        stateMachine.AddState(
            state: FlyingBossAction.PreAttack,
            onStart: () =>
            {
                // Resetting the previous sample to 1 on each wind-up keeps the last attack's curve
                // value out of the first comparison.
                this.attackValue = 1f;
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueAttack);
            },
            onUpdate: () =>
            {
                float nextValue = this.animator.GetFloat(FlyingBossZombieTools.parameterAttackHash);
                // CurveTools.CheckCurveEvent compares this frame's Attack animator curve with last
                // frame's value; when it reports the event, Attack starts. The sample is stored
                // afterwards either way.
                if (CurveTools.CheckCurveEvent(nextValue, this.attackValue))
                    stateMachine.CurrentState = FlyingBossAction.Attack;
                this.attackValue = nextValue;
            }
        );
        
        stateMachine.AddState(
            state: FlyingBossAction.Attack,
            onStart: () =>
            {
                this.stateTime = 0f;
                // Starting the cooldown already full makes the first volley fire on the first
                // Attack update.
                this.attackCooldownTime = this.attackCooldownDuration;
                // Plays the audio source's own clip; onStop stops it whenever Attack is left,
                // including for ShieldBreak or Dying.
                this.audioSource.Play();
            },
            onUpdate: () =>
            {
                this.stateTime += Time.deltaTime;
                // The switch to Idle happens mid-update, so the rest of this frame's rotation and
                // cooldown code still runs.
                if (this.stateTime >= attackDuration)
                {
                    this.audioSource.PlayOneShot(IdleAudioClip);
                    this.stateMachine.CurrentState = FlyingBossAction.Idle;
                }
                
                // Spins about the local y axis by attackRotationSpeed degrees per second.
                transform.Rotate(new Vector3(0f, Time.deltaTime * this.attackRotationSpeed, 0f));
                
                this.attackCooldownTime += Time.deltaTime;
                if (this.attackCooldownTime >= this.attackCooldownDuration)
                {
                    this.attackCooldownTime = 0f;
                    
                    var projectileType = this.attackPinkProjectile ? ProjectileType.FlyingBossPink : ProjectileType.FlyingBossGreen;
                    // Volleys alternate green, pink, green and so on, and the pattern continues
                    // across attacks because Attack's start does not reset the flag.
                    this.attackPinkProjectile = !this.attackPinkProjectile;
                    

                            
                    foreach (var t in busgsEmitionTransforms)
                    {
                        Vector3 emitionPosition = t.position;
                        Vector3 emitionForward = t.forward;
                        // Flattening forward and pinning the start to the manager's default
                        // projectile height keeps each shot level regardless of the emitter's
                        // tilt.
                        emitionForward.y = 0f;
                       

                        emitionPosition.y = SceneSingletonBehaviour<ProjectilesManager>.Instance.DefaultProjectileHeight;
                            
                        // Each shot can hit units on every listed layer, including zombies and the
                        // other bosses, with freezing 1 and no poison or piercing.
                        SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(
                            type: projectileType,
                            weaponType: WeaponType.None,
                            dealerLayer: CollisionLayer.FlyingBoss,
                            collisionLayer: CollisionLayer.ArenaUnits |
                                  CollisionLayer.StaticObstacles |
                                  CollisionLayer.Heroes |
                                  CollisionLayer.Zombies |
                                  CollisionLayer.BigBoss |
                                  CollisionLayer.RhinoBoss |
                                  CollisionLayer.DinosaurBoss |
                                  CollisionLayer.TwoheadedBoss,
                            position: emitionPosition,
                            direction: emitionForward,
                            damageMultiplier: 1f,
                            freezing: 1f,
                            poison: 0f, 
                            piercing: false, speedOverride: 0f);
                    }

                }
                
            },
            onStop: () => this.audioSource.Stop());
            
        stateMachine.AddState(
            state: FlyingBossAction.ShieldBreak,
            onStart: () =>
            {
                this.stateTime = 0f;
                
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueShieldBreak);
                
                // The break effect is placed at the boss's position, and both sounds play once.
                var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.FlyingBossShieldBreak); 
                effect.transform.position = this.transform.position;
                this.audioSource.PlayOneShot(this.shieldExplodeAudioClip);
                this.audioSource.PlayOneShot(this.soundConfig.DeathAudioClip);
            },
            onUpdate: () =>
            {
                this.stateTime += Time.deltaTime;
                // After shieldBreakDuration the boss returns to Idle and the shield refills, e.g.
                // maxShield 100 with an HP multiplier of 1.5 gives 150; until then, hits go
                // straight to Health.
                if (this.stateTime >= shieldBreakDuration)
                {
                    this.stateMachine.CurrentState = FlyingBossAction.Idle;
                    this.audioSource.PlayOneShot(this.shieldRecoverAudioClip);
                    shield = maxShield * SceneSingletonBehaviour<ZombiesManager>.Instance.HpMultiplier;
                }
             });
        
        // The transition predicate given for Dying is false while the state is already Dying or
        // Dead, and the one for Dead is true only from Dying; this matters because the Health
        // setter requests Dying again on every hit at zero or below.
        stateMachine.AddState(
            state: FlyingBossAction.Dying,
            onStart: () =>
            {
                this.stateTime = 0f;
                
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueDying);
                
                Vector3 position = transform.position;
                
                var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodExplosion); 
                effect.transform.position = position;
                
                var pattern = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor); 
                pattern.transform.position = position;
                
                SceneSingletonBehaviour<HexManager>.Instance.AddBlood(position.XZ());
                this.audioSource.PlayOneShot(this.soundConfig.DeathAudioClip);
                
                // Removing both entities as dying starts takes the boss out of collisions and out
                // of the obstacles system.
                DestroyEntity();
                
                // Counts the kill under this zombie's configured type.
                SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type);
                
            },
            onUpdate: () =>
            {
                // The check runs before the increment, so Dead starts on the first frame after
                // stateTime has passed 0.1 seconds.
                if (this.stateTime > 0.1f)
                    this.stateMachine.CurrentState = FlyingBossAction.Dead;
                this.stateTime += Time.deltaTime;
            },
            onStop: null,
            isTransitionPossible: () =>
                this.stateMachine.CurrentState != FlyingBossAction.Dying &&
                this.stateMachine.CurrentState != FlyingBossAction.Dead
        );
        
        stateMachine.AddState(
            state: FlyingBossAction.Dead,
            onStart: () =>
            {
                this.stateTime = 0f;
                this.animator.SetInteger(FlyingBossZombieTools.parameterActionHash, FlyingBossZombieTools.parameterActionValueDead);
            },
            onUpdate: () =>
            {
                this.stateTime += Time.deltaTime;
                // Dissolve progress is stateTime / 5, e.g. 2.5 s gives 0.5; after more than 5 s,
                // the zombie manager destroys the boss.
                ZombieEffectsTools.SetDissolve(this.meshRenderer, this.stateTime / 5f);
                if (this.stateTime > 5f)
                {
                    SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
                }
            },
            onStop: null,
            isTransitionPossible: () => this.stateMachine.CurrentState == FlyingBossAction.Dying);

        // ForceIdle is the resting state until PrepareToStart switches to Appear.
        stateMachine.CurrentState = FlyingBossAction.ForceIdle;

        // The boss does not walk: its position is set only in PrepareToStart, and its states only
        // rotate it.
        preferSpeed = 0f;
    }

    public override void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        base.PrepareToStart(position, config);
        
        // A random material from the visual config replaces the mesh material; a null result keeps
        // the current one.
        var material = visualConfig.GetRandomMaterial();
        if (material != null)
            meshRenderer.material = material;
        
        stateMachine.CurrentState = FlyingBossAction.Appear;
        
        // The shield refills on every start, scaled the same way as after a shield break.
        shield = maxShield * SceneSingletonBehaviour<ZombiesManager>.Instance.HpMultiplier;
        
        attackPinkProjectile = false;
        transform.localPosition = position.XAY();
    }

    public override float Health
    { 
        get => hp; 
        protected set
        {
            hp = value;
            // Any value at or below zero requests Dying; repeated requests are left to the Dying
            // transition predicate.
            if (hp <= 0)
                stateMachine.CurrentState = FlyingBossAction.Dying;
        }
    }
    
    public override void EnableForceIdleState(bool enable)
    {
        base.EnableForceIdleState(enable);
        // Turning force-idle off always returns to Idle, which restarts the idle timer and the
        // sound cooldown.
        stateMachine.CurrentState = enable ? FlyingBossAction.ForceIdle : FlyingBossAction.Idle;
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // While the shield is positive it absorbs the whole hit and Health is untouched, with no
        // carry-over: e.g. shield 10 and damage 25 leaves the shield at -15 and hp unchanged, and
        // starts ShieldBreak.
        if (shield > 0f)
        {
            shield -= damageData.damage;
            var projectileConfig = SceneSingletonBehaviour<ProjectilesManager>.Instance.GetProjectileConfig(damageData.projectileType);
            // The projectile's own hit effect appears at the hit point only when its type has a
            // config.
            if (projectileConfig != null)
            {
                var hitEffect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(projectileConfig.HitEffect); 
                hitEffect.transform.position = damageData.position.XAY(damageData.height);
            }
            
            audioSource.PlayOneShot(ShieldHitAudioClip);
            var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.FlyingBossShieldHit);   
            effect.transform.position = this.transform.position;
            
            
            if (shield <= 0f)
                stateMachine.CurrentState = FlyingBossAction.ShieldBreak;
        }
        else
        {
            // Goes through the Health setter, so a killing hit here switches to Dying.
            Health -= damageData.damage;
            audioSource.PlayOneShot(this.soundConfig.TakeDamageAudioClip);
            var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.FlyingBossHit);   
            effect.transform.position = damageData.position.XAY();
        }

        // Kills by a weapon other than WeaponType.None are added to the weapon statistics.
        if (!IsAlive && damageData.weaponType != WeaponType.None)
            SceneSingletonBehaviour<GameStatisticManager>.Instance.AddWeaponKilling(damageData.weaponType);
    }



    protected override void CreateEntity(ref ZombieEntityInitData data)
    {
        // Each HasEntity check stops a repeated call from registering the same entity twice; the
        // static unit carries the hit radius and collision layer, while the obstacle sits at the
        // same position with obstacleRadius.
        if (!SystemsManager.Instance.StaticUnitsSystem.HasEntity(Entity))
        {
            SystemsManager.Instance.StaticUnitsSystem.CreateEntity(
                Entity,
                new StaticUnitEntityData
                {
                    position = data.position,
                    radius = data.radius,
                    collisionLayer = GetCollisionLayer(),
                    hash = gameObject.GetInstanceID(),
                    damageData = data.damageData,
                    unit = this
                });
        }

        if (!SystemsManager.Instance.ObstaclesSystem.HasEntity(this.obstaclesEntitiy))
        {
            SystemsManager.Instance.ObstaclesSystem.CreateEntity(
                this.obstaclesEntitiy, 
                new ObstacleEntityData
                {
                    position = data.position,
                    radius = obstacleRadius,
                });
        }
    }

    protected override void DestroyEntity()
    { 
        // Both removals are guarded, so a second call finds nothing to remove.
        if (SystemsManager.Instance.StaticUnitsSystem.HasEntity(Entity))
            SystemsManager.Instance.StaticUnitsSystem.DestroyEntity(Entity);
        
        if (SystemsManager.Instance.ObstaclesSystem.HasEntity(obstaclesEntitiy))
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(obstaclesEntitiy);
    }

    private void Update()
    {
        // A zero deltaTime, e.g. at time scale 0, skips the whole state machine and freezes timers
        // and curve sampling.
        if (Time.deltaTime != 0f)
            stateMachine.Update();
    }
    



    /// <summary>
    /// Integer Random.Range excludes its upper bound, so each index is valid; an empty array yields
    /// null.
    /// </summary>
    private AudioClip IdleAudioClip => 
        this.idleAudioClips.Length == 0 ? null : this.idleAudioClips[UnityEngine.Random.Range(0, this.idleAudioClips.Length)];
    
    private AudioClip ShieldHitAudioClip => 
        this.shieldHitAudioClips.Length == 0 ? null : this.shieldHitAudioClips[UnityEngine.Random.Range(0, this.shieldHitAudioClips.Length)];
        
}
