/*
 * Shared animator data for the dinosaur boss: the integers written to the Action parameter, a
 * walk-speed threshold and parameter names hashed once.
 */
using UnityEngine;

public static class DinosaurBossZombieTools
{
    public const int parameterActionValueIdle = 0;
    public const int parameterActionValueWalk = 1;
    public const int parameterActionValueTracking = 2;
    public const int parameterActionValueAttack = 3;
    public const int parameterActionValueDying = 4;
    public const int parameterActionValueDead = 5;
    /// <summary>
    /// Compared with the walk animation speed ratio; below it the idle pose replaces walking.
    /// </summary>
    public const float speedToTransitionToIdle = 0.01f;
    public static readonly int parameterActionHash = Animator.StringToHash("Action");
    public static readonly int parameterRotationSpeedHash = Animator.StringToHash("RotationSpeed");
    public static readonly int parameterDeathHash = Animator.StringToHash("Death");
    public static readonly int parameterStepHash = Animator.StringToHash("Step");
}
