/*
 * The bomberman zombie for the AnimationInstancing-driven controller. It keeps the states from
 * InstancingSimpleZombieController but swaps in Bomberman-prefixed clips, adds a timed hit
 * reaction, and replaces Attack and Dying. TakeDamage forces the hit reaction, which returns to
 * Walk after receiveDamageDuration. Dying explodes on entry, damaging heroes in three widening
 * radii, spawning a hex wave, sound and effects, and then removing the entity and the zombie.
 */
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class InstancingBombermanZombieController : InstancingSimpleZombieController
{
    [SerializeField] private float receiveDamageDuration = 0.3f;

    [Header("Bomberman sounds")]
    [SerializeField] private SoundsVariants receiveDamageVariants;

    [Header("Explosion")]
    [SerializeField] private HexWaveConfig explosionWave;

    [SerializeField] private AudioClip[] explosionAudioClips;

    TimeEvent receiveDamageFinishedEvent;

    public override void Init()
    {
        base.Init();

        // These calls overwrite the arrays that base.Init() filled from the generic prefixes. Walk
        // and run both use the BombermanRun_ clips, so the two states differ only in preferSpeed
        // and the resulting playSpeed.
        idleAnimations = GetAnimationsByAction("BombermanIdle_");
        walkAnimations = GetAnimationsByAction("BombermanRun_");
        runAnimations = GetAnimationsByAction("BombermanRun_");
        // This array stays a local that the entry lambda captures. The random index runs from 0 to
        // Length - 1, so at least BombermanTakeDamage_1 must exist.
        int[] receiveDamageAnimations = GetAnimationsByAction("BombermanTakeDamage_");

        receiveDamageFinishedEvent = new TimeEvent(receiveDamageDuration);
        stateMachine.AddState(SimpleZombieTools.Action.ReceiveDamage,
            () =>
            {
                preferSpeed = 0f;
                receiveDamageFinishedEvent.Reset();
                // Unlike the animator-based bomberman, the clip and the sound here come from two
                // separate random draws.
                aniInstancing.PlayAnimation(receiveDamageAnimations[Random.Range(0, receiveDamageAnimations.Length)]);
                audioSource.PlayOneShot(receiveDamageVariants.Variant(Random.value));
            }, () =>
            {
                // playSpeed follows freezing every frame of the reaction, and after
                // receiveDamageDuration the zombie returns to Walk.
                aniInstancing.playSpeed = freezing;
                if (receiveDamageFinishedEvent.Check(Time.deltaTime))
                    stateMachine.CurrentState = SimpleZombieTools.Action.Walk;
            }, null, () => IsAlive);
        // Attack is registered again after base.Init(), with Kill as its only delegate and no
        // per-frame step.
        stateMachine.AddState(SimpleZombieTools.Action.Attack, Kill, null, null, null);
        stateMachine.AddState(SimpleZombieTools.Action.Dying,
            () =>
            {
                // The three damage calls share this XZ centre and Config.damage, with radii
                // attackRadius/3, 2/3 of it and all of it; for attackRadius 3 that gives 1, 2 and
                // 3.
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
                // blood all use the same point.
                Vector3 cachedTransformPosition = transform.localPosition;
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(
                    explosionAudioClips[Random.Range(0, explosionAudioClips.Length)], cachedTransformPosition);
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.Explosion03).transform
                    .position = cachedTransformPosition;
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor)
                    .transform.position = cachedTransformPosition;
                SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(cachedTransformPosition);
                SceneSingletonBehaviour<HexManager>.Instance.AddBlood(MathTools.XZ(cachedTransformPosition));

                // This Dying has no per-frame delegate, so removal and the kill count happen on
                // entry. Its final predicate holds only outside Dying and Dead.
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
        // The hit reaction is requested after base.TakeDamage has applied any health change.
        stateMachine.CurrentState = SimpleZombieTools.Action.ReceiveDamage;
    }
}
