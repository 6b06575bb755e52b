/*
 * Drives a fuel can that rises out of the floor: it opens holes and registers its obstacles right
 * away, waits half of FallingDuration and then moves up from FallingHeight over the other half.
 * With a finite Duration it later removes its obstacles, opens holes again, sinks back and is
 * removed. When damage leaves it dead, it vibrates the pads and lays a damage zone sized from the
 * explosion wave width.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;
using Tools = VELTENOR.Entities.Tools;

public sealed class FuelCanArenaUnitController : BaseArenaUnitController
{
    [Header("Explosion settings")]
    [SerializeField]
    private float explosionPoisonDamage;
    [SerializeField]
    private float explosionPoisonDuration;

	[Header("Hit settings")]
	[SerializeField]
	private float hitDuration = 0.1f;
	[SerializeField]
	private float hitAngle = 1f;
	

    // base //

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        Vector3 localPosition = transformToAnimate.localPosition;
        localPosition.y = FallingHeight;
        transformToAnimate.localPosition = localPosition;

        sequence = DOTween.Sequence();

        // The holes are opened at spawn, before any movement, and last half of FallingDuration.
        foreach (Obstacle obstacle in obstacles.Obstacles)
			HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), 
			                               FallingHeight, 0f, FallingDuration * 0.5f);

		// Unlike the landing units, obstacles and used areas are registered at once, so the space
		// is blocked while the can is still coming up.
		AddObstaclesAndUsedArea();
		
		// With a FallingDuration of 2 the can waits 1 second and then moves for 1 second.
		sequence.AppendInterval(FallingDuration * 0.5f);
        sequence.Append(transformToAnimate.DOLocalMoveY(0f, FallingDuration * 0.5f).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));
          
        if (!float.IsInfinity(Duration)) {
            sequence.AppendInterval(Duration);

			// Obstacles are removed before the exit move so the area is free while the can sinks.
			sequence.AppendCallback(() => {
				RemoveObstacles();
					
				foreach (Obstacle obstacle in obstacles.Obstacles)
					HexManager.Instance.CreateHole(obstacle.Position, 0, (uint)Mathf.RoundToInt(obstacle.Radius), 
					                               FallingHeight, 0f, FallingDuration * 0.5f);
			});

            sequence.Append(transformToAnimate.DOLocalMoveY(FallingHeight, FallingDuration * 0.5f).SetEase((time, duration, overshootOrAmplitude, period) => HexTools.EasingUp(time, 0f, 1f, duration)));
            sequence.AppendCallback(() => { DestoryArenaUnit(); });
        }
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null) {
            Vector3 axis = MathTools.Left(damageData.direction).XAY(0f);

            transformToAnimate.localRotation = Quaternion.AngleAxis(hitAngle, axis) * rotation;

            hitTweener = transformToAnimate.DOLocalRotateQuaternion(rotation, hitDuration)
                .SetEase(Ease.OutQuad)
                .OnComplete(() => { hitTweener = null; });
        }
       
        base.TakeDamage(ref damageData);

        // Runs when the unit is not alive after the base damage step, which is where Kill may have
        // been called.
        if (!IsAlive) {
			PadsManager.Instance.VibrateBarrelExplosion();

            // The zone radius is one less than the explosion wave width, and it passes 0 in the
            // slot where other calls pass killing damage, followed by explosionPoisonDamage and
            // explosionPoisonDuration.
            Tools.MakeDamage(CollisionLayer.ArenaUnits, CollisionLayer.AllFlesh, transformToAnimate.position.XZ(),
                             explosionWaveConfig.Width - 1,
                             0f,
                             explosionPoisonDamage,
                             explosionPoisonDuration);
        }
    }
}
