/*
 * Adds a timed hit reaction to the animator-driven boss built on SimpleZombieController. Init
 * registers ReceiveDamage, which stops movement, plays a randomly weighted animation with a
 * matching sound, and returns to Walk after receiveDamageDuration. TakeDamage enters that state
 * after each hit.
 */
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class BossZombieController : SimpleZombieController
{
#region Inspector
    /// <summary>
    /// Half a second by default, compared with 0.3 s for the bomberman. It is read only in Init.
    /// </summary>
    [SerializeField] private float receiveDamageDuration = 0.5f;

    [Header("Boss sounds")] [SerializeField]
    private SoundsVariants receiveDamageVariants;
#endregion

    TimeEvent receiveDamageFinishedEvent;

    public override void Init()
    {
        base.Init();
        receiveDamageFinishedEvent = new TimeEvent(receiveDamageDuration);
        stateMachine.AddState(SimpleZombieTools.Action.ReceiveDamage,
            () =>
            {
                preferSpeed = 0f;
                receiveDamageFinishedEvent.Reset();
                // The same random value picks both the blend weight and the sound variant, so the
                // two stay paired.
                float variant = Random.value;
                animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, variant);
                animator.SetInteger(SimpleZombieTools.parameterActionHash, (int) SimpleZombieTools.Action.ReceiveDamage);
                audioSource.PlayOneShot(receiveDamageVariants.Variant(variant));
            }, () =>
            {
                animator.speed = freezing;
                ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
                // The frame delta is fed to the timer until the duration elapses; then the boss
                // goes back to Walk.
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
