/*
 * Runs the shared life cycle of an arena unit: Init measures a footprint radius from the local
 * obstacle circles, PrepareToStart restores the model and health for a new run, and subclasses
 * then build a DOTween sequence for arrival and timed exit. While the unit stands it registers
 * obstacle and damage entities with the systems manager and used areas with the hex manager.
 * RemoveObstacles releases all of these again. TakeDamage lowers health until Kill plays the
 * explosion, clears the registrations and schedules removal through the arena units manager.
 * PrepareToFinish stops tweens, effects and audio for a unit being taken out of play.
 */
using System.Collections.Generic;
using CustomAttributes;
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

[SelectionBase]
[DisallowMultipleComponent]
public class BaseArenaUnitController : MonoBehaviour, ICreature, IPoolElement<float>
{
    [Header("Config")]
    [SerializeField]
    private ArenaUnitType type;
    [SerializeField]
    private bool randomRotation;
    [SerializeField]
    private bool falling;
    [SerializeField]
    private bool deadly;
    [SerializeField]
    private bool isCar;

    /// <summary>
    /// Infinity means no timed exit: Hide and the deadly kill zone in PrepareToStart check for it,
    /// and subclasses append their ending steps only when this is finite.
    /// </summary>
    [SerializeField]
    private float duration = float.PositiveInfinity;
    [SerializeField]
    [Tooltip("Max Health")]
    private int hp = 1;

    [SerializeField]
    private float spawnWeight = 1.0f;
    /// <summary>
    /// The default of one billion acts as a practically unlimited cap.
    /// </summary>
    [SerializeField]
    private int maxCount = 1000 * 1000 * 1000;

    [Header("Falling Settings")]
    [SerializeField]
    private float fallingHeight = 75f;
    [SerializeField]
    private float fallingDuration = 2f;

    [Header("Explosion Settings")]
    [SerializeField]
    protected float explosionDuration = 5f;

    [Header("AudioClips")]
    [SerializeField]
    protected AudioClip[] fallingAudioClips;
    [SerializeField]
    protected AudioClip[] bumpAudioClips;
    [SerializeField]
    protected AudioClip[] explosionAudioClips;

    [SerializeField]
    protected HexWaveConfig explosionWaveConfig;
    [SerializeField]
    protected GameActionWithPosition[] actionsOnExplosion;

    [Header("Internal instances")]
    [SerializeField]
    private GameObject fallingEffectGameObject;
    [SerializeField]
    private GameObject bumpEffectGameObject;
    [SerializeField]
    private GameObject explosionEffectGameObject;

    [SerializeField]
    protected Transform transformToAnimate;
    [Header("Dev")]
    [SerializeField]
    [ReadOnly]
    protected float health;

    protected ObstaclesComponent obstacles;
    protected DamageObstaclesComponent damageObstacles;
    protected AudioSource audioSource;
    protected Quaternion rotation;
    /// <summary>
    /// The one running life-cycle tween; Kill and PrepareToFinish kill it, and Kill then reuses the
    /// field for the explosion timer.
    /// </summary>
    protected Sequence sequence;
    /// <summary>
    /// Non-null only while a hit tilt is playing; subclasses use this to avoid stacking tilts.
    /// </summary>
    protected Tweener hitTweener;

    /// <summary>
    /// Entities are taken from these pools when registered, so RemoveObstacles can walk the pool to
    /// find every entity it must destroy before releasing them all.
    /// </summary>
    protected SimplePool<Entity> obstaclesEntitiesPool = new SimplePool<Entity>(20);
    protected SimplePool<Entity> damageObstaclesEntitiesPool = new SimplePool<Entity>(20);

    /// <summary>
    /// Handles returned by HexManager.AddUsedArea, kept so the same areas can be removed later.
    /// </summary>
    protected List<HexUsedArea> usedAreas = new List<HexUsedArea>(20);


    // interface //

