/*
 * Each shot launches a ball effect that moves along the aim with growing speed, then rests until
 * its lifetime ends. Every teslaBallShootCooldown seconds, projectiles are fired along the links
 * between consecutive live balls, and the chain is closed into a loop once there are more than
 * two. The pool holds the balls from MakeShot until Update or PrepareToFinish destroys their
 * effects and releases them.
 */
using CustomAttributes;
using UnityEngine;

public class TeslaWeaponController : WeaponController
{
	private class TeslaBall
	{
		public GameObject effect;

		public float time;

		public Vector3 direction = Vector3.zero;
	}

	[Header("Tesla settings")]
	[SerializeField]
	[Expand("type")]
	private EffectTypeInfo teslaBallEffect;

	[SerializeField]
	private float teslaBallMoveDuration = 1f;

	[SerializeField]
	private float teslaBallStayAliveDuration = 1f;

	[SerializeField]
	private float teslaBallMoveSpeed = 1f;

	[SerializeField]
	private float teslaBallMoveAcceleration = 1f;

	[SerializeField]
	private float teslaBallShootCooldown = 1f;

	private SimplePool<TeslaBall> teslaBalls;

	private float timeToShoot;

	private float teslaProjectileDuration;

	public override void Init()
	{
		base.Init();
		// The pool starts with a capacity of one magazine.
		teslaBalls = new SimplePool<TeslaBall>(magazineSize);
		ProjectileConfig projectileConfig = SceneSingletonBehaviour<ProjectilesManager>.Instance.GetProjectileConfig(ProjectileType);
		// Cached so that ShootBetween can scale projectile speed to cover each link in exactly
		// this duration.
		teslaProjectileDuration = projectileConfig.Duration;
	}

	public override void PrepareToFinish()
	{
		base.PrepareToFinish();
		// Destroys every live ball effect before the pool is emptied, so that no ball survives the
		// weapon being finished.
		for (int i = teslaBalls.Count - 1; i >= 0; i--)
		{
			SceneSingletonBehaviour<EffectsManager>.Instance.DestroyEffect(teslaBalls[i].effect);
		}
		teslaBalls.ReleaseAll();
		timeToShoot = 0f;
	}

	protected override void MakeShot()
	{
		magazineBullets -= weaponStateInfo.bulletsPerShoot;
		TeslaBall teslaBall = teslaBalls.GetNewObject();
		// Infinite effect lifetime: the ball is only destroyed by this controller.
		teslaBall.effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(teslaBallEffect.Type, float.PositiveInfinity);
		teslaBall.effect.transform.localPosition = effectTransform.position;
		teslaBall.time = 0f;
		teslaBall.direction = MathTools.XAY(AimDirection);
	}

	protected override void Update()
	{
		base.Update();
		float deltaTime = Time.deltaTime;
		timeToShoot += deltaTime;
		// The timer runs even with no balls, so the first volley after a new shot may come at any
		// point within the cooldown.
		if (timeToShoot >= teslaBallShootCooldown)
		{
			timeToShoot = 0f;
			// Links neighbours in pool order, e.g. balls A, B, C give A–B and B–C, and the closing
			// link C–A is added below; with exactly two balls only A–B is fired, so the pair is
			// never linked twice.
			for (int i = 0; i < teslaBalls.Count - 1; i++)
			{
				ShootBetween(teslaBalls[i].effect.transform.localPosition, teslaBalls[i + 1].effect.transform.localPosition);
			}
			if (teslaBalls.Count > 2)
			{
				ShootBetween(teslaBalls[0].effect.transform.localPosition, teslaBalls[teslaBalls.Count - 1].effect.transform.localPosition);
			}
		}
		for (int j = teslaBalls.Count - 1; j >= 0; j--)
		{
			teslaBalls[j].time += deltaTime;
			// Speed grows linearly with age: with speed 1 and acceleration 1, a ball aged 0.5
			// moves at 1.5 units per second.
			if (teslaBalls[j].time < teslaBallMoveDuration)
			{
				teslaBalls[j].effect.transform.localPosition += (teslaBallMoveSpeed + teslaBalls[j].time * teslaBallMoveAcceleration) * deltaTime * teslaBalls[j].direction;
			}
			else if (teslaBalls[j].time > teslaBallStayAliveDuration)
			{
				SceneSingletonBehaviour<EffectsManager>.Instance.DestroyEffect(teslaBalls[j].effect);
				teslaBalls.Release(teslaBalls[j]);
			}
		}
	}

	/// <summary>
	/// Fires two piercing projectiles, one from each end towards the other, at a speed equal to the
	/// gap divided by the projectile duration; e.g. a gap of 3 with a duration of 0.5 gives a speed
	/// of 6.
	/// </summary>
	private void ShootBetween(Vector3 position1, Vector3 position2)
	{
		Vector3 direction = position2 - position1;
		float magnitude = direction.magnitude;
		direction.Normalize();
		SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(ProjectileType, Type, weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer, position1, direction, weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison, piercing: true, magnitude / teslaProjectileDuration);
		SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(ProjectileType, Type, weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer, position2, -direction, weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison, piercing: true, magnitude / teslaProjectileDuration);
	}
}
