/*
 * Runs an arena unit through one DOTween sequence. The unit drops from FallingHeight, and on
 * landing it sends a bump wave, adds obstacles and deals killing damage within Radius. If Duration
 * is finite, it then waits, sends a finish wave, rises back and calls DestoryArenaUnit. A spin, a
 * vertical swing and repeated swing waves are inserted on the same timeline, so they run alongside
 * these steps. TakeDamage adds a short tilt that eases back to the stored rotation.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class SaucerArenaUnitController : BaseArenaUnitController
{
    [Header("Wave configs")] [SerializeField]
    private HexWaveConfig bumpWaveConfig;

    [SerializeField] private HexWaveConfig swingWaveConfig;
    [SerializeField] private HexWaveConfig finishWaveConfig;

    [Header("Settings")] [SerializeField] private float rotationDegreePerSecond;
    [SerializeField] private float swingWaveDuration;
    [SerializeField] private float swingDistance;
    [SerializeField] private float swingTime;

    [Header("Hit settings")] [SerializeField]
    private float hitDuration = 0.1f;

    [SerializeField] private float hitAngle = 1f;

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        // The unit starts at FallingHeight so that the first tween drops it to 0.
        var localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, FallingDuration).SetEase(Ease.OutCubic));
        sequence.AppendCallback(() =>
        {
            // The landing position is taken from transformToAnimate, and it is where both the wave
            // and the damage are centred.
            Vector2 position = MathTools.XZ(transformToAnimate.position);

            HexManager.Instance.CreateWave(position, ref bumpWaveConfig);

            AddObstacles();

            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position,
                Radius, Tools.killingDamage);
        });

        if (!float.IsInfinity(Duration))
        {
            sequence.AppendInterval(Duration);

            sequence.AppendCallback(() =>
            {
                // The finish wave is placed from transform.localPosition, not from the
                // transformToAnimate position used at landing.
                HexManager.Instance.CreateWave(MathTools.XZ(transform.localPosition), ref finishWaveConfig);
            });

            sequence.Append(transformToAnimate.DOLocalMoveY(FallingHeight, FallingDuration).SetEase(Ease.InCubic));
            sequence.AppendCallback(() => { DestoryArenaUnit(); });
        }

        // Inserted at time zero so the spin covers fall, stay and exit; e.g. 90 deg/s with
        // Duration 10 and FallingDuration 1 gives 1080 degrees over 12 seconds.
        // With an infinite Duration the spin repeats one-second turns until the sequence is killed.
        bool endless = float.IsInfinity(Duration);
        float spinTime = endless ? 1f : Duration + FallingDuration * 2f;
        sequence.Insert(0f,
            transformToAnimate
                .DOLocalRotate(new Vector3(0f, rotationDegreePerSecond * spinTime, 0f),
                    spinTime, RotateMode.FastBeyond360)
                .SetRelative()
                .SetEase(Ease.Linear)
                .SetLoops(endless ? int.MaxValue : 1, LoopType.Incremental));

        // The swing starts at FallingDuration, after landing, and each Yoyo loop moves the unit
        // swingDistance in one direction. For example, Duration 10 and swingTime 3 give (int)3.33,
        // which is 3 loops.
        sequence.Insert(FallingDuration,
            transformToAnimate
                .DOLocalMoveY(swingDistance, swingTime)
                .SetRelative()
                .SetEase(Ease.InOutSine)
                .SetLoops(endless ? int.MaxValue : (int) (Duration / swingTime), LoopType.Yoyo));


        // This nested sequence fires a swing wave and then waits swingWaveDuration. For example,
        // Duration 10 and swingWaveDuration 3 give 3 loops, with waves at 0, 3 and 6 s after
        // landing.
        Sequence swingSequence = DOTween.Sequence();
        swingSequence.AppendCallback(() =>
        {
            HexManager.Instance.CreateWave(MathTools.XZ(transform.localPosition), ref swingWaveConfig);
        });
        swingSequence.AppendInterval(swingWaveDuration);
        swingSequence.SetLoops(endless ? int.MaxValue : (int) (Duration / swingWaveDuration));
        sequence.Insert(FallingDuration, swingSequence);
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // Only one tilt runs at a time; hits that arrive during a tilt still reach base.TakeDamage
        // but do not restart it.
        if (hitTweener == null)
        {
            Vector3 rotateAxis = MathTools.XAY(MathTools.Left(damageData.direction));
            // The unit is snapped hitAngle degrees around an axis derived from the hit direction,
            // then eased back to rotation, and OnComplete clears hitTweener so the next tilt can
            // start.
            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, rotateAxis) * rotation;
            hitTweener = transformToAnimate
                .DOLocalRotateQuaternion(rotation, hitDuration)
                .SetEase(Ease.InCubic)
                .OnComplete(() => { hitTweener = null; });
        }

        base.TakeDamage(ref damageData);
    }
}