    public ArenaUnitType Type
    {
        get { return type; }
    }

    public bool Falling
    {
        get { return falling; }
    }

    public bool Deadly
    {
        get { return deadly; }
    }

    public float Duration
    {
        get { return duration; }
    }

    public int Hp
    {
        get { return hp; }
    }

    public float SpawnWeight
    {
        get { return spawnWeight; }
    }

    public int MaxCount
    {
        get { return maxCount; }
    }

    public float FallingHeight
    {
        get { return fallingHeight; }
    }

    public float FallingDuration
    {
        get { return fallingDuration; }
    }

    /// <summary>
    /// Set by Init and used as the size of kill zones, so Init must run before PrepareToStart.
    /// </summary>
    public float Radius { get; private set; }

    public void EnableForceIdleState(bool enable)
    {
        // Only pauses a sequence that is still running; a finished or missing sequence is left
        // alone.
        if (sequence != null && !sequence.IsComplete())
            sequence.Pause();
    }

    public void Hide()
    {
        // Jumps the playhead to the Duration mark, so the arrival and standing phases are skipped;
        // infinite durations have no such mark.
        if (!float.IsInfinity(Duration) && sequence != null && !sequence.IsComplete())
            sequence.fullPosition = Duration;
    }


    // ICreature //

    public float Health
    {
        get { return health; }
        protected set { health = value; }
    }

    public bool IsAlive { get; protected set; }

    public virtual void TakeDamage(ref DamageData damageData)
    {
        // A missing config only skips the hit sound and effect; the damage is still applied.
        ProjectileConfig projectileConfig = ProjectilesManager.Instance.GetProjectileConfig(damageData.projectileType);

        if (projectileConfig != null) {
            audioSource.PlayOneShot(projectileConfig.GetHitAudioClip(damageObstacles.MaterialSound));
            EffectsManager.Instance.InstantiateEffect(projectileConfig.HitEffect).transform.position =
                damageData.position.XAY(damageData.height);
        }

        Health -= damageData.damage;

        // Health at or below zero kills the unit; later hits call Kill again, which returns at
        // once.
        if (Health <= 0)
            Kill();
    }

    public void Kill()
    {
        // Guards against a second explosion, extra statistics and a second Destroy call for one
        // death.
        if (!IsAlive)
            return;

        Health = 0;

        audioSource.Stop();
        StartExplosionEffect();
        // Frees the obstacle, damage and used-area registrations right away, while the explosion
        // is still playing.
        RemoveObstacles();
        transformToAnimate.gameObject.SetActive(false);

        // Stops the arrival or standing sequence so none of its later callbacks can run after
        // death.
        if (sequence != null && !sequence.IsComplete())
            sequence.Kill();
        if (hitTweener != null && !hitTweener.IsComplete())
            hitTweener.Kill();

        sequence = null;
        hitTweener = null;

        Vector2 position = transform.localPosition.XZ();

        // The wave is made only when both durations are non-zero.
        if (explosionWaveConfig.ActionDuration != 0f && explosionWaveConfig.MovingDuration != 0f)
            HexManager.Instance.CreateWave(position, ref explosionWaveConfig);

        if (actionsOnExplosion != null)
            for (int i = 0; i < actionsOnExplosion.Length; ++i)
                actionsOnExplosion[i].Apply(position);

        // Removal waits explosionDuration seconds so the explosion effect and sound can play out.
        sequence = DOTween.Sequence();
        sequence.AppendInterval(explosionDuration);
        sequence.AppendCallback(() => { ArenaUnitsManager.Instance.Destroy(this); });

        IsAlive = false;

        if (isCar) 
        {
            GameStatisticManager.Instance.CarsDestroyed++;
            AchievementsManager.Instance.Add(AchievementType.Crusher, 1f);

            PadsManager.Instance.VibrateCarExplosion();
        }
    }


    // logic //

