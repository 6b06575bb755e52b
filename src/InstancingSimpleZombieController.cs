/*
 * Drives a zombie whose animation comes from an AnimationInstancing component rather than an
 * Animator, through a StateMachine keyed by SimpleZombieTools.Action. Init finds the component,
 * builds the timers, collects the clip indices for each action by name prefix, and registers every
 * state, starting in Empty. PrepareToStart moves to Idle. From there, distance to the target moves
 * the zombie through Walk, Run and Attack. The Health setter sends it to Dying at zero or below,
 * and Dying leads to Dead, where it dissolves and is handed to ZombiesManager. Update applies
 * damage over time and then advances the state machine each frame.
 */
using System;
using System.Collections.Generic;
using AniInstancing;
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

public class InstancingSimpleZombieController : BaseZombieController
{
#region Inspector
    [Header("Duration settings")]
    [SerializeField] private float deathDuration = 0.2f;

    [SerializeField] private float attackDuration = 0.15f;

    [SerializeField] private float attackFinishDuration = 0.6f;
#endregion

    /// <summary>
    /// Derived controllers register extra states on this after calling base.Init().
    /// </summary>
    protected StateMachine<SimpleZombieTools.Action> stateMachine;
    protected TimeEvent deathEvent;
    /// <summary>
    /// Both deathFinishEvent and disappearEvent are fixed at 5 s, unlike the inspector-set
    /// durations.
    /// </summary>
    protected TimeEvent deathFinishEvent;
    protected TimeEvent disappearEvent;
    protected TimeEvent attackEvent;
    protected TimeEvent attackFinishEvent;

    protected AniInstancing.AnimationInstancing aniInstancing;
    /// <summary>
    /// Records which looping clip Walk or Run last cross-faded, so the same clip is not restarted
    /// every frame. It is set to Empty on entry to force a fresh fade.
    /// </summary>
    protected SimpleZombieTools.Action currentAnimationType;

    /// <summary>
    /// Each array holds clip indices found by GetAnimationsByAction. Every state picks one of them
    /// at random, so each array needs at least one entry.
    /// </summary>
    protected int[] idleAnimations;
    protected int[] walkAnimations;
    protected int[] runAnimations;
    protected int[] attackAnimations;
    protected int[] dyingAnimations;

