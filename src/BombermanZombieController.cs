/*
 * Gives the animator-driven zombie from SimpleZombieController a timed hit reaction and an
 * explosive death. Init runs the base setup first, then registers ReceiveDamage, a new Attack
 * entry and a new Dying entry on the inherited stateMachine. TakeDamage switches to ReceiveDamage
 * after every hit, and that state returns to Walk once receiveDamageDuration has passed. Dying
 * does all its work on entry: layered damage to heroes, a hex wave, sound, effects and blood, and
 * then removal of the entity and the zombie.
 */
using System;
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace

public sealed class BombermanZombieController : SimpleZombieController
{
#region Inspector
    /// <summary>
    /// Length of the hit reaction in seconds. It is read only once, in Init, when the TimeEvent is
    /// built, so changing it later has no effect on that timer.
    /// </summary>
    [SerializeField] private float receiveDamageDuration = 0.3f;

    [Header("Bomberman sounds")] [SerializeField]
    private SoundsVariants receiveDamageVariants;

    [Header("Explosion")] [SerializeField] private HexWaveConfig explosionWave;

    [SerializeField] private AudioClip[] explosionAudioClips;
#endregion

    TimeEvent receiveDamageFinishedEvent;

    public override void Init()
    {
        base.Init();
        // The timer is built after base.Init() so it uses the inspector value. Each later entry
        // into ReceiveDamage resets this one timer instead of creating a new one.
        receiveDamageFinishedEvent = new TimeEvent(receiveDamageDuration);
        // ReceiveDamage is registered with an entry delegate, a per-frame delegate, a null third
        // delegate and a final predicate that returns IsAlive.
        stateMachine.AddState(SimpleZombieTools.Action.ReceiveDamage,
            () =>
            {
                preferSpeed = 0f;
                receiveDamageFinishedEvent.Reset();
                // One Random.value draw in [0,1] drives both the animator's variant blend weight
                // and the sound variant, so the animation and the sound come from the same roll.
                float variant = Random.value;
                animator.SetFloat(SimpleZombieTools.parameterVariantWeightHash, variant);
                animator.SetInteger(SimpleZombieTools.parameterActionHash, (int) SimpleZombieTools.Action.ReceiveDamage);
                audioSource.PlayOneShot(receiveDamageVariants.Variant(variant));
            }, () =>
            {
                // The animation speed follows freezing every frame, so a slow applied in the
                // middle of the reaction also slows the animation.
                animator.speed = freezing;
                ZombieEffectsTools.UpdateTintColor(meshRenderer, ref tintColor);
                // The frame delta is added to the timer. Once Check reports that the duration has
                // elapsed (0.3 s by default), the zombie goes back to Walk.
                if (receiveDamageFinishedEvent.Check(Time.deltaTime))
                    stateMachine.CurrentState = SimpleZombieTools.Action.Walk;
            }, null, () => IsAlive);
        // Attack is registered again after base.Init(), this time with Kill as its only delegate
        // and no per-frame step.
        stateMachine.AddState(SimpleZombieTools.Action.Attack, Kill, null, null, null);
        stateMachine.AddState(SimpleZombieTools.Action.Dying,
            () =>
            {
                // The centre is taken in the XZ plane. The three damage calls share this centre
                // and Config.damage but widen the radius each time: with attackRadius 3 they use
                // 1, 2 and 3.
                Vector2 position = MathTools.XZ(transform.localPosition);
                CollisionLayer heroes = CollisionLayer.Heroes;
                Tools.MakeDamage(CollisionLayer.Zombies, heroes, position,
                    Config.attackRadius / 3f, Config.damage, 0f, 0f);
                Tools.MakeDamage(CollisionLayer.Zombies, heroes, position,
                    Config.attackRadius * 2f / 3f, Config.damage, 0f, 0f);
                Tools.MakeDamage(CollisionLayer.Zombies, heroes, position,
                    Config.attackRadius, Config.damage, 0f, 0f);

                SceneSingletonBehaviour<HexManager>.Instance.CreateWave(position, ref explosionWave);
                
                // The position is read once so that the sound, both effects, the shake and the
                // blood all land on the same point.
                Vector3 cachedTransformPosition = transform.localPosition;
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(
                    explosionAudioClips[Random.Range(0, explosionAudioClips.Length)], cachedTransformPosition);
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.Explosion03).transform
                    .position = cachedTransformPosition;
                SceneSingletonBehaviour<EffectsManager>.Instance
                        .InstantiateEffect(EffectType.BloodSplatsOnTheFloor)
                        .transform.position =
                    cachedTransformPosition;
                SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(
                    cachedTransformPosition);
                SceneSingletonBehaviour<HexManager>.Instance.AddBlood(MathTools.XZ(cachedTransformPosition));

                // This Dying has no per-frame delegate, so the entity, the zombie and the kill
                // count are handled in the same frame the state is entered. The final predicate
                // holds only when the current state is neither Dying nor Dead.
                DestroyEntity();
                SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
                SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);
            }, null, null,
            () => stateMachine.CurrentState != SimpleZombieTools.Action.Dying &&
                  stateMachine.CurrentState != SimpleZombieTools.Action.Dead);
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        base.TakeDamage(ref damageData);
        // The state is set after base.TakeDamage, so the request for the hit reaction comes after
        // any health change the base call makes.
        stateMachine.CurrentState = SimpleZombieTools.Action.ReceiveDamage;
    }
}
