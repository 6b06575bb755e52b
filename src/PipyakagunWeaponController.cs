/*
 * Fires a single projectile per shot, alternating between the left and right projectile types, and
 * takes bulletsPerShoot from the magazine.
 */
using UnityEngine;

public class PipyakagunWeaponController : WeaponController
{
	private bool isProjectileLeft = true;

	public override void Init()
	{
		base.Init();
		// Resetting here makes the first shot after each Init use the left type.
		isProjectileLeft = true;
	}

	protected override void MakeShot()
	{
		ProjectileType projectileType = (isProjectileLeft ? ProjectileType.PipyakagunLeft : ProjectileType.PipyakagunRight);
		isProjectileLeft = !isProjectileLeft;
		SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(projectileType, Type, weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer, effectTransform.position, MathTools.XAY(AimDirection), weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison, weaponStateInfo.piercing);
		magazineBullets -= weaponStateInfo.bulletsPerShoot;
	}
}
