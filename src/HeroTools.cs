/*
 * Holds shared Animator parameter hashes and a set of integer action codes, so callers never hash
 * the parameter names at runtime.
 */
using UnityEngine;

public static class HeroTools {
    #region PUBLIC FIELDS

    /// <summary>
    /// Six distinct codes, 0 to 5, one per named action.
    /// </summary>
    public const int parameterActionValueIdle = 0;
    public const int parameterActionValueAim = 1;
    public const int parameterActionValueShoot = 2;
    public const int parameterActionValueReload = 3;
    public const int parameterActionValueMelee = 4;
    public const int parameterActionValueDead = 5;

    /// <summary>
    /// StringToHash runs once, when the class is first used; the resulting ints go to the Animator
    /// setter overloads that take an id.
    /// </summary>
    public static readonly int parameterIsRunHash = Animator.StringToHash("IsRun");

    public static readonly int parameterActionHash = Animator.StringToHash("Action");

    public static readonly int parameterWeaponHash = Animator.StringToHash("Weapon");

    public static readonly int parameterTorsoRotationHash = Animator.StringToHash("TorsoRotation");

    public static readonly int parameterMoveSpeedHash = Animator.StringToHash("MoveSpeed");

    #endregion
}
