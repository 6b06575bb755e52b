using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

/// <summary>
/// Описывает логику юнита, которая определяется HexArenaCreator - HAMMER;
/// наследуется от BaseArenaUnitController
/// </summary>
public class HammerArenaUnitController : BaseArenaUnitController
{
    //Любая деталь, что выходит навстречу игроку, движется только вверх-вниз

    [Header("Pit configs")]

    [SerializeField]
    private HexPitConfig pitConfig; //Конфиг для создания ямы на чанке при ударе молотка

    [Header("Wave configs")]

    [SerializeField]
    private HexWaveConfig outWaveConfig; //Конфиг для создания волны при движении молотка навстречу игроку

    [SerializeField]
    private float rotationDegreePerSecond; //Количество градусов, на которое должен вращаться молоток в движении навстречу и назад

    [Header("Hit settings")]

    [SerializeField]
    private float hitDuration = 0.1f; //Длительность анимации удара при нанесении урона
    [SerializeField]
    private float hitAngle = 1.0f; //Угол, на который должен наклониться юнит при нанесении урона

    [Header("Out settings")]


    [SerializeField]
    private float outWaveFactor = 0.7f; //Множитель длительности волны и времени гибели юнита для конечной анимации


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
            // The world position is taken at impact, after the drop has finished, so the pit,
            // damage and obstacles all use the landing spot.
            Vector2 position  = MathTools.XZ(transformToAnimate.position);

            HexManager.Instance.CreatePit(position, ref pitConfig);

            StartBumpEffect();


            AddObstaclesAndUsedArea();
            // Anything of flesh under the landing radius takes killing damage.
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position, Radius, Tools.killingDamage, 0.0f, 0.0f);
        });

        // The hammer rises together with the pit floor, using the pit's own height and duration so
        // the two stay in step.
        sequence.Append(transformToAnimate.DOLocalMoveY(pitConfig.Height, pitConfig.MovingDuration).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, duration)));


        if (!float.IsInfinity(Duration))
        {
            sequence.AppendInterval(Duration);
            sequence.AppendCallback(() =>
            {
                RemoveObstacles();


                // The wave uses transform.localPosition, not the animated child's world position
                // used at impact.
                HexManager.Instance.CreateWave(MathTools.XZ(transform.localPosition), ref outWaveConfig);

            });
            // The wait lets the wave act for its ActionDuration before the hammer begins to leave.
            sequence.AppendInterval(outWaveConfig.ActionDuration);

            // The tween runs for MovingDuration * outWaveFactor, but the easing is evaluated
            // against the full MovingDuration, so it stops before reaching the end of the curve.
            sequence.Append(transformToAnimate.DOLocalMoveY(outWaveConfig.Height, outWaveConfig.MovingDuration * outWaveFactor).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0.0f, 1.0f, outWaveConfig.MovingDuration)));

            // The spin angle equals degrees per second times the tween time, which keeps a steady
            // spin speed. For example 90 * 2 * 0.7 = 126 degrees.
            sequence.Join(transformToAnimate.DOLocalRotate(new Vector3(0.0f, rotationDegreePerSecond * outWaveConfig.MovingDuration * outWaveFactor, 0.0f), outWaveConfig.MovingDuration * outWaveFactor).SetRelative()
                .SetEase(Ease.Linear));


            sequence.Append(transformToAnimate.DOLocalMoveY(FallingHeight, FallingDuration).SetEase(Ease.InQuad));
            sequence.Join(transformToAnimate.DOLocalRotate(new Vector3(0.0f, rotationDegreePerSecond * FallingDuration, 0.0f), FallingDuration).SetRelative()
                .SetEase(Ease.Linear));


            sequence.AppendCallback(() => DestoryArenaUnit());
        }
    }

    /// <summary>
    /// Метод принятия урона юнитом
    /// </summary>
    /// <param name="damageData">Данные урона</param>
    public override void TakeDamage(ref DamageData damageData)
    {
        // While a hit tilt is still playing, further hits skip the animation but still apply
        // damage.
        if (hitTweener == null)
        {
            Vector3 dir = MathTools.XAY(MathTools.Left(damageData.direction), 0.0f);

            // The tilt axis is perpendicular to the hit direction in the XZ plane, so the unit
            // leans away from the blow, starting from its base rotation.
            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, dir) * rotation;

            hitTweener = transformToAnimate.DOLocalRotateQuaternion(rotation, hitDuration).SetEase(Ease.InCubic)
                .OnComplete(() => hitTweener = null);
        }

        base.TakeDamage(ref damageData);
    }
}
