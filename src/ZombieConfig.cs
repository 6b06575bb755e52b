/*
 * Holds the tuning values for one kind of zombie, copied by value into a controller by
 * PrepareToStart. Each Sqr property squares its distance so callers can compare it with squared
 * distances without taking a square root; for example, attackDistance 3 gives AttackDistanceSqr 9.
 */
using System;
using UnityEngine;

[Serializable]
public struct ZombieConfig
{
    [Header("Hp")]

    public float maxHp;

    [Header("Attack")]

    public float damage;
    public float attackDistance;
    public float AttackDistanceSqr { get { return attackDistance * attackDistance; } }
    public float attackRadius;
    public float distanceToMakeDamage;
    public float hotTemperedDamage;

    [Header("Speed")]

    public float walkSpeed;
    public float runSpeed;

    [Header("Radius")]

    public float radius;

    [Header("Target detection distance")]

    public float targetDetectDistanceToWalk;
    public float TargetDetectDistanceSqrToWalk { get { return targetDetectDistanceToWalk * targetDetectDistanceToWalk; } }
    public float targetDetectDistanceToRun;
    public float TargetDetectDistanceSqrToRun { get { return targetDetectDistanceToRun * targetDetectDistanceToRun; } }
    public float invisibleTargetDetectDistanceToRun;
    public float InvisibleTargetDetectDistanceSqrToRun { get { return invisibleTargetDetectDistanceToRun * invisibleTargetDetectDistanceToRun; } }

    /// <summary>
    /// BaseZombieController.GetCollisionLayer reads this type to choose the zombie's collision
    /// layer.
    /// </summary>
    [Header("Type")]

    public ZombieType type;
}
