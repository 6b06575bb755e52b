/*
 * Builds one DOTween sequence per start that raises the gun from below ground, runs as many
 * reload, shoot and jump cycles as fit into Duration, and then, if Duration is finite, sinks the
 * gun and destroys it. The sequence callbacks drive the animator through the integer "Action"
 * parameter, play the audio clips, and call MakeShot to spawn the lasers. The sequence,
 * transformToAnimate, obstacles and audioSource all come from the base class, so
 * base.PrepareToStart must run first.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

/// <summary>
/// Описывает логику юнита, которая определяется HexArenaCreator - GUN;
/// наследуется от BaseArenaUnitController
/// </summary>
public sealed class GunArenaUnitController : BaseArenaUnitController
{
    //Любая деталь, что выходит навстречу игроку, движется только вверх-вниз

    [Header("Duration config")]

    [SerializeField]
    private float shootingPreparingDuration; //Длительность подготовки к выстрелу(после анимации открытия двери)
    [SerializeField]
    private float shootingDuration; //Длительность анимации выстрела 

    [SerializeField]
    private float reloadingDuration; //Длительность перезарядки пушки

    [Header("Jump config")]

    [SerializeField]
    private float jumpDuration; //Полная длительность прокрута юнита и прыжка
    [SerializeField]
    private float jumpHeight; //Высота, на которую должен подняться юнит

    [Header("AudioClips")]

    [SerializeField]
    private AudioClip reloadingAudioClip; //Звук перезарядки пушки
    [SerializeField]
    private AudioClip shotAudioClip; //Звук выстрела

    [Header("EffectTransform")]

    [SerializeField]
    private Transform effectTransform; //Transform, из которого будет проходить выстрел и вылетать партикли

    /// <summary>
    /// Sequence callbacks set this animator integer to 0, 1 or 2 to select the appearing, reloading
    /// or shooting state.
    /// </summary>
    public static readonly int parameterActionHash = Animator.StringToHash("Action");
    public static readonly int parameterActionValueApearing = 0; //Появление из земли
    public static readonly int parameterActionValueReload = 1; //Перезарядка
    public static readonly int parameterActionValueShoot = 2; //Выстрел

    /// <summary>
    /// Found among the children on the first PrepareToStart and cached for later starts.
    /// </summary>
    private Animator animator;

    /// <summary>
    /// Метод подготовки юнита к запуску
    /// </summary>
    /// <param name="hpMultiplier">Множитель количества хп юнита. Не зависит от modifier в HexArenaCreator</param>
    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        if (animator == null)
            animator = this.GetComponentInChildren<Animator>();
        // Resets the animator state and parameters, so every start begins from the default state.
        animator.Rebind();

        Vector3 localPositionNext = transformToAnimate.localPosition;
        localPositionNext.y = FallingHeight;

        transformToAnimate.localPosition = localPositionNext;


        sequence = DOTween.Sequence();

        foreach (Obstacle obstacle in obstacles.Obstacles)
        {
            HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), FallingHeight, 0.0f, FallingDuration * 0.5f);
        }


        AddObstaclesAndUsedArea();


        sequence.AppendInterval(FallingDuration * 0.5f);
        sequence.AppendCallback(() => animator.SetInteger(parameterActionHash, parameterActionValueApearing));
        // The rise takes the other half, so the whole appearance lasts FallingDuration.
        sequence.Append(transformToAnimate.DOLocalMoveY(0.0f, FallingDuration * 0.5f).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, duration)));

        float actionDuration = reloadingDuration + shootingPreparingDuration + shootingDuration + jumpDuration;


        // Truncates, so leftover time is padded later; e.g. Duration 20 with actionDuration
        // 1+0.5+0.5+1=3 gives 6 cycles and a 2 s wait.
        int iterationsCount = (int)(Duration / actionDuration);



        for (int i = 0; i < iterationsCount; i++)
        {
            // None of these lambdas captures the loop index, so every cycle queues identical
            // callbacks.
            sequence.AppendCallback(() =>
            {
                animator.SetInteger(parameterActionHash, parameterActionValueReload);

                audioSource.PlayOneShot(reloadingAudioClip);
            });
            sequence.AppendInterval(reloadingDuration);

            // The shot sound and shoot animation start at once, but the projectiles only appear
            // after shootingPreparingDuration.
            sequence.AppendCallback(() => 
            {
                audioSource.PlayOneShot(shotAudioClip);

                animator.SetInteger(parameterActionHash, parameterActionValueShoot);
            });

            sequence.AppendInterval(shootingPreparingDuration);
            sequence.AppendCallback(MakeShot);
            sequence.AppendInterval(shootingDuration);


            // A 0.1 s squash to 0.8 height before the jump.
            sequence.Append(transformToAnimate.DOScaleY(0.8f, 0.1f).SetEase(Ease.InCubic));

            // Stores the absolute time at which the jump starts, so the descent can be placed at a
            // fixed point in the sequence.
            float jumpStart = sequence.Duration(false);
            sequence.Append(transformToAnimate.DOLocalMoveY(jumpHeight, jumpDuration * 0.5f).SetEase(Ease.OutCubic));
            sequence.Join(transformToAnimate.DOScaleY(1.0f, 0.2f).SetEase(Ease.InCubic));
            // A relative -90° turn about Y over the whole jump, running alongside both the rise
            // and the descent.
            sequence.Join(transformToAnimate.DOLocalRotate(new Vector3(0.0f, -90.0f, 0.0f), jumpDuration).SetEase(Ease.InOutQuint).SetRelative());

            // Inserting at jumpStart plus half places the descent right after the rise, while the
            // rotation continues; the sequence then ends at jumpStart + jumpDuration, so the next
            // cycle appends after the landing.
            sequence.Insert(jumpStart + jumpDuration * 0.5f, transformToAnimate.DOLocalMoveY(0.0f, jumpDuration * 0.5f).SetEase(Ease.InCubic));
        }

        if (!float.IsInfinity(Duration))
        {
            // Pads the time up to Duration, counted from the first cycle, before the exit.
            if (Duration > actionDuration * iterationsCount)
                sequence.AppendInterval(Duration - actionDuration * iterationsCount);

            sequence.AppendCallback(() =>
            {
                // Obstacles are removed and the holes reopened before the gun sinks back through
                // them.
                RemoveObstacles();
                foreach (Obstacle obstacle in obstacles.Obstacles)
                {
                    HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), FallingHeight, 0.0f, FallingDuration * 0.5f);
                }
            });


            sequence.Append(transformToAnimate.DOLocalMoveY(FallingHeight, FallingDuration *0.5f).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, duration)));
            sequence.AppendCallback(() => DestoryArenaUnit());
        }
    }

    /// <summary>
    /// Flattens the forward vector so the lasers travel horizontally. It fires two lasers from
    /// effectTransform: one hits every layer except heroes, and the other hits only heroes.
    /// </summary>
    private void MakeShot()
    {
        Vector3 forward = transformToAnimate.forward;
        forward.y = 0.0f;

        ProjectilesManager.Instance.InstantiateProjectiles(ProjectileType.Laser, WeaponType.None, CollisionLayer.ArenaUnits, CollisionLayer.AllExcludeHeroes, effectTransform.position, forward, 1.0f, 1.0f, 0.0f, true, 0.0f);
        ProjectilesManager.Instance.InstantiateProjectiles(ProjectileType.LaserTargetHero, WeaponType.None, CollisionLayer.ArenaUnits, CollisionLayer.Heroes, effectTransform.position, forward, 1.0f, 1.0f, 0.0f, true, 0.0f);

    }
}