    public override void Init()
    {
        base.Init();
        // This must run before the GetAnimationsByAction calls below, which query this component.
        aniInstancing = GetComponentInChildren<AnimationInstancing>();

        deathEvent = new TimeEvent(deathDuration);
        deathFinishEvent = new TimeEvent(5f);
        disappearEvent = new TimeEvent(5f);
        attackEvent = new TimeEvent(attackDuration);
        attackFinishEvent = new TimeEvent(attackFinishDuration);

        idleAnimations = GetAnimationsByAction("Idle_");
        walkAnimations = GetAnimationsByAction("Walk_");
        runAnimations = GetAnimationsByAction("Run_");
        attackAnimations = GetAnimationsByAction("Attack_");
        dyingAnimations = GetAnimationsByAction("Dying_");

        stateMachine = new StateMachine<SimpleZombieTools.Action>();
        // Empty has no delegates. It is the resting state between uses of the controller.
        stateMachine.AddState(SimpleZombieTools.Action.Empty, null, null, null, null);
        // ForceIdle switches to an idle clip at once, with no cross-fade. It never leaves by
        // itself; EnableForceIdleState(false) moves it to Idle.
        stateMachine.AddState(SimpleZombieTools.Action.ForceIdle,
            () =>
            {
                preferSpeed = 0f;
                aniInstancing.PlayAnimation(idleAnimations[Random.Range(0, idleAnimations.Length)]);
            }, () => { aniInstancing.playSpeed = freezing; });
        stateMachine.AddState(SimpleZombieTools.Action.Idle,
            () =>
            {
                preferSpeed = 0f;
                aniInstancing.CrossFade(idleAnimations[Random.Range(0, idleAnimations.Length)], 0.2f);
            }, () =>
            {
                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                aniInstancing.playSpeed = freezing;
                // Both sides of the comparison are squared distances, so no square root is needed.
                if (distanceToTargetSqr < Config.TargetDetectDistanceSqrToWalk)
                    stateMachine.CurrentState = SimpleZombieTools.Action.Walk;
            });
        stateMachine.AddState(SimpleZombieTools.Action.Walk,
            () =>
            {
                preferSpeed = Config.walkSpeed;
                currentAnimationType = SimpleZombieTools.Action.Empty;
            },
            () =>
            {
                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                // This is the ratio of actual to intended speed, scaled by freezing. For example,
                // speed 0.75, preferSpeed 1.5 and freezing 1 give a playSpeed of 0.5.
                float playSpeed = speed / preferSpeed * freezing;
                
                // A visible target triggers running at TargetDetectDistanceSqrToRun, a hidden one
                // at InvisibleTargetDetectDistanceSqrToRun.
                if (distanceToTargetSqr < (ableSee ? Config.TargetDetectDistanceSqrToRun : Config.InvisibleTargetDetectDistanceSqrToRun))
                    stateMachine.CurrentState = SimpleZombieTools.Action.Run;
                else if (playSpeed < 0.01f)
                {
                    aniInstancing.playSpeed = freezing;
                    if (currentAnimationType != SimpleZombieTools.Action.Idle)
                    {
                        aniInstancing.CrossFade(idleAnimations[Random.Range(0, idleAnimations.Length)], 0.2f);
                        currentAnimationType = SimpleZombieTools.Action.Idle;
                    }
                }
                else
                {
                    aniInstancing.playSpeed = playSpeed;
                    if (currentAnimationType != SimpleZombieTools.Action.Walk)
                    {
                        aniInstancing.CrossFade(walkAnimations[Random.Range(0, walkAnimations.Length)], 0.2f);
                        currentAnimationType = SimpleZombieTools.Action.Walk;
                    }
                }
            });
        stateMachine.AddState(SimpleZombieTools.Action.Run,
            () =>
            {
                preferSpeed = Config.runSpeed;
                currentAnimationType = SimpleZombieTools.Action.Empty;
            },
            () =>
            {
                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                float playSpeed = speed / preferSpeed * freezing;

                // Run hands over to Attack once the target is strictly inside AttackDistanceSqr.
                if (distanceToTargetSqr < Config.AttackDistanceSqr)
                    stateMachine.CurrentState = SimpleZombieTools.Action.Attack;
                else if (playSpeed < 0.01f)
                {
                    aniInstancing.playSpeed = freezing;
                    if (currentAnimationType != SimpleZombieTools.Action.Idle)
                    {
                        aniInstancing.CrossFade(idleAnimations[Random.Range(0, idleAnimations.Length)], 0.2f);
                        currentAnimationType = SimpleZombieTools.Action.Idle;
                    }
                }
                else
                {
                    aniInstancing.playSpeed = playSpeed;
                    if (currentAnimationType != SimpleZombieTools.Action.Run)
                    {
                        aniInstancing.CrossFade(runAnimations[Random.Range(0, runAnimations.Length)], 0.2f);
                        currentAnimationType = SimpleZombieTools.Action.Run;
                    }
                }
            });
        stateMachine.AddState(SimpleZombieTools.Action.Attack,
            () =>
            {
                // The random value chooses the sound variant, while the clip index comes from a
                // separate draw.
                float attackVariant = Random.value;
                preferSpeed = 0f;
                attackEvent.Reset();
                attackFinishEvent.Reset();
                // playSpeed is set to 1 here and never touched by Attack's per-frame delegate, so
                // freezing does not slow the attack animation.
                aniInstancing.playSpeed = 1f;
                aniInstancing.CrossFade(attackAnimations[Random.Range(0, attackAnimations.Length)], 0.2f);
                audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip(attackVariant));
            }, () =>
            {
                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                // Damage is tied to attackEvent, which fires after attackDuration (0.15 s by
                // default), not on entry.
                if (attackEvent.Check(Time.deltaTime))
                {
                    // The reach is the attack distance plus a margin, and it is squared to compare
                    // with distanceToTargetSqr. For example, 1.5 + 0.5 = 2 gives 4.
                    float distanceToMakeDamage = Config.attackDistance + Config.distanceToMakeDamage;
                    if (distanceToTargetSqr < distanceToMakeDamage * distanceToMakeDamage)
                    {
                        SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem.GetEntityData(Entity, out ZombieEntityInitData initData);

                        // The hit is centred attackDistance ahead of the entity along its heading,
                        // using the position and heading read from ZombiesSystem. It affects every
                        // layer except zombies.
                        Tools.MakeDamage(CollisionLayer.Zombies, CollisionLayer.AllEexcludeZombies,
                            initData.position + initData.heading * Config.attackDistance,
                            Config.attackRadius, Config.damage, 0f, 0f);
                        // Self-damage goes through the Health setter, so a hot-tempered zombie can
                        // send itself to Dying here.
                        if (HotTempered)
                            Health -= Config.hotTemperedDamage;
                    }
                }

                // When attackFinishEvent fires, the zombie attacks again if the target is within
                // AttackDistanceSqr (inclusive), or otherwise runs after it.
                if (attackFinishEvent.Check(Time.deltaTime))
                    stateMachine.CurrentState = distanceToTargetSqr <= Config.AttackDistanceSqr ? SimpleZombieTools.Action.Attack : SimpleZombieTools.Action.Run;
            });
        stateMachine.AddState(SimpleZombieTools.Action.Dying,
            () =>
            {
                preferSpeed = 0f;
                deathEvent.Reset();
                deathFinishEvent.Reset();
                // The dying clip plays at normal rate whatever the freezing value is.
                aniInstancing.playSpeed = 1f;
                aniInstancing.CrossFade(dyingAnimations[Random.Range(0, dyingAnimations.Length)], 0.2f);
                Vector3 position = transform.position;
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodExplosion).transform.position = position;
                SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.BloodSplatsOnTheFloor).transform.position = position;
                audioSource.PlayOneShot(soundConfig.DeathAudioClip);
                // The entity is destroyed on entry, while the controller stays to play out the
                // death animation.
                DestroyEntity();

                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                SceneSingletonBehaviour<GameStatisticManager>.Instance.AddKilledZombies(Config.type, 1);

