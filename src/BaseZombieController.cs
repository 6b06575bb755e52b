/*
 * Base behaviour for a pooled zombie: it keeps hit points, speed, freezing and poison state on the
 * MonoBehaviour and mirrors them into an Entity registered with the ZombiesSystem of the scene's
 * SystemsManager. Init sets up each pooled instance by creating the Entity and finding the
 * AudioSource. PrepareToStart copies a ZombieConfig into the live stats and registers the Entity,
 * and PrepareToFinish unregisters it. TakeDamage lowers hp, chooses a hit sound and tint from the
 * freezing and poison state, spawns a hit effect and reports weapon kills to GameStatisticManager.
 */
using CustomAttributes;
using UnityEngine;
using VELTENOR.Entities;

[SelectionBase]
[DisallowMultipleComponent]
public abstract class BaseZombieController : MonoBehaviour, ICreature
	, IPoolElement<Vector2, ZombieConfig>
{
    /// <summary>
    /// Shader tint parameter: the Freezing setter sets it to the freeze tint, or back to zero when
    /// freezing is 1 or more, and TakeDamage sets it to the poison tint.
    /// </summary>
    protected Vector4 tintColor = Vector4.zero;

    [SerializeField]
    protected ZombieVisualConfig visualConfig;

    [SerializeField]
    protected ZombieSoundsConfig soundConfig;

    [SerializeField]
    [ReadOnly]
    protected float hp;

    [SerializeField]
    [ReadOnly]
    protected float damagePerSec;

    protected AudioSource audioSource;
    
    protected float speed = 0;
    protected float preferSpeed = 0;
    protected float distanceToTargetSqr = 0;
    /// <summary>
    /// Speed factor where 1 means not frozen; PrepareToStart sets 1, and any value below 1 counts
    /// as frozen for both the tint and the hit sound.
    /// </summary>
    protected float freezing;
    protected bool hotTempered;
    public ZombieConfig Config { get; protected set; }
    protected bool ableSee;

    protected Entity Entity { get; set; }

    public bool HotTempered { get { return hotTempered; } set { hotTempered = value; } }
    public bool AbleSee { get { return ableSee; } set { ableSee = value; } }
    public float Speed { get { return speed; } set { speed = value; } }
    public float PreferSpeed { get { return preferSpeed; } set { preferSpeed = value; } }
    public float DistanceToTargetSqr { get { return distanceToTargetSqr; } set { distanceToTargetSqr = value; } }
    public float Freezing {
        get { return freezing; }
        set {
            freezing = value;
            // Example: Freezing = 0.5 selects the freeze tint, while Freezing = 1 sets the tint to
            // zero, which also replaces a poison tint set earlier by TakeDamage.
            tintColor = freezing < 1 ? ZombieEffectsTools.parameterTintValueFreeze : Vector4.zero;
        }
    }
    /// <summary>
    /// When enabled, registers the Entity again from the current local position with
    /// distanceToTargetSqr reset to float.MaxValue; when disabled, removes it. The HasEntity checks
    /// in CreateEntity and DestroyEntity make a repeated call with the same flag do nothing.
    /// </summary>
    public virtual void EnableForceIdleState(bool enable)
    {
        if (enable)
        {
            var pos = transform.localPosition;

            var data = new ZombieEntityInitData
            {
                position = pos.XZ(), heading = Vector2.up, zombie = this, transform = transform, speed = speed,
                preferSpeed = preferSpeed, distanceToTargetSqr = float.MaxValue, freezing = freezing,
                damageData = Tools.defaultDamageData, radius = Config.radius, collisionLayer = GetCollisionLayer(), hash = gameObject.GetInstanceID()
            };

            CreateEntity(ref data);
        }
        else
        {
            DestroyEntity();
        }
    }

    /// <summary>
    /// Zero or negative hp, including overkill below zero, counts as dead.
    /// </summary>
    public bool IsAlive { get { return hp > 0; } }

    public virtual float Health
    {
        get { return hp; }
        protected set
        {
            hp = value;
        }
    }

    public virtual void Kill()
    {
        Health = 0;
    }

    /// <summary>
    /// Applies one hit. The sound checks ice first, then toxic, then plain, so a zombie that is
    /// both frozen and poisoned plays the ice clip.
    /// </summary>
    public virtual void TakeDamage(ref DamageData damageData)
    {
        // Keeps the strongest poison seen rather than adding them up: a hit with poison 2 and then
        // one with poison 1 leave damagePerSec at 2.
        damagePerSec = Mathf.Max(damagePerSec, damageData.poison);
        if (damagePerSec > 0)
        {
            tintColor = ZombieEffectsTools.parameterTintValuePoison;
        }

        Health -= damageData.damage;

        if (freezing < 1)
        {
            audioSource.PlayOneShot(soundConfig.TakeDamageIceAudioClip);
        }
        else if (damagePerSec > 0)
        {
            audioSource.PlayOneShot(soundConfig.TakeDamageToxicAudioClip);
        }
        else
        {
            audioSource.PlayOneShot(soundConfig.TakeDamageAudioClip);
        }
                    
        EffectsManager.Instance.InstantiateEffect(EffectType.BulletHitFlesh).transform.position = damageData.position.XAY(0);

        // Counts a kill for the hit's weapon when hp is at or below zero after this hit and the
        // damage came from a weapon rather than WeaponType.None.
        if (!IsAlive && damageData.weaponType != WeaponType.None)
        {
            GameStatisticManager.Instance.AddWeaponKilling(damageData.weaponType, 1);
        }
    }

    /// <summary>
    /// Must run before PrepareToStart or TakeDamage, because they use Entity and audioSource.
    /// Setting hp to 0 keeps IsAlive false until PrepareToStart fills hp from the config.
    /// </summary>
    public virtual void Init()
    {
        Entity = new Entity();
        audioSource = GetComponentInChildren<AudioSource>();
        hp = 0;
        damagePerSec = 0;
    }

    /// <summary>
    /// Resets every live stat from the config so nothing carries over from the previous use of this
    /// pooled instance, then registers the Entity at the given position.
    /// </summary>
    public virtual void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        Config = config;

        hp = Config.maxHp;
        speed = Config.runSpeed;
        preferSpeed = Config.runSpeed;
        freezing = 1;
        distanceToTargetSqr = float.MaxValue;
        hotTempered = false;
        ableSee = true;
        damagePerSec = 0;

        var data = new ZombieEntityInitData
        {
            position = position, heading = Vector2.up, zombie = this, transform = transform, speed = speed,
            preferSpeed = preferSpeed, distanceToTargetSqr = float.MaxValue, freezing = freezing,
            damageData = Tools.defaultDamageData, radius = Config.radius, collisionLayer = GetCollisionLayer(), hash = gameObject.GetInstanceID()
        };

        CreateEntity(ref data);
    }

    public virtual void PrepareToFinish()
    {
        DestroyEntity();
    }

    /// <summary>
    /// Skips registration when the ZombiesSystem already holds this Entity, so a second call does
    /// not add it twice.
    /// </summary>
    protected virtual void CreateEntity(ref ZombieEntityInitData data)
    {
        if (!SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.HasEntity(Entity))
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.CreateEntity(Entity, data);
        }
    }

    protected virtual void DestroyEntity()
    {
        if (SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.HasEntity(Entity))
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.DestroyEntity(Entity);
        }
    }

    /// <summary>
    /// Maps the config type to a collision layer. The ordinary types and any type not listed here
    /// fall back to Zombies.
    /// </summary>
    protected CollisionLayer GetCollisionLayer()
    {
        switch (Config.type)
        {
            case ZombieType.Easy:
            case ZombieType.Bomberman:
            case ZombieType.Woman:
            case ZombieType.Runner:
            case ZombieType.Boss:
                return CollisionLayer.Zombies;

            case ZombieType.BigBoss:
            case ZombieType.BigdumbBoss:
                return CollisionLayer.BigBoss;

            case ZombieType.RhinoBoss:
                return CollisionLayer.RhinoBoss;

            case ZombieType.DinosaurBoss:
                return CollisionLayer.DinosaurBoss;

            case ZombieType.TwoheadedBoss:
                return CollisionLayer.TwoheadedBoss;

            case ZombieType.FlyingBoss:
                return CollisionLayer.FlyingBoss;

            default:
                return CollisionLayer.Zombies;
        }
    }
}