    public virtual void Init()
    {
        // Components are looked up in the children once and cached for all later calls.
        audioSource = GetComponentInChildren<AudioSource>();
        obstacles = GetComponentInChildren<ObstaclesComponent>();
        damageObstacles = GetComponentInChildren<DamageObstaclesComponent>();

        // The bounds start inverted so the first obstacle sets them.
        float leftX = float.MaxValue;
        float rightX = float.MinValue;
        float downY = float.MinValue;
        float upY = float.MaxValue;

        foreach (Obstacle obstacle in obstacles.ObstaclesLocal) {
            Vector2 obstaclePosition = obstacle.Position;
            float obstacleRadius = obstacle.Radius;

            if (obstaclePosition.x - obstacleRadius < leftX)
                leftX = obstaclePosition.x - obstacleRadius;
            if (obstaclePosition.x + obstacleRadius > rightX)
                rightX = obstaclePosition.x + obstacleRadius;
            if (obstaclePosition.y - obstacleRadius < upY)
                upY = obstaclePosition.y - obstacleRadius;
            if (obstaclePosition.y + obstacleRadius > downY)
                downY = obstaclePosition.y + obstacleRadius;
        }

        // The radius is half the geometric mean of the box width and depth; a box 4 wide and 9
        // deep gives sqrt(36) * 0.5 = 3.
        Radius = Mathf.Sqrt((rightX - leftX) * (downY - upY)) * 0.5f;
    }

    public virtual void PrepareToStart(float hpMultiplier)
    {
        // The model is turned off by Kill, so it is switched back on at each start.
        transformToAnimate.gameObject.SetActive(true);

        if (randomRotation) {
            // The chosen rotation is stored because hit tilts in subclasses tween back to it.
            rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
            transformToAnimate.localRotation = rotation;
        }
        else
            rotation = transformToAnimate.localRotation;

        if (falling) {
            fallingEffectGameObject.SetActive(true);
            audioSource.PlayOneShot(FallingAudioClip);
        }

        // A deadly unit with a finite duration lays a killing zone slightly larger than its radius
        // for the fall plus the standing time.
        if (deadly && !float.IsInfinity(Duration))
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh,
                             transformToAnimate.position.XZ(), Radius + 0.1f, Tools.killingDamage, 0f,
                             Duration + FallingDuration);

