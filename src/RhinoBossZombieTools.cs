/*
 * Constants and a health classifier for the rhino boss: hashed animator parameter names, the
 * integer values written to its Action parameter, and speed and dissolve limits.
 */
using UnityEngine;

#region RHINO_BOSS

public static class RhinoBossZombieTools
{
	#region Action
	public const float speedToTransitionToIdle = 0.01f;
    public const float maxDissolve = 0.55f;

    public static readonly int parameterActionHash = Animator.StringToHash("Action");
	public static readonly int parameterVariantWeightHash = Animator.StringToHash("VariantWeight");
	public static readonly int parameterRotationSpeedHash = Animator.StringToHash("RotationSpeed");
	public static readonly int parameterRotationLeftHash = Animator.StringToHash("RotationLeft");



	/// <summary>
	/// Integer values for the Action parameter; they must match the transitions set up in the
	/// rhino's animator.
	/// </summary>
	public const int parameterActionValueIdle = 0;
	public const int parameterActionValuePreRun = 1;
	public const int parameterActionValueRun = 2;
	public const int parameterActionValueAttack = 3;
	public const int parameterActionValueImpact = 4;
	public const int parameterActionValueDying = 5;
	public const int parameterActionValueDead = 6;

    /// <summary>
    /// Buckets a health fraction by quarters, with the lower bound inclusive: 0.6 gives AlmostFull,
    /// exactly 0.75 gives Full, and negative values give AlmostDead.
    /// </summary>
    public static HealthStatus GetHealthStatus(float healthProgress)
    {
        if (healthProgress < 0.25f)
        {
            return HealthStatus.AlmostDead;
        }
        else if (healthProgress < 0.5f)
        {
            return HealthStatus.Half;
        }
        else if (healthProgress < 0.75f)
        {
            return HealthStatus.AlmostFull;
        }
        else
        {
            return HealthStatus.Full;
        }
    }

    public enum HealthStatus
    {
        Full,
        AlmostFull,
        Half,
        AlmostDead
    }
	#endregion
}

#endregion
