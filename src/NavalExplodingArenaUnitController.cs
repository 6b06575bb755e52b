using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

/// <summary>
/// Описывает логику юнита, которая определяется HexArenaCreator - NAVALEXPLODING;
/// наследуется от BaseArenaUnitController
/// </summary>
public class NavalExplodingArenaUnitController : BaseArenaUnitController
{
    //Любая деталь, что выходит навстречу игроку, движется только вверх-вниз

    [Header("Wave configs")]

    [SerializeField]
    protected HexWaveConfig bumpWaveConfig; //Конфиг для создания волны при условном падении на землю перед спавном

    [Header("Hit settings")]

    [SerializeField]
    protected float hitDuration = 0.1f; //Длительность анимации удара при нанесении урона
    [SerializeField]
    protected float hitAngle = 1.0f; //Угол, на который должен наклониться юнит при нанесении урона

    [Header("Scale settings")]

    [SerializeField]
    protected float maxScale = 1.0f; //Максимальный scale юнита в пульсации
    [SerializeField]
    protected float scaleTime = 1.0f; //Длительность пульсации юнита



    /// <summary>
    /// Метод подготовки юнита к запуску
    /// </summary>
    /// <param name="hpMultiplier">Множитель количества хп юнита. Не зависит от modifier в HexArenaCreator</param>
    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        
        Vector3 localPositionNext = transformToAnimate.localPosition;
        localPositionNext.y = FallingHeight;

        transformToAnimate.localPosition = localPositionNext;


        sequence = DOTween.Sequence();

        sequence.Append(transformToAnimate.DOLocalMoveY(0.0f, FallingDuration).SetEase(Ease.InCubic));

        sequence.AppendCallback(() =>
        {
            Vector2 position = MathTools.XZ(transformToAnimate.position);

            HexManager.Instance.CreateWave(position, ref bumpWaveConfig);

            // The ground holes follow the bump wave's height and duration, so the ground and the
            // bomb move together.
            foreach (Obstacle obstacle in obstacles.Obstacles)
            {
                HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), bumpWaveConfig.Height, 0.0f, bumpWaveConfig.MovingDuration);
            }

            StartBumpEffect();


            AddObstaclesAndUsedArea();
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position, Radius, Tools.killingDamage, 0.0f, 0.0f);
        });


        // The bomb rides the bump up to the wave height and then settles back to ground level,
        // taking 2 * MovingDuration in total.
        sequence.Append(transformToAnimate.DOLocalMoveY(bumpWaveConfig.Height, bumpWaveConfig.MovingDuration).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, duration)));

        sequence.Append(transformToAnimate.DOLocalMoveY(0.0f, bumpWaveConfig.MovingDuration).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, duration)));


        if (!float.IsInfinity(Duration))
        {
            // Duration counts from the moment the bump ends, not from the moment the unit is
            // spawned.
            sequence.AppendInterval(Duration);
            sequence.AppendCallback(() =>
            {
                Kill();
            });
        }

        // The pulse starts at an absolute time right after the bump, running in parallel with the
        // Duration wait. Its loop count is rounded up, for example Duration 5 with scaleTime 2
        // gives 3 loops. When Duration is infinite the loop count comes from an infinite value and
        // is not a usable number.
        sequence.Insert(FallingDuration + bumpWaveConfig.MovingDuration * 2.0f, transformToAnimate.DOScale(new Vector3(maxScale, maxScale, maxScale), scaleTime)
            .SetEase(Ease.InOutSine)
            .SetLoops(Mathf.CeilToInt(Duration / scaleTime), LoopType.Yoyo));
    }

    /// <summary>
    /// Метод принятия урона юнитом
    /// </summary>
    /// <param name="damageData">Данные урона</param>
    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null)
        {
            Vector3 dir = MathTools.XAY(MathTools.Left(damageData.direction), 0.0f);

            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, dir) * rotation;

            hitTweener = transformToAnimate.DOLocalRotateQuaternion(rotation, hitDuration).SetEase(Ease.InCubic)
                .OnComplete(() => hitTweener = null);
        }

        base.TakeDamage(ref damageData);
    }
}
