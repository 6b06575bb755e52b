/*
 * Drives a plain dropped unit: it falls from FallingHeight, and on landing makes a hex wave and
 * holes, registers its obstacles and kills what lies below. It then bobs with the wave. With a
 * finite Duration it rises back to FallingHeight and is removed without exploding. Hits tilt the
 * model briefly before the base damage is applied.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;
using Tools = VELTENOR.Entities.Tools;

public class DefaultArenaUnitController : BaseArenaUnitController
{
    [Header("Wave configs")]
    [SerializeField]
    protected HexWaveConfig bumpWaveConfig;

    [Header("Hit settings")]
	[SerializeField]
	protected float hitDuration = 0.1f;
	[SerializeField]
	protected float hitAngle = 1f;
    

    // base //

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        // The model starts raised so the first tween can drop it to 0.
        Vector3 localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, FallingDuration).SetEase(Ease.OutQuad));
        // Obstacles and used areas are registered here, at the landing, and not at spawn.
        sequence.AppendCallback(() => {
            Vector2 position = transformToAnimate.position.XZ();

            HexManager.Instance.CreateWave(position, ref bumpWaveConfig);
            foreach (Obstacle obstacle in obstacles.Obstacles)
                HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), 
				                               bumpWaveConfig.Height, 0f, bumpWaveConfig.MovingDuration);

            StartBumpEffect();
            AddObstaclesAndUsedArea();

            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, position, Radius, Tools.killingDamage);
        });
        sequence.Append(transformToAnimate.DOLocalMoveY(bumpWaveConfig.Height, bumpWaveConfig.MovingDuration)
                        .SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, bumpWaveConfig.MovingDuration)
                        .SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));
        
        // With an infinite Duration the sequence ends after the bob and the unit stays until it is
        // killed or finished.
        if (!float.IsInfinity(Duration)) {
            sequence.AppendInterval(Duration);
            // Leaving reverses the fall over the same FallingDuration before the unit is removed.
            sequence.Append(transformToAnimate.DOLocalMoveY(FallingHeight, FallingDuration).SetEase(Ease.OutQuad));
            sequence.AppendCallback(() => {
                DestoryArenaUnit();
            });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        // A tilt starts only when none is running, so quick hits do not stack.
        if (hitTweener == null) {
            Vector3 axis = MathTools.Left(damageData.direction).XAY(0f);

            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, axis) * rotation;

            hitTweener = transformToAnimate.DOLocalRotateQuaternion(rotation, hitDuration)
                .SetEase(Ease.OutQuad)
                .OnComplete(() => { hitTweener = null; });
        }

        base.TakeDamage(ref damageData);
    }
}
