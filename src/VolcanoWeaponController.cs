/*
 * Fires a burst of projectiles strung out along the aim on entering the shooting state and layers
 * two audio tracks: the inherited source carries the shooting sound and a cloned source carries
 * the motor sound. Each track plays a lead-in clip, then loops, then ends with a tail clip when
 * the weapon returns to Idle. Init swaps in its own Idle and Shooting states so that shooting
 * holds for shootingDuration before the cooldown.
 */
using UnityEngine;

public sealed class VolcanoWeaponController : WeaponController
{
	[Header("Volcano AudioClips")]
	[SerializeField]
	private AudioClip preShotingAudioClip;

	[SerializeField]
	private AudioClip loopShotingAudioClip;

	[SerializeField]
	private AudioClip postShotingAudioClip;

	[SerializeField]
	private AudioClip preMotorAudioClip;

	[SerializeField]
	private AudioClip loopMotorAudioClip;

	[SerializeField]
	private AudioClip postMotorAudioClip;

	[SerializeField]
	private AudioClip[] postShellsAudioClips;

	[Header("Volcano Settings")]
	[SerializeField]
	private int projectilesPerShot = 3;

	[SerializeField]
	private float projectilesPerShotDistance = 0.1f;

	private AudioSource motorAudioSource;

	private bool shootingStarted;

	public AudioClip PostShellsAudioClip => postShellsAudioClips[Random.Range(0, postShellsAudioClips.Length)];

	private void SetShootingStarted(bool started)
	{
		// Acts only on a change, so repeated calls with the same value do not restart the sounds.
		if (shootingStarted == started)
		{
			return;
		}
		shootingStarted = started;
		if (shootingStarted)
		{
			audioSource.clip = loopShotingAudioClip;
			// The loop is scheduled to start when the lead-in clip ends, or at once if there is
			// none.
			audioSource.PlayDelayed((preShotingAudioClip != null) ? preShotingAudioClip.length : 0f);
			audioSource.PlayOneShot(preShotingAudioClip);
			motorAudioSource.clip = loopMotorAudioClip;
			motorAudioSource.PlayDelayed((preMotorAudioClip != null) ? preMotorAudioClip.length : 0f);
			motorAudioSource.PlayOneShot(preMotorAudioClip);
			return;
		}
		// Stopping cuts the loops, then plays the shooting tail, a random shell clip and the motor
		// tail.
		audioSource.Stop();
		audioSource.PlayOneShot(postShotingAudioClip);
		audioSource.PlayOneShot(PostShellsAudioClip);
		motorAudioSource.Stop();
		motorAudioSource.PlayOneShot(postMotorAudioClip);
	}

	public override void Init()
	{
		base.Init();
		// The motor source is a copy of the weapon's audio source under the same parent, so it
		// starts with the same settings.
		motorAudioSource = Object.Instantiate(audioSource, audioSource.transform.parent);
		stateMachine.AddState(WeaponState.Idle, delegate
		{
			stateTime = 0f;
			SetShootingStarted(started: false);
		});
		// The shot effect, sounds and projectiles are produced once on entering Shooting; the
		// second handler only waits for stateTime to exceed shootingDuration.
		stateMachine.AddState(WeaponState.Shooting, delegate
		{
			stateTime = 0f;
			SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(shotEffect.Type).transform.SetParent(effectTransform, worldPositionStays: false);
			SetShootingStarted(started: true);
			audioSource.PlayOneShot(ShellsAudioClip);
			MakeShot();
		}, delegate
		{
			if (stateTime > shootingDuration)
			{
				stateMachine.CurrentState = WeaponState.ShootingCooldown;
			}
		});
	}

	public override void PrepareToFinish()
	{
		base.PrepareToFinish();
		// The cloned motor source is stopped here as well.
		motorAudioSource.Stop();
	}

	protected override void MakeShot()
	{
		Vector3 position = effectTransform.position;
		Vector3 dir = MathTools.XAY(AimDirection);
		// Projectiles are spaced projectilesPerShotDistance / projectilesPerShot apart from the
		// muzzle; with 3 and 0.1 the offsets are 0, 0.033 and 0.067.
		for (int i = 0; i < projectilesPerShot; i++)
		{
			SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(ProjectileType, Type, weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer, position + dir * (i * projectilesPerShotDistance / projectilesPerShot), dir, weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison, weaponStateInfo.piercing);
		}
		// The magazine loses bulletsPerShoot once per burst, however many projectiles were fired.
		magazineBullets -= weaponStateInfo.bulletsPerShoot;
	}
}
