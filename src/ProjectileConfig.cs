/*
 * A ScriptableObject asset that configures one projectile kind. It holds numeric settings such as
 * count, radius, duration, speed, acceleration, damage and random spread, plus effect, movement,
 * hit and destroy choices and per-material hit sounds. The enum choices are stored in small
 * TypeInfo structs that turn saved names into enum values after loading, and the properties here
 * read those parsed values. AliveEffect and GetHitAudioClip do not simply return a field: they
 * make a random pick on every call, so two reads can differ.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ProjectileConfig", menuName = "ScriptableObjects/ProjectileConfig")]
public class ProjectileConfig : ScriptableObject
{
    [SerializeField]
    [CustomAttributes.Expand("type")]
    private ProjectileTypeInfo projectile = new ProjectileTypeInfo();

    [SerializeField]
    private int count = 1;

    [SerializeField]
    private float radius = 0.1f;

    [SerializeField]
    private float duration = 1.0f;

    [SerializeField]
    private float speed = 1.0f;

    [SerializeField]
    private float acceleration = 0.0f;

    [SerializeField]
    private float damage = 0.0f;

    [SerializeField]
    private float speedRandom = 0.0f;

    [SerializeField]
    private float angleRandom = 0.0f;

    [SerializeField]
    private float sector = 0.0f;

    /// <summary>
    /// A pool of candidate effects. Each read of AliveEffect picks one at random, and a null or
    /// empty array yields the Type of a fresh default EffectTypeInfo.
    /// </summary>
    [SerializeField]
    [CustomAttributes.Expand(false, "type")]
    private EffectTypeInfo[] aliveEffects = null;

    [SerializeField]
    [CustomAttributes.Expand("type")]
    private EffectTypeInfo hitEffect = new EffectTypeInfo();

    /// <summary>
    /// The movement and hit choices below use name-based structs that fall back to Simple when a
    /// name cannot be parsed.
    /// </summary>
    [SerializeField]
    [CustomAttributes.Expand("type")]
    private ProjectileMoveTypeInfo moveType = new ProjectileMoveTypeInfo();

    [SerializeField]
    [CustomAttributes.Expand("type")]
    private ProjectileHitTypeInfo hitFleshType = new ProjectileHitTypeInfo();

    [SerializeField]
    [CustomAttributes.Expand("type")]
    private ProjectileHitTypeInfo hitObstacleType = new ProjectileHitTypeInfo();

    [SerializeField]
    [CustomAttributes.Expand("type")]
    private ProjectileHitTypeInfo destroyType = new ProjectileHitTypeInfo();


    /// <summary>
    /// One clip set per MaterialSound. A clip is picked at random from the set matching the surface
    /// that was hit.
    /// </summary>
    [Header("Hit Sounds")]
    [SerializeField]
    private AudioClip[] hitFleshAudioClips = null;

    [SerializeField]
    private AudioClip[] hitConcreteAudioClips = null;

    [SerializeField]
    private AudioClip[] hitMetalAudioClips = null;


    //-------------------------------------------------------------------------
    public ProjectileType Type => projectile.Type;

    //-------------------------------------------------------------------------
    public EffectType AliveEffect => (aliveEffects == null || aliveEffects.Length == 0)
        ? new EffectTypeInfo().Type
        : aliveEffects[UnityEngine.Random.Range(0, aliveEffects.Length)].Type;

    //-------------------------------------------------------------------------
    public EffectType HitEffect => hitEffect.Type;

    //-------------------------------------------------------------------------
    public ProjectileMoveType MoveType => moveType.Type;

    //-------------------------------------------------------------------------
    public ProjectileHitType HitFleshType => hitFleshType.Type;

    //-------------------------------------------------------------------------
    public ProjectileHitType HitObstacleType => hitObstacleType.Type;

    //-------------------------------------------------------------------------
    public ProjectileHitType DestroyType => destroyType.Type;

    //-------------------------------------------------------------------------
    public AudioClip GetHitAudioClip(MaterialSound materialSound)
    {
        AudioClip[] audioClips;
        // Only Flesh, Concrete and Metal have clip sets; every other material falls through to
        // null.
        switch (materialSound)
        {
            case MaterialSound.Flesh:
                audioClips = hitFleshAudioClips;
                break;
            case MaterialSound.Concrete:
                audioClips = hitConcreteAudioClips;
                break;
            case MaterialSound.Metal:
                audioClips = hitMetalAudioClips;
                break;
            default:
                audioClips = null;
                break;
        }

        // A missing or empty set returns null rather than throwing, so callers must handle the
        // no-sound case.
        if (audioClips == null || audioClips.Length == 0)
        {
            return null;
        }

        // Uniform pick. Random.Range's int overload excludes the upper bound, so with 3 clips the
        // index is 0, 1 or 2.
        return audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
    }

    //-------------------------------------------------------------------------
    public int Count => count;

    //-------------------------------------------------------------------------
    public float Radius => radius;

    //-------------------------------------------------------------------------
    public float Duration => duration;

    //-------------------------------------------------------------------------
    public float Speed => speed;

    //-------------------------------------------------------------------------
    public float Acceleration => acceleration;

    //-------------------------------------------------------------------------
    public float Damage => damage;

    //-------------------------------------------------------------------------
    public float SpeedRandom => speedRandom;

    //-------------------------------------------------------------------------
    public float AngleRandom => angleRandom;

    //-------------------------------------------------------------------------
    public float Sector => sector;
}
