/*
 * Spawns projectiles from per-type configs and supplies the movement, hit and destroy callbacks
 * that each projectile entity carries. InstantiateProjectiles looks up a config and fills one
 * ProjectileEntityData with delegates chosen by the config's move, hit and destroy kinds. It then
 * creates one entity per shot, fanned across the config's sector. The static callbacks work on the
 * shared ProjectileArrayData by index and reach the scene instance through Instance for explosion
 * settings, sounds and the accuracy counters. Those counters hold hero-fired projectiles and
 * hero-fired flesh hits, and Reset clears both along with the projectiles system.
 */
using VELTENOR.Entities;
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using DG.Tweening;
using CustomAttributes;

public class ProjectilesManager : SceneSingletonBehaviour<ProjectilesManager> {

    [SerializeField] private ProjectileConfig[] projectilesConfigs = null;
    [SerializeField] private float defaultProjectileHeight;

    [Header("Explosion settings")]
    [SerializeField] private HexWaveConfig explosionConfig = default;
    [SerializeField] private float explosionDamage;
    [SerializeField] private float spredgunExplosionRadius;
    [SerializeField] private float spredgunExplosionDamage;

    [Header("Rainbow settings")]
    [SerializeField] private HexDrawingWaveConfig rainbowConfig = default;
    [SerializeField, Expand(true, false, "type")] private HexDrawingTypeInfo[] rainbowDrawings = null;

    [Header("AudioClips")]
    [SerializeField] private AudioClip[] explosionAudioClips = null;

    /// <summary>
    /// Built by Init, and null until then, so spawning or config lookups before Init would fail.
    /// </summary>
    private Dictionary<ProjectileType, ProjectileConfig> projectilesMap;
    /// <summary>
    /// Number of projectiles spawned by a dealer whose layer includes Heroes. It is the denominator
    /// of Accuracy.
    /// </summary>
    private int totalCount;
    /// <summary>
    /// Incremented by SimpleHit for each flesh hit from a hero-fired projectile. It is the
    /// numerator of Accuracy.
    /// </summary>
    private int hitFleshCount;

    protected override void Init() {
        projectilesMap = new Dictionary<ProjectileType, ProjectileConfig>();

        // When two configs share a Type, the later one in the array replaces the earlier one in
        // the map.
        for (int i = 0; i < projectilesConfigs.Length; i++) {
            projectilesMap[projectilesConfigs[i].Type] = projectilesConfigs[i];
        }
    }



    public float DefaultProjectileHeight {
        get { return defaultProjectileHeight; }
    }

    public float Accuracy {
        get {
            // Without this guard, Accuracy would divide by zero before any hero shot is spawned or
            // right after Reset.
            if (totalCount <= 0) {
                return 0f;
            } else {
                // For example, 3 flesh hits out of 12 hero projectiles gives 0.25.
                return (float)hitFleshCount / totalCount;
            }
        }
    }



    private AudioClip ExplosionAudioClip {
        get {
            if (explosionAudioClips != null && explosionAudioClips.Length > 0) {
                // The int overload of Random.Range excludes its upper bound, so every index from 0
                // to Length - 1 can be picked.
                return explosionAudioClips[UnityEngine.Random.Range(0, explosionAudioClips.Length)];
            } else {
                return null;
            }
        }
    }

    private HexDrawingType RainbowDrawing {
        get {
            // An empty drawing list falls back to Background1 instead of picking at random.
            if (rainbowDrawings.Length > 0) {
                return rainbowDrawings[UnityEngine.Random.Range(0, rainbowDrawings.Length)].Type;
            } else {
                return HexDrawingType.Background1;
            }
        }
    }