        IsAlive = true;
        // Health is scaled per run; hp 3 with a multiplier of 1.5 gives 4.5.
        Health = hp * hpMultiplier;
    }

    public virtual void PrepareToFinish()
    {
        // Tweens are killed before the registrations and effects are cleared, so no callback can
        // register obstacles again afterwards.
        if (sequence != null && !sequence.IsComplete())
            sequence.Kill();
        if (hitTweener != null)
            hitTweener.Kill();

        sequence = null;
        hitTweener = null;

        RemoveObstacles();

        fallingEffectGameObject.SetActive(false);
        explosionEffectGameObject.SetActive(false);
        bumpEffectGameObject.SetActive(false);

        audioSource.Stop();

        IsAlive = false;
    }

    /// <summary>
    /// Registers every obstacle circle as a blocking entity and every damage circle as a static
    /// unit that points back to this controller.
    /// </summary>
    protected void AddObstacles()
    {
        foreach (Obstacle obstacle in obstacles.Obstacles) {
            SystemsManager.Instance.ObstaclesSystem.CreateEntity(
                obstaclesEntitiesPool.GetNewObject(),
                new ObstacleEntityData {
                    position = obstacle.Position,
                    radius = obstacle.Radius
                });
        }

        foreach (Obstacle damageObstacle in damageObstacles.Obstacles) {
            SystemsManager.Instance.StaticUnitsSystem.CreateEntity(
                damageObstaclesEntitiesPool.GetNewObject(),
                new StaticUnitEntityData {
                    position = damageObstacle.Position,
                    radius = damageObstacle.Radius,
                    damageData = Tools.defaultDamageData,
                    collisionLayer = CollisionLayer.ArenaUnits,
                    hash = gameObject.GetInstanceID(),
                    unit = this
                });
        }
    }

    /// <summary>
    /// Does the same as AddObstacles and also marks each blocking circle as a used hex area.
    /// </summary>
    protected void AddObstaclesAndUsedArea()
    {
        foreach (Obstacle obstacle in obstacles.Obstacles) {
            SystemsManager.Instance.ObstaclesSystem.CreateEntity(
                obstaclesEntitiesPool.GetNewObject(),
                new ObstacleEntityData {
                    position = obstacle.Position,
                    radius = obstacle.Radius
                });

            // The radius is rounded to whole cells: 1.6 gives 2 and 0.4 gives 0.
            usedAreas.Add(HexManager.Instance.AddUsedArea(
                              obstacle.Position, (uint)Mathf.RoundToInt(obstacle.Radius)));
        }

        foreach (Obstacle damageObstacle in damageObstacles.Obstacles) {
            SystemsManager.Instance.StaticUnitsSystem.CreateEntity(
                damageObstaclesEntitiesPool.GetNewObject(),
                new StaticUnitEntityData {
                    position = damageObstacle.Position,
                    radius = damageObstacle.Radius,
                    collisionLayer = CollisionLayer.ArenaUnits,
                    hash = gameObject.GetInstanceID(),
                    damageData = Tools.defaultDamageData,
                    unit = this
                });
        }
    }

    protected void AddUsedArea()
    {
        foreach (Obstacle obstacle in obstacles.Obstacles) {
            usedAreas.Add(HexManager.Instance.AddUsedArea(
                              obstacle.Position, (uint)Mathf.RoundToInt(obstacle.Radius)));
        }
    }

    /// <summary>
    /// Removes every registration made by the Add methods, so it can be called more than once and
    /// does nothing the second time.
    /// </summary>
    protected void RemoveObstacles()
    {
        for (int i = 0; i < obstaclesEntitiesPool.Count; ++i)
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(obstaclesEntitiesPool[i]);

        obstaclesEntitiesPool.ReleaseAll();

        for (int i = 0; i < damageObstaclesEntitiesPool.Count; ++i)
            SystemsManager.Instance.StaticUnitsSystem.DestroyEntity(damageObstaclesEntitiesPool[i]);

        damageObstaclesEntitiesPool.ReleaseAll();

        for (int i = 0; i < usedAreas.Count; ++i)
            HexManager.Instance.RemoveUsedArea(usedAreas[i]);

        usedAreas.Clear();
    }

    protected void StartBumpEffect()
    {
        bumpEffectGameObject.SetActive(true);
        audioSource.PlayOneShot(BumpAudioClip);
        EffectsManager.Instance.AddShakeEffect(transformToAnimate.position);
    }

    protected void StartExplosionEffect()
    {
        explosionEffectGameObject.SetActive(true);
        audioSource.PlayOneShot(ExplosionAudioClip);
        EffectsManager.Instance.AddShakeEffect(transformToAnimate.position);
    }

    protected void DestoryArenaUnit()
    {
        ArenaUnitsManager.Instance.Destroy(this);
    }


    protected AudioClip FallingAudioClip
    {
        // Picks a random clip on each read, or null when the array is empty.
        get { return fallingAudioClips.Length > 0 ? fallingAudioClips[Random.Range(0, fallingAudioClips.Length)] : null; }
    }

    protected AudioClip BumpAudioClip
    {
        get { return bumpAudioClips.Length > 0 ? bumpAudioClips[Random.Range(0, bumpAudioClips.Length)] : null; }
    }

    protected AudioClip ExplosionAudioClip
    {
        get { return explosionAudioClips.Length > 0 ? explosionAudioClips[Random.Range(0, explosionAudioClips.Length)] : null; }
    }
}
