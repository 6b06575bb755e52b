/*
 * Holds the animator parameter hashes and the integer action values the flying boss controller
 * writes to its Animator, plus a helper that buckets a health fraction into four bands.
 */
using UnityEngine;

public static class FlyingBossZombieTools
{
    public static readonly int parameterActionHash = Animator.StringToHash("Action");
    public static readonly int parameterAttackHash = Animator.StringToHash("Attack");

    
    public const float speedToTransitionToIdle = 0.01f;
    
    public const int parameterActionValueIdle = 0;
    public const int parameterActionValueAttack = 1;
    public const int parameterActionValueShieldBreak = 2;
    public const int parameterActionValueDying = 3;
    public const int parameterActionValueDead = 4;
    

    
    public enum HealthStatus
    {
        Full, AlmostFull, Half, AlmostDead
    }
    
    /// <summary>
    /// Lower bounds are inclusive, so 0.5 returns AlmostFull and 0.25 returns Half; negative values
    /// give AlmostDead.
    /// </summary>
    public static HealthStatus GetHealthStatus(float healthProgress)
    {
        if (healthProgress < 0.25f) return HealthStatus.AlmostDead;
        if (healthProgress < 0.50f) return HealthStatus.Half;
        if (healthProgress < 0.75f) return HealthStatus.AlmostFull;
        return HealthStatus.Full;
    }
}
