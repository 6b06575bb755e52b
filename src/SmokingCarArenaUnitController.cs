/*
 * Runs an arena unit that drops from FallingHeight. On impact it sends a bump wave, calls
 * CreateHole for each obstacle, plays its audio and bump effect, adds obstacles and used area, and
 * kills everything within Radius. It then moves up to the wave height and back to 0 with the
 * EasingUp ease. If Duration is finite, it waits, removes obstacles, calls CreateHole again with
 * the disappearing settings, rises to disappearingHeight and calls DestoryArenaUnit. TakeDamage
 * adds a short tilt.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class SmokingCarArenaUnitController : BaseArenaUnitController
{
    [Header("Wave configs")] [SerializeField]
    private HexWaveConfig bumpWaveConfig;

    [Header("Hit settings")] [SerializeField]
    private float hitDuration = 0.1f;

    [SerializeField] private float hitAngle = 1f;

    [Header("Disappearing settings")] [SerializeField]
    private float disappearingDuration = 1f;

    [SerializeField] private float disappearingHeight = 1f;

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        var localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();
        // InCubic makes the fall accelerate into the impact.
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, FallingDuration).SetEase(Ease.InCubic));
        sequence.AppendCallback(() =>
        {
            Vector2 position = MathTools.XZ(transformToAnimate.position);

            HexManager.Instance.CreateWave(position, ref bumpWaveConfig);
            foreach (var obstacle in obstacles.Obstacles)
            {
                // Each hole radius is rounded with Mathf.RoundToInt, which rounds halves to even,
                // so 2.5 becomes 2. The holes take the bump wave's height and moving duration.
                HexManager.Instance.CreateHole(obstacle.Position, 0, (uint) Mathf.RoundToInt(obstacle.Radius),
                    bumpWaveConfig.Height, 0f, bumpWaveConfig.MovingDuration);
            }

            audioSource.Play();
            StartBumpEffect();

            AddObstaclesAndUsedArea();

            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position,
                Radius, Tools.killingDamage);
        });
        // Both legs last MovingDuration and use the same ease, which maps the tween time through
        // EasingUp over the range 0 to 1.
        sequence.Append(transformToAnimate
            .DOLocalMoveY(bumpWaveConfig.Height, bumpWaveConfig.MovingDuration)
            .SetEase(
                new EaseFunction((time, duration, overshootOrAmplitude, period) =>
                    HexTools.EasingUp(time, 0f, 1f, duration))));
        sequence.Append(transformToAnimate
            .DOLocalMoveY(0f, bumpWaveConfig.MovingDuration)
            .SetEase(
                new EaseFunction((time, duration, overshootOrAmplitude, period) =>
                    HexTools.EasingUp(time, 0f, 1f, duration))));

        if (!float.IsInfinity(Duration))
        {
            sequence.AppendInterval(Duration);

            sequence.AppendCallback(() =>
            {
                // Obstacles are removed first, but obstacles.Obstacles is still read right after
                // to place the holes.
                RemoveObstacles();

                foreach (var obstacle in obstacles.Obstacles)
                {
                    HexManager.Instance.CreateHole(obstacle.Position, 0, (uint) Mathf.RoundToInt(obstacle.Radius),
                        disappearingHeight, 0f, disappearingDuration);
                }
            });

            // The rise runs right after the hole calls and lasts the same disappearingDuration.
            sequence.Append(transformToAnimate
                .DOLocalMoveY(disappearingHeight, disappearingDuration)
                .SetEase(
                    new EaseFunction((time, duration, overshootOrAmplitude, period) =>
                        HexTools.EasingUp(time, 0f, 1f, duration))));

            sequence.AppendCallback(() => { DestoryArenaUnit(); });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // This uses the same tilt-and-return as the other arena units: only one tilt runs at a
        // time, and damage is always forwarded.
        if (hitTweener == null)
        {
            Vector3 rotateAxis = MathTools.XAY(MathTools.Left(damageData.direction));
            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, rotateAxis) * rotation;
            hitTweener = transformToAnimate
                .DOLocalRotateQuaternion(rotation, hitDuration)
                .SetEase(Ease.InCubic)
                .OnComplete(() => { hitTweener = null; });
        }

        base.TakeDamage(ref damageData);
    }
}
