/*
 * Animator constants for the two-headed boss: the hashed Action parameter, its integer value for
 * each state, and the speed ratio below which Run shows the idle pose.
 */
using UnityEngine;

public static class TwoheadedBossZombieTools
{
    #region Action
    public const float speedToTransitionToIdle = 0.01f;

    public static readonly int parameterActionHash = Animator.StringToHash("Action");

    public const int parameterActionValueIdle = 0;
    public const int parameterActionValueRun = 1;
    public const int parameterActionValueScream = 2;
    public const int parameterActionValueAttack = 3;
    public const int parameterActionValuePickup = 4;
    public const int parameterActionValueDying = 5;
    public const int parameterActionValueDead = 6;
	#endregion
}
