/*
 * Adds a hex sector wave to the base shot, copying the serialized wave settings except that the
 * direction is replaced by the current AimDirection.
 */
using UnityEngine;

public class SpreadgunWeaponController : WeaponController
{
	[Header("Spreadgun wave config")]
	[SerializeField]
	private HexSectorWaveConfig waveConfig;

	[SerializeField]
	private float weveOffset;

	protected override void MakeShot()
	{
		base.MakeShot();
		HexSectorWaveConfig waveConfig = new HexSectorWaveConfig(AimDirection, this.waveConfig.Sector, this.waveConfig.ActionDuration, this.waveConfig.MovingDuration, this.waveConfig.Height, this.waveConfig.Radius, this.waveConfig.Width, this.waveConfig.Soft, this.waveConfig.Deadly);
		// The wave starts weveOffset units ahead of the muzzle along the aim direction.
		SceneSingletonBehaviour<HexManager>.Instance.CreateSectorWave(MathTools.XZ(effectTransform.position) + weveOffset * AimDirection, ref waveConfig);
	}
}