    public void InstantiateProjectiles(ProjectileType type, WeaponType weaponType, CollisionLayer dealerLayer, CollisionLayer collisionLayer, Vector3 position, Vector3 direction, float damageMultiplier, float freezing = 1.0f, float poison = 0.0f, bool piercing = false, float speedOverride = 0) {
        ProjectileConfig projectileConfig;
        // An unknown type spawns nothing and adds nothing to the accuracy count.
        if (!projectilesMap.TryGetValue(type, out projectileConfig)) {
            return;
        }

        // A single struct is filled once with the values shared by every shot. The loop below
        // overwrites only speed, heading and transform before each CreateEntity call. The y
        // coordinate of position becomes the height.
        ProjectileEntityData projectili = new ProjectileEntityData() {
            position = position.XZ(),
            height = position.y,
            acceleration = projectileConfig.Acceleration,
            radius = projectileConfig.Radius,
            duration = projectileConfig.Duration,
            time = 0,
            damage = projectileConfig.Damage * damageMultiplier,
            dealerLayer = dealerLayer,
            collisionLayer = collisionLayer,
            freezing = freezing,
            poison = poison,
            piercing = piercing ? Bool.True : Bool.False,
            projectileType = type,
            weaponType = weaponType
        };

        // Unlisted move kinds fall back to SimpleMove.
        switch (projectileConfig.MoveType) {
            case (ProjectileMoveType.Simple):            projectili.move = SimpleMove;            break;
            case (ProjectileMoveType.FlyingBug):         projectili.move = FlyingBugMove;         break;
            case (ProjectileMoveType.Rotating):          projectili.move = RotatingMove;          break;
            case (ProjectileMoveType.RotatingSlow):      projectili.move = RotatingSlowMove;      break;
            case (ProjectileMoveType.FloatingLeft):      projectili.move = FloatingLeftMove;      break;
            case (ProjectileMoveType.FloatingRight):     projectili.move = FloatingRightMove;     break;
            case (ProjectileMoveType.PursueHero):        projectili.move = PursueHeroMove;        break;
            case (ProjectileMoveType.PursueHeroLerp):    projectili.move = PursueHeroLerpMove;    break;
            default:                                     projectili.move = SimpleMove;            break;
        }

        // The DinosaurExplosion and Rainbow hit kinds use SimpleHit here, so their special effects
        // only come from the destroy callback.
        switch (projectileConfig.HitFleshType) {
            case (ProjectileHitType.Simple):             projectili.hitFlesh = SimpleHit;             break;
            case (ProjectileHitType.Explosion):          projectili.hitFlesh = ExplosionHit;          break;
            case (ProjectileHitType.PossibleExplosion):  projectili.hitFlesh = PossibleExplosionHit;  break;
            case (ProjectileHitType.SpredgunExplosion):  projectili.hitFlesh = SpredgunExplosionHit;  break;
            case (ProjectileHitType.DinosaurExplosion):  projectili.hitFlesh = SimpleHit;             break;
            case (ProjectileHitType.Parts):              projectili.hitFlesh = PartsHit;              break;
            case (ProjectileHitType.Rainbow):            projectili.hitFlesh = SimpleHit;             break;
            case (ProjectileHitType.Bounce):             projectili.hitFlesh = BounceHit;             break;
            case (ProjectileHitType.BounceNearest):      projectili.hitFlesh = BounceNearestHit;      break;
            case (ProjectileHitType.Twoheaded):          projectili.hitFlesh = TwoheadedHit;          break;
            default:                                     projectili.hitFlesh = SimpleHit;             break;
        }

        switch (projectileConfig.HitObstacleType) {
            case (ProjectileHitType.Simple):             projectili.hitObstacle = SimpleHit;             break;
            case (ProjectileHitType.Explosion):          projectili.hitObstacle = ExplosionHit;          break;
            case (ProjectileHitType.PossibleExplosion):  projectili.hitObstacle = PossibleExplosionHit;  break;
            case (ProjectileHitType.SpredgunExplosion):  projectili.hitObstacle = SpredgunExplosionHit;  break;
            case (ProjectileHitType.DinosaurExplosion):  projectili.hitObstacle = SimpleHit;             break;
            case (ProjectileHitType.Parts):              projectili.hitObstacle = PartsHit;              break;
            case (ProjectileHitType.Rainbow):            projectili.hitObstacle = SimpleHit;             break;
            case (ProjectileHitType.Bounce):             projectili.hitObstacle = BounceHit;             break;
            case (ProjectileHitType.BounceNearest):      projectili.hitObstacle = BounceNearestHit;      break;
            case (ProjectileHitType.Twoheaded):          projectili.hitObstacle = TwoheadedHit;          break;
            default:                                     projectili.hitObstacle = SimpleHit;             break;
        }

        // The Parts kind destroys like Simple, because its spawning happens on hit. StayEffect and
        // ExplosionAndStayEffect stop the effect rather than destroying it.
        switch (projectileConfig.DestroyType) {
            case (ProjectileHitType.Simple):             projectili.destroy = SimpleDestroy;             break;
            case (ProjectileHitType.Explosion):          projectili.destroy = ExplosionDestroy;          break;
            case (ProjectileHitType.PossibleExplosion):  projectili.destroy = PossibleExplosionDestroy;  break;
            case (ProjectileHitType.SpredgunExplosion):  projectili.destroy = SpredgunExplosionDestroy;  break;
            case (ProjectileHitType.DinosaurExplosion):  projectili.destroy = DinosaurExplosionDestroy;  break;
            case (ProjectileHitType.Parts):              projectili.destroy = SimpleDestroy;             break;
            case (ProjectileHitType.Rainbow):            projectili.destroy = RainbowDestroy;            break;
            case (ProjectileHitType.StayEffect):         projectili.destroy = StayEffectDestroy;         break;
            case (ProjectileHitType.Twoheaded):          projectili.destroy = TwoheadedDestroy;          break;
            case (ProjectileHitType.ExplosionAndStayEffect): projectili.destroy = ExplosionAndStayEffect;break;
            default:                                     projectili.destroy = SimpleDestroy;             break;
        }

        // A speedOverride of 0 means that the config speed is used.
        float speed = speedOverride != 0 ? speedOverride : projectileConfig.Speed;
        // The shots are spread evenly from +Sector/2 down to -Sector/2. For example, Sector 30 and
        // Count 3 give a step of 15 and angles of 15, 0 and -15 degrees. A single shot gets a step
        // of 0 and so stays at +Sector/2 plus jitter.
        float stepAngle = projectileConfig.Count == 1 ? 0 : projectileConfig.Sector / (projectileConfig.Count - 1);
        float firstAngle = projectileConfig.Sector * 0.5f;
        float halfAngleRadnom = projectileConfig.AngleRandom * 0.5f;
        float halfSpeedRadnom = projectileConfig.SpeedRandom * 0.5f;

        for (int i = 0; i < projectileConfig.Count; i++) {
            // Each shot's angle is jittered by up to half of AngleRandom either way.
            float angle = firstAngle - stepAngle * i + UnityEngine.Random.Range(-halfAngleRadnom, halfAngleRadnom);
            // Quaternion.Euler takes degrees, so the turn is about the Y axis in degrees.
            Vector3 projectileDirection = Quaternion.Euler(0, angle, 0) * direction;

            // Speed is recomputed from the base for each shot, so the random offsets don't build
            // up across the loop.
            projectili.speed = speed + UnityEngine.Random.Range(-halfSpeedRadnom, halfSpeedRadnom);
            projectili.heading = projectileDirection.XZ();
            projectili.heading.Normalize();
            // Every shot gets its own effect instance, which becomes the transform moved by the
            // move callbacks and released by the destroy callbacks.
            projectili.transform = EffectsManager.Instance.InstantiateEffect(projectileConfig.AliveEffect).transform;
            projectili.transform.localPosition = position;
            projectili.transform.localRotation = Quaternion.LookRotation(projectileDirection, Vector3.up);

            SystemsManager.Instance.ProjectilesSystem.CreateEntity(ref projectili);
        }

        // Only projectiles whose dealer layer includes Heroes count toward Accuracy. All Count
        // shots are added at once.
        if ((dealerLayer & CollisionLayer.Heroes) != 0) {
            Instance.totalCount += projectileConfig.Count;
        }
    }