                // A zombie that is not visible skips the death animation and moves straight to
                // Dead.
                if (!aniInstancing.visible)
                    stateMachine.CurrentState = SimpleZombieTools.Action.Dead;
            },
            () =>
            {
                ZombieEffectsTools.UpdateTintColor(aniInstancing, ref tintColor);
                // When deathEvent fires after deathDuration, blood is added at the body's position
                // and the fall sound plays.
                if (deathEvent.Check(Time.deltaTime))
                {
                    Vector3 position = transform.position;
                    SceneSingletonBehaviour<HexManager>.Instance.AddBlood(MathTools.XZ(position));
                    audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
                }

                // Dead follows after the fixed 5 s, whether or not the fall step above has run.
                if (deathFinishEvent.Check(Time.deltaTime))
                    stateMachine.CurrentState = SimpleZombieTools.Action.Dead;
            }, null,
            () => stateMachine.CurrentState != SimpleZombieTools.Action.Dying && stateMachine.CurrentState != SimpleZombieTools.Action.Dead);
        // Dead's final predicate holds only while the current state is Dying. The Dying predicate
        // above holds only outside Dying and Dead.
        stateMachine.AddState(SimpleZombieTools.Action.Dead,
            () =>
            {
                preferSpeed = 0f;
                aniInstancing.playSpeed = 1f;
                disappearEvent.Reset();
                // For an invisible zombie the timer is marked finished, so the next frame goes
                // straight to DestroyZombie without dissolving.
                if (!aniInstancing.visible)
                    disappearEvent.Finish();
            },
            () =>
            {
                if (disappearEvent.Check(Time.deltaTime))
                    SceneSingletonBehaviour<ZombiesManager>.Instance.DestroyZombie(this);
                else
                    ZombieEffectsTools.SetDissolve(aniInstancing, disappearEvent.Progress);
            }, null,
            () => stateMachine.CurrentState == SimpleZombieTools.Action.Dying);
        // The machine starts in Empty, and PrepareToStart moves it to Idle.
        stateMachine.CurrentState = SimpleZombieTools.Action.Empty;
    }

    public override void PrepareToStart(Vector2 position, ZombieConfig config)
    {
        base.PrepareToStart(position, config);
        // The tint and dissolve are cleared because an earlier Dead state may have left them set.
        ZombieEffectsTools.ResetTintColor(aniInstancing, ref tintColor);
        ZombieEffectsTools.SetDissolve(aniInstancing, 0f);
        stateMachine.CurrentState = SimpleZombieTools.Action.Idle;
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();
        // The state is set to Empty before Stop, so no further state delegates drive the animation
        // once it is stopped.
        stateMachine.CurrentState = SimpleZombieTools.Action.Empty;
        aniInstancing.Stop();
    }

    public override float Health
    {
        get => hp;
        protected set
        {
            hp = value;
            // Every write of zero or less requests Dying, including repeated ones while the zombie
            // is already dying or dead.
            if (hp <= 0f)
                stateMachine.CurrentState = SimpleZombieTools.Action.Dying;
        }
    }

    public override void EnableForceIdleState(bool enable)
    {
        base.EnableForceIdleState(enable);
        stateMachine.CurrentState = enable ? SimpleZombieTools.Action.ForceIdle : SimpleZombieTools.Action.Idle;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // A zero delta, as when paused, skips both the damage over time and the state update.
        if (deltaTime == 0f)
            return;
        if (damagePerSec != 0f && IsAlive)
            Health -= damagePerSec * deltaTime;
        
        stateMachine.Update();
    }

    /// <summary>
    /// Collects the indices of clips named with the prefix and 1, 2, 3 and so on. The scan stops at
    /// the first name with no clip. If Walk_1 and Walk_2 exist but Walk_3 does not, the result is
    /// two indices, and a gap hides any later numbers. When the prefix_1 clip is missing, the array
    /// is empty.
    /// </summary>
    protected int[] GetAnimationsByAction(string action)
    {
        List<int> animationsArray = new List<int>();
        for(int i = 1;; ++i)
        {
            int animationIndex = aniInstancing.GetAnimationIndex($"{action}{i}");
            if (animationIndex < 0)
                break;
            animationsArray.Add(animationIndex);
        }

        return animationsArray.ToArray();
    }
}
