/*
 * Runs an arena unit that falls in two phases: a smooth InCubic drop to blippingHeight, then a
 * stepped descent to 0 that plays a blip sound on each step. On landing it starts the bump effect,
 * adds obstacles and used area, and kills everything within Radius. If Duration is finite, it
 * waits, plays the fading sound, blinks the model off and on, and calls DestoryArenaUnit.
 * TakeDamage adds a short tilt that eases back to the stored rotation.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class TetrisArenaUnitController : BaseArenaUnitController
{
    [Header("Blipping settings")] [SerializeField]
    private AudioClip blipingAudioClip;

    [SerializeField] private float blippingDuration;
    [SerializeField] private float blippingHeight;

    [Header("Hit settings")] [SerializeField]
    private float hitDuration = 0.1f;

    [SerializeField] private float hitAngle = 1f;

    [SerializeField] private float blippingMultiplier = 1f;

    [Header("Fading settings")] [SerializeField]
    private AudioClip fadingAudioClip;

    [SerializeField] private float fadingDuration;
    [SerializeField] private float fadingVisibleDuration;
    [SerializeField] private float fadingInvisibleDuration;

    private float lastBlipHeight;

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        var localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();
        // The smooth drop lasts FallingDuration minus blippingDuration, so the two phases together
        // take FallingDuration. For example, 1.5 and 0.5 give a 1 s drop followed by 0.5 s of
        // steps.
        sequence.Append(transformToAnimate.DOLocalMoveY(blippingHeight, FallingDuration - blippingDuration)
            .SetEase(Ease.InCubic));
        // The ease floors linear progress to multiples of 1/blippingMultiplier. For example, a
        // multiplier of 4 jumps through 0, 0.25, 0.5 and 0.75, and reaches 1 only at the end.
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, blippingDuration).SetEase(new EaseFunction(
                (time, duration, overshootOrAmplitude, period) =>
                    Mathf.Floor(Mathf.Lerp(0f, 1f, time / duration) * blippingMultiplier) / blippingMultiplier))
            .OnUpdate(() =>
            {
                var newLastBlipHeight = transformToAnimate.localPosition.y;
                // A blip plays only when the height differs from the last recorded one, which
                // gives one sound per step.
                if (lastBlipHeight != newLastBlipHeight)
                {
                    lastBlipHeight = newLastBlipHeight;
                    audioSource.PlayOneShot(blipingAudioClip);
                }
            }));
        sequence.AppendCallback(() =>
        {
            StartBumpEffect();

            AddObstaclesAndUsedArea();

            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh,
                MathTools.XZ(transformToAnimate.position),
                Radius,
                Tools.killingDamage);
        });

        if (!float.IsInfinity(Duration))
        {
            sequence.AppendInterval(Duration);

            sequence.AppendCallback(() => { audioSource.PlayOneShot(fadingAudioClip); });
            // Each loop shows the model for fadingVisibleDuration and hides it for
            // fadingInvisibleDuration. The loop count is floored, so fadingDuration 1 with 0.2 +
            // 0.1 gives 3 loops, which take 0.9 s.
            Sequence fadingSequence = DOTween.Sequence();
            fadingSequence.AppendInterval(fadingVisibleDuration);
            // Hiding deactivates transformToAnimate's GameObject, and each loop reactivates it
            // before the next step.
            fadingSequence.AppendCallback(() => { transformToAnimate.gameObject.SetActive(false); });
            fadingSequence.AppendInterval(fadingInvisibleDuration);
            fadingSequence.AppendCallback(() => { transformToAnimate.gameObject.SetActive(true); });
            fadingSequence.SetLoops(Mathf.FloorToInt(fadingDuration / (fadingVisibleDuration + fadingInvisibleDuration)));
            sequence.Append(fadingSequence);

            sequence.AppendCallback(() => { DestoryArenaUnit(); });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null)
        {
            // The axis is derived from the hit direction, and the unit tilts hitAngle degrees
            // around it before easing back to rotation.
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
