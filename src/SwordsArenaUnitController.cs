/*
 * Runs an arena unit that registers its obstacles and used area at once and calls CreateHole for
 * each obstacle. After half of FallingDuration, it moves from FallingHeight to 0 during the other
 * half. On landing it restarts its audio. If Duration is finite, it later removes obstacles, calls
 * CreateHole again, moves back to FallingHeight and calls DestoryArenaUnit. TakeDamage also
 * changes the speed of the child Animator for the length of the tilt.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class SwordsArenaUnitController : BaseArenaUnitController
{
    [Header("Hit settings")] [SerializeField]
    protected float hitDuration = 0.1f;

    [SerializeField] protected float hitAngle = 1f;
    [SerializeField] protected float hitAnimatorSpeed = 1f;

    private Animator animator;

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        // The Animator is looked up once and then reused on later calls.
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        var localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;
        // The falling clip starts now, before any of the movement.
        audioSource.PlayOneShot(FallingAudioClip);

        sequence = DOTween.Sequence();

        foreach (var obstacle in obstacles.Obstacles)
        {
            HexManager.Instance.CreateHole(obstacle.Position, 0, (uint) Mathf.RoundToInt(obstacle.Radius),
                FallingHeight, 0f, FallingDuration * 0.5f);
        }

        // Obstacles and used area are registered at once, not in a landing callback as in the
        // other arena units.
        AddObstaclesAndUsedArea();

        // For example, FallingDuration 2 gives the holes 1 s, then the unit waits 1 s and moves to
        // 0 over 1 s.
        sequence.AppendInterval(FallingDuration * 0.5f);
        sequence.Append(transformToAnimate
            .DOLocalMoveY(0f, FallingDuration * 0.5f)
            .SetEase(
                new EaseFunction((time, duration, overshootOrAmplitude, period) =>
                    HexTools.EasingUp(time, 0f, 1f, duration))));
        sequence.AppendCallback(() =>
        {
            // Stop followed by Play restarts the source's own clip from the beginning, even if it
            // is still playing.
            audioSource.Stop();
            audioSource.Play();
        });

        if (!float.IsInfinity(Duration))
        {
            sequence.AppendInterval(Duration);

            sequence.AppendCallback(() =>
            {
                RemoveObstacles();

                foreach (var obstacle in obstacles.Obstacles)
                {
                    HexManager.Instance.CreateHole(obstacle.Position, 0, (uint) Mathf.RoundToInt(obstacle.Radius),
                        FallingHeight, 0f, FallingDuration * 0.5f);
                }
            });

            sequence.Append(transformToAnimate
                .DOLocalMoveY(FallingHeight, FallingDuration * 0.5f)
                .SetEase(
                    new EaseFunction((time, duration, overshootOrAmplitude, period) =>
                        HexTools.EasingUp(time, 0f, 1f, duration))));

            sequence.AppendCallback(() => { DestoryArenaUnit(); });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null)
        {
            Vector3 rotateAxis = MathTools.XAY(MathTools.Left(damageData.direction));
            // The speed is reset to exactly 1 in OnComplete, not to the value it had before the
            // hit.
            animator.speed = hitAnimatorSpeed;
            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, rotateAxis) * rotation;
            hitTweener = transformToAnimate
                .DOLocalRotateQuaternion(rotation, hitDuration)
                .SetEase(Ease.InCubic)
                .OnComplete(() =>
                {
                    hitTweener = null;
                    animator.speed = 1f;
                });
        }

        base.TakeDamage(ref damageData);
    }
}