    /// <summary>
    /// Returns null for a type with no config.
    /// </summary>
    public ProjectileConfig GetProjectileConfig(ProjectileType type) {
        ProjectileConfig config;
        if (projectilesMap.TryGetValue(type, out config)) {
            return config;
        } else {
            return null;
        }
    }

    public void Reset() {
        SystemsManager.Instance.ProjectilesSystem.Reset();
        totalCount = 0;
        hitFleshCount = 0;
    }



    /// <summary>
    /// Speed is updated before the position, so the step uses the new speed. For example, speed 10,
    /// acceleration 2 and deltaTime 0.5 give speed 11 and a move of 5.5 units along the heading.
    /// </summary>
    private static void SimpleMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];

        speed += projectiles.accelerations[index] * deltaTime;
        position += projectiles.headings[index] * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
    }

    private static void FlyingBugMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];

        speed += projectiles.accelerations[index] * deltaTime;
        position += projectiles.headings[index] * (speed * deltaTime);
        // The sideways wobble is perpendicular to the heading and follows a sine of the
        // projectile's time. It is added on each call without scaling by deltaTime, so its size
        // per second depends on the frame rate.
        position += Mathf.Sin(projectiles.times[index] * 3.0f) * 0.015f * projectiles.headings[index].Right();

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
    }

    private static void RotatingMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        // The turn for this call comes from OutQuintic with a change of -PI * deltaTime * 2.5, so
        // it scales with frame time. The rotated heading is stored back, so the turn accumulates
        // over the projectile's life.
        var delta = EaseTools.OutQuintic(projectiles.times[index], 0, -Mathf.PI * deltaTime * 2.5f, projectiles.durations[index]);
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];
        var heading = MathTools.Rotate(projectiles.headings[index], delta);

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }

    private static void RotatingSlowMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        // The turn runs opposite in sign to RotatingMove and grows with InQuintic over the
        // duration. Mathf.Min caps it at PI * 0.1 per call. It does not scale with deltaTime.
        var delta = Mathf.Min(EaseTools.InQuintic(projectiles.times[index], 0, Mathf.PI * 0.5f, projectiles.durations[index]), Mathf.PI * 0.1f);
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];
        var heading = MathTools.Rotate(projectiles.headings[index], delta);

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }

    private static void FloatingLeftMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        // The turn swings between +0.2 and -0.2 per call with the cosine of normalized time,
        // giving about 50/(2*PI) swings over the duration. It is applied to the stored heading, so
        // the path weaves.
        var delta = Mathf.Cos(projectiles.times[index] / projectiles.durations[index] * 50.0f) * 0.2f;
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];
        var heading = MathTools.Rotate(projectiles.headings[index], delta);

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }

    private static void FloatingRightMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        // This mirrors FloatingLeftMove with the sign flipped, so the weave starts toward the
        // other side.
        var delta = -Mathf.Cos(projectiles.times[index] / projectiles.durations[index] * 50.0f) * 0.2f;
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];
        var heading = MathTools.Rotate(projectiles.headings[index], delta);

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }

    private static void PursueHeroMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];

        Vector2 target = Vector2.zero;
        // The target is looked up again on every call.
        VELTENOR.Entities.Tools.FindNearestZombiesTargetPosition(position, out target);

        // The heading snaps straight at the target each call. If the target is exactly at the
        // position, normalized gives a zero vector and the projectile stops moving.
        Vector2 heading = (target - position).normalized;

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }

    private static void PursueHeroLerpMove(ref ProjectileArrayData projectiles, int index, float deltaTime) {
        var speed = projectiles.speeds[index];
        var position = projectiles.positions[index];

        Vector2 target = Vector2.zero;
        VELTENOR.Entities.Tools.FindNearestZombiesTargetPosition(position, out target);

        // Lerp clamps its factor to 0..1, so with deltaTime 0.02 the heading moves 3% of the way
        // toward the target direction per call. The result is not renormalized, so during a turn
        // its length can drop below 1 and shorten the step.
        Vector2 heading = Vector2.Lerp(projectiles.headings[index], (target - position).normalized, deltaTime * 1.5f);

        speed += projectiles.accelerations[index] * deltaTime;
        position += heading * (speed * deltaTime);

        projectiles.speeds[index] = speed;
        projectiles.positions[index] = position;
        projectiles.headings[index] = heading;
        projectiles.transforms[index].localPosition = position.XAY(projectiles.heights[index]);
        projectiles.transforms[index].localRotation = Quaternion.LookRotation(heading.XAY(0), Vector3.up);
    }



    /// <summary>
    /// The effect object is handed back to EffectsManager and the reference is cleared. Finished is
    /// the state left behind for the entity.
    /// </summary>
    private static void SimpleDestroy(ref ProjectileArrayData projectiles, int index) {
        EffectsManager.Instance.DestroyEffect(projectiles.transforms[index].gameObject);
        projectiles.transforms[index] = null;
        projectiles.states[index] = ProjectileState.Finished;
    }

    private static void ExplosionDestroy(ref ProjectileArrayData projectiles, int index) {
        // A projectile already in the Collided state does not explode again on destroy.
        if (projectiles.states[index] != ProjectileState.Collided) {
            Explosion(ref projectiles, index);
        }
        SimpleDestroy(ref projectiles, index);
    }

    private static void PossibleExplosionDestroy(ref ProjectileArrayData projectiles, int index) {
        // This runs regardless of state, so a collided projectile gets another roll for an
        // explosion here.
        PossibleExplosion(ref projectiles, index);
        SimpleDestroy(ref projectiles, index);
    }

    private static void SpredgunExplosionDestroy(ref ProjectileArrayData projectiles, int index) {
        if (projectiles.states[index] != ProjectileState.Collided) {
            SpredgunExplosion(ref projectiles, index);
        }
        SimpleDestroy(ref projectiles, index);
    }

    private static void DinosaurExplosionDestroy(ref ProjectileArrayData projectiles, int index) {
        // This always explodes, with no Collided check.
        Explosion(ref projectiles, index);
        SimpleDestroy(ref projectiles, index);

        // Only the first alive DinosaurBoss is told. The as cast yields null when that zombie is
        // not a DinosaurBossZombieController, and then nothing is called.
        DinosaurBossZombieController boss = ZombiesManager.Instance.AliveZombiesByType(ZombieType.DinosaurBoss).FirstOrDefault() as DinosaurBossZombieController;
        if (boss != null) {
            boss.RocketExploded();
        }
    }

    private static void RainbowDestroy(ref ProjectileArrayData projectiles, int index) {
        SimpleDestroy(ref projectiles, index);

        // Music channel 1 is stopped and channel 0 resumed before the drawing wave starts at the
        // origin with a randomly picked drawing.
        AudioManager.Instance.StopMusic(1);
        AudioManager.Instance.ResumeMusic(0);

        HexManager.Instance.CreateDrawingWave(Vector2.zero, ref Instance.rainbowConfig, Instance.RainbowDrawing);
    }

    private static void StayEffectDestroy(ref ProjectileArrayData projectiles, int index) {
        // Unlike SimpleDestroy, this stops the effect instead of destroying it. The projectile
        // only drops its reference.
        EffectsManager.Instance.StopEffect(projectiles.transforms[index].gameObject);
        projectiles.transforms[index] = null;
        projectiles.states[index] = ProjectileState.Finished;
    }

    private static void ExplosionAndStayEffect(ref ProjectileArrayData projectiles, int index) {
        if (projectiles.states[index] != ProjectileState.Collided) {
            Explosion(ref projectiles, index);
        }
        StayEffectDestroy(ref projectiles, index);
    }



    private static void SimpleHit(ref ProjectileArrayData projectiles, int index) {
        // A hit counts toward Accuracy only when the dealer includes Heroes and the struck layer
        // includes a flesh layer. A piercing projectile can add one count for each hit.
        if ((projectiles.dealersLayers[index] & CollisionLayer.Heroes) != 0 &&
            (projectiles.hitsLayers[index] & CollisionLayer.AllFlesh) != 0) {
            Instance.hitFleshCount++;
        }

        // A piercing projectile goes back to Idle with its hit layers cleared, so it keeps flying.
        // A non-piercing one keeps whatever state it already had.
        if (projectiles.piercings[index] == Bool.True) {
            projectiles.states[index] = ProjectileState.Idle;
            projectiles.hitsLayers[index] = CollisionLayer.None;
        }
    }

    private static void ExplosionHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        Explosion(ref projectiles, index);
    }

    private static void PossibleExplosionHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        PossibleExplosion(ref projectiles, index);
    }

    private static void SpredgunExplosionHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        SpredgunExplosion(ref projectiles, index);
    }

    private static void PartsHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        Parts(ref projectiles, index);
    }

    private static void BounceNearestHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        // The state is set to Idle for every projectile, not just piercing ones, so it continues
        // on the new heading.
        projectiles.states[index] = ProjectileState.Idle;
        BounceNearest(ref projectiles, index);
    }

    private static void BounceHit(ref ProjectileArrayData projectiles, int index) {
        SimpleHit(ref projectiles, index);
        // As in BounceNearestHit, Idle is forced so the projectile keeps going after the random
        // bounce.
        projectiles.states[index] = ProjectileState.Idle;
        Bounce(ref projectiles, index);
    }

    private static void TwoheadedHit(ref ProjectileArrayData projectiles, int index) {
        // This passes through only when it is piercing and did not hit a Heroes layer. It explodes
        // in either case. SimpleHit is not called, so these hits are not counted toward Accuracy.
        if ((projectiles.hitsLayers[index] & CollisionLayer.Heroes) == 0 && projectiles.piercings[index] == Bool.True) {
            projectiles.states[index] = ProjectileState.Idle;
            projectiles.hitsLayers[index] = CollisionLayer.None;
        }
        ExplosionZombies(ref projectiles, index);
    }

    private static void TwoheadedDestroy(ref ProjectileArrayData projectiles, int index) {
        if (projectiles.states[index] != ProjectileState.Collided) {
            ExplosionZombies(ref projectiles, index);
        }
        SimpleDestroy(ref projectiles, index);
    }



    private static void ExplosionZombies(ref ProjectileArrayData projectiles, int index) {
        EffectsManager.Instance.AddWeakShakeEffect(projectiles.positions[index].XAY(0));
        EffectsManager.Instance.InstantiateEffect(EffectType.ExplosionMine).transform.position = projectiles.positions[index].XAY(0);

        AudioManager.Instance.PlaySound(Instance.ExplosionAudioClip);

        HexManager.Instance.CreateWave(projectiles.positions[index], ref Instance.explosionConfig);

        // This damages every layer except the dealer's own, unlike Explosion, which uses the
        // projectile's collision layers. For example, a Heroes dealer hits every other layer.
        VELTENOR.Entities.Tools.MakeDamage(
            projectiles.dealersLayers[index],
            CollisionLayer.All & ~projectiles.dealersLayers[index],
            projectiles.positions[index],
            Instance.explosionConfig.Width,
            Instance.explosionDamage,
            0f,
            0f
        );
    }

    private static void Explosion(ref ProjectileArrayData projectiles, int index) {
        EffectsManager.Instance.AddWeakShakeEffect(projectiles.positions[index].XAY(0));
        EffectsManager.Instance.InstantiateEffect(EffectType.ExplosionMine).transform.position = projectiles.positions[index].XAY(0);

        AudioManager.Instance.PlaySound(Instance.ExplosionAudioClip);

        HexManager.Instance.CreateWave(projectiles.positions[index], ref Instance.explosionConfig);

        // The radius is the explosion wave's Width and the damage is the flat explosionDamage, not
        // scaled by the projectile's damage multiplier.
        VELTENOR.Entities.Tools.MakeDamage(
            projectiles.dealersLayers[index],
            projectiles.collisionsLayers[index],
            projectiles.positions[index],
            Instance.explosionConfig.Width,
            Instance.explosionDamage,
            0f,
            0f
        );
    }

    private static void PossibleExplosion(ref ProjectileArrayData projectiles, int index) {
        // Random.value lies in 0..1, so this explodes about 30% of the time.
        if (UnityEngine.Random.value > 0.7f) {
            Explosion(ref projectiles, index);
        }
    }

    private static void SpredgunExplosion(ref ProjectileArrayData projectiles, int index) {
        // There is no shake, sound or hex wave here, only a hit effect and damage using the
        // spreadgun's own radius and damage.
        EffectsManager.Instance.InstantiateEffect(EffectType.SpreadgunHit).transform.position = projectiles.positions[index].XAY(0);

        VELTENOR.Entities.Tools.MakeDamage(
            projectiles.dealersLayers[index],
            projectiles.collisionsLayers[index],
            projectiles.positions[index],
            Instance.spredgunExplosionRadius,
            Instance.spredgunExplosionDamage,
            0f,
            0f
        );
    }

    private static void Parts(ref ProjectileArrayData projectiles, int index) {
        // Six parts are placed 3 units from the hit point, 60 degrees apart starting from the
        // heading.
        var projectilesCount = 6;
        var distance = 3f;
        var heading = projectiles.headings[index];
        for (int i = 0; i < projectilesCount; i++) {
            float deltaAngle = i * Mathf.PI * 2 / projectilesCount;
            Vector2 pos = projectiles.positions[index] + MathTools.Rotate(heading, deltaAngle) * distance;
            // Each part is aimed at deltaAngle - PI, which points back toward the hit point, so
            // the parts converge. They are spawned at the default height with multiplier 1, forced
            // piercing and the config speed. They go through InstantiateProjectiles, so hero-fired
            // parts also raise totalCount.
            ProjectilesManager.Instance.InstantiateProjectiles(
                ProjectileType.PipyakagunParts,
                projectiles.weaponTypes[index],
                projectiles.dealersLayers[index],
                projectiles.collisionsLayers[index],
                pos.XAY(ProjectilesManager.Instance.defaultProjectileHeight),
                MathTools.Rotate(heading, deltaAngle - Mathf.PI).XAY(0),
                1,
                projectiles.freezings[index],
                projectiles.poisons[index],
                true,
                0
            );
        }
    }

    private static void BounceNearest(ref ProjectileArrayData projectiles, int index) {
        // Only non-piercing projectiles are redirected. A piercing one keeps its heading.
        if (projectiles.piercings[index] == Bool.False) {
            Vector2 position;
            ZombieArrayData zombieData;
            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out zombieData);
            if (VELTENOR.Entities.Tools.FindNearestPosition(projectiles.positions[index], 2.5f, zombieData.count, zombieData.positions, out position)) {
                // Squared lengths are compared, so the 20-unit limit is checked without a square
                // root. A target found farther than 20 units is ignored.
                if ((position - projectiles.positions[index]).sqrMagnitude < 20f * 20f) {
                    projectiles.headings[index] = (position - projectiles.positions[index]).normalized;
                    return;
                }
            }
            // With no target found, or one too far, the projectile reverses straight back.
            projectiles.headings[index] = -projectiles.headings[index];
        }
    }

    private static void Bounce(ref ProjectileArrayData projectiles, int index) {
        Vector2 heading = projectiles.headings[index];
        // Both components lie in 0..1, so the candidate starts in one quadrant and is not
        // normalized. The dot product below is therefore not a pure cosine.
        Vector2 newHeading = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
        float dot = Vector2.Dot(heading, newHeading);
        // A candidate leaning the same way as the heading is flipped so the bounce points away
        // from it.
        if (dot > 0) {
            newHeading = -newHeading;
        }
        dot = Mathf.Abs(dot);
        float limitDot = 0.4f;
        if (dot < limitDot) {
            // When the candidate is too close to sideways, part of the heading is subtracted to
            // push it further back. For example, heading (1,0) and candidate (0.1,0.9) give dot
            // 0.1, which flips the candidate to (-0.1,-0.9). A random factor from 0.3 to 0.6, say
            // 0.45, then gives (-0.55,-0.9) before normalizing.
            newHeading = (newHeading - heading * UnityEngine.Random.Range(limitDot - dot, 2f * (limitDot - dot))).normalized;
        }
        projectiles.headings[index] = newHeading.normalized;
    }
}
