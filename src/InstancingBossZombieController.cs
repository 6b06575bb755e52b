/*
 * The boss zombie for the AnimationInstancing-driven controller. It adds a ReceiveDamage state
 * that plays a random TakeDamage_ clip and sound, holds still for receiveDamageDuration, and then
 * returns to Walk. TakeDamage enters that state after each hit.
 */
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class InstancingBossZombieController : InstancingSimpleZombieController
{
    [SerializeField] private float receiveDamageDuration = 0.5f;

    [Header("Boss sounds")]
    [SerializeField] private SoundsVariants receiveDamageVariants;

    TimeEvent receiveDamageFinishedEvent;

    public override void Init()
    {
        base.Init();

        // base.Init() has already located aniInstancing, so clips can be looked up here.
        // TakeDamage_1 must exist, since the random index runs from 0 to Length - 1.
        int[] receiveDamageAnimations = GetAnimationsByAction("TakeDamage_");

        receiveDamageFinishedEvent = new TimeEvent(receiveDamageDuration);
        stateMachine.AddState(SimpleZombieTools.Action.ReceiveDamage,
            () =>
            {
                preferSpeed = 0f;
                receiveDamageFinishedEvent.Reset();
                // The clip and the sound are chosen by two separate random draws.
                aniInstancing.PlayAnimation(receiveDamageAnimations[Random.Range(0, receiveDamageAnimations.Length)]);
                audioSource.PlayOneShot(receiveDamageVariants.Variant(Random.value));
            }, () =>
            {
                aniInstancing.playSpeed = freezing;
                if (receiveDamageFinishedEvent.Check(Time.deltaTime))
                    stateMachine.CurrentState = SimpleZombieTools.Action.Walk;
            }, null, () => IsAlive);
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        base.TakeDamage(ref damageData);
        stateMachine.CurrentState = SimpleZombieTools.Action.ReceiveDamage;
    }
}
