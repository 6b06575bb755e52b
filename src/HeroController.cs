/*
 * Drives one player hero in the arena. A HeroAction state machine, ticked by UpdateState each
 * frame, moves it through idle, aiming, shooting, reloading, melee, resurrecting a teammate, dying
 * and death. Most gameplay modifiers live in the serialized heroStateInfo and weaponStateInfo, and
 * many properties here read or write those fields directly. Init must run once before anything
 * else, because it builds the state machine and achievement wrappers. PrepareToStart then
 * registers the live entity with the heroes system and resets all modifiers, and PrepareToFinish
 * removes both entities and the weapon. Dying moves the hero from HeroesSystem to
 * DeadHeroesSystem, and Resurrect moves it back.
 */
using System;
using CustomAttributes;
using TiltFive;
using VELTENOR.Entities;
using UnityEngine;

[SelectionBase]
[DisallowMultipleComponent]
public class HeroController : MonoBehaviour, ICreature, IWeaponOwner, IPoolElement<Vector2>
{
    /// <summary>
    /// Compared with AimDirection.sqrMagnitude, so the stick must pass a length of about 0.316 to
    /// fire; for example, an aim of (0.3, 0) gives 0.09 and is treated as too weak.
    /// </summary>
    protected const float minAimDirectionSqrMagnitude = 0.1f;
    /// <summary>
    /// After any damage feedback, poison alone cannot trigger the hit effect, sound and vibration
    /// again for this many seconds; direct hits are not throttled.
    /// </summary>
    protected const float poisonEffectCooldownDuration = 0.5f;

    /// <summary>
    /// Looked up by type in SetEffectActive and IsEffectActive, which index with the FindIndex
    /// result, so every type those calls use needs an entry here.
    /// </summary>
    [Header("Effects")]
    [SerializeField]
    [Expand(true, false, new string[] { "type", "effect" })]
    private HeroEffect[] effects;

    /// <summary>
    /// The Skin setter shows only the entry whose type matches and takes its Animator, so each skin
    /// object needs an Animator among its children.
    /// </summary>
    [SerializeField]
    [Expand(true, false, new string[] { "type", "skin" })]
    private HeroSkin[] skins;

    [Header("Configs")]
    [SerializeField]
    public HeroConfig config;

    [SerializeField]
    public HeroSoundsConfig soundConfig;

    /// <summary>
    /// Holds every per-hero modifier that the properties below expose; ResetStateInfo restores it
    /// to defaults.
    /// </summary>
    [Header("State info")]
    [SerializeField]
    protected HeroStateInfo heroStateInfo;

    /// <summary>
    /// Passed to WeaponsManager when a weapon is created, and read directly for rainbow
    /// projectiles; PrepareToStart resets it and sets its layers.
    /// </summary>
    [SerializeField]
    protected WeaponStateInfo weaponStateInfo;

    protected StateMachine<HeroAction> stateMachine;
    protected Animator animator;
    protected AudioSource audioSource;
    protected WeaponController weapon;
    protected Entity Entity { get; set; }
    protected Entity DeadEntity { get; set; }
    protected HeroSkinType skin;
    /// <summary>
    /// Seconds since the current state started; both StartState helpers zero it, and Resurrecting
    /// compares it with config.ResurrectDuration.
    /// </summary>
    protected float stateTime;
    protected float poisonEffectCooldownTime;
    /// <summary>
    /// These curve events are bound to the current animator by UpdateEvents, so they are rebuilt on
    /// every skin change.
    /// </summary>
    private CurveEvent stepEvent;
    private CurveEvent stepClothEvent;
    private CurveEvent deathEvent;
    private CurveEvent attackEvent;
    private CurveEvent attackFinishedEvent;
    /// <summary>
    /// Pacifist progress accumulates seconds in UpdateState and is zeroed on each shot;
    /// sword-master progress counts melee hits.
    /// </summary>
    private AchievementWrapper pacifistAchievement;
    private AchievementWrapper swordMasterAchievement;

    /// <summary>
    /// Offset by one from PlayerIndex, so player 0 maps to enum value 1, and the -1 set by Init
    /// maps to 0.
    /// </summary>
    protected TiltFive.PlayerIndex t5PlayerIndex => (TiltFive.PlayerIndex)(PlayerIndex + 1);

    #region IHeroController
    public HeroConfig Config => config;
    public HeroStateInfo HeroStateInfo => heroStateInfo;
    public HeroAction CurrentAction { get => stateMachine.CurrentState; set => stateMachine.CurrentState = value; }
    public Vector2 MoveDirection { get; set; }
    public Vector2 AimDirection { get; set; }
    public float Speed { get; set; }
    public int PlayerIndex { get; set; }
    public bool IsActionWithInteraction { get; protected set; }
    /// <summary>
    /// An unarmed hero counts as 1, and the value scales the animator's move speed in
    /// UpdateAnimation.
    /// </summary>
    public float WeaponSpeedMultiplier => weapon != null ? weapon.WeaponSpeedMultiplier : 1;

    /// <summary>
    /// Per-frame tick; the state machine updates last, so its handlers see this frame's regen,
    /// damage, bloody-bullet refill and advanced stateTime.
    /// </summary>
    public virtual void UpdateState(float deltaTime)
    {
        pacifistAchievement.Progress += deltaTime;
        // Regen goes through the Hp setter, so it is clamped and ignored while the hero is dead.
        if (HpRegen != 0.0f && heroStateInfo.hp < heroStateInfo.maxHp)
             Hp += deltaTime * HpRegen;
        if (poisonEffectCooldownTime > 0) poisonEffectCooldownTime -= deltaTime;
        // While DeadlyTouch is on, zombies in a fixed radius around the hero are damaged every
        // frame, and the Shooting and Reload guards block firing.
        if (DeadlyTouch)
            Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.AllZombies, transform.localPosition.XZ(), 3, 3500 * 3, 0, 0);
        UpdateAnimation();
        UpdateBloodyBullets();
        stateTime += deltaTime;
        stateMachine.Update();
    }

    public bool IsWeaponTimed { get; private set; }

    public WeaponController GetWeapon() => weapon;

    /// <summary>
    /// Always replaces the weapon instead of reusing it, then writes the type to the animator's
    /// weapon parameter even for None; the Skin setter calls this with the current type, which also
    /// resets IsWeaponTimed to false.
    /// </summary>
    public void SetWeapon(WeaponType type, bool timed = false)
    {
        if (weapon != null)
        {
            SceneSingletonBehaviour<WeaponsManager>.Instance.DestroyWeapon(weapon);
            weapon = null;
        }

        // Aiming, Aimed, Shooting and Reload handlers dereference weapon without checks, so a
        // living hero is returned to Idle before a new weapon appears or the slot stays empty.
        if (IsAlive && stateMachine.CurrentState != HeroAction.Idle)
            stateMachine.CurrentState = HeroAction.Idle;

        if (type != WeaponType.None)
        {
            weapon = SceneSingletonBehaviour<WeaponsManager>.Instance.InstantiateWeapon(type, weaponStateInfo);
            // The socket is searched under the animator's transform, so it must belong to the
            // active skin; when it is missing, the weapon hangs on the hero root.
            Transform weaponSocket = animator.transform.Find(weapon.SocketName);
            if (weaponSocket == null)
            {
                weaponSocket = transform;
                Debug.LogWarning("Socket not found" + weapon.SocketName);
            }
            weapon.transform.SetParent(weaponSocket, false);
            IsWeaponTimed = timed;

            SceneSingletonBehaviour<GameStatisticManager>.Instance.SetCurrentWeapon(this, type);
        }
        else
        {
            IsWeaponTimed = false;
        }

        animator.SetInteger(HeroTools.parameterWeaponHash, (int)type);
    }

    /// <summary>
    /// The first call requests the Reload state, whose guard needs Idle, Aimed or Resurrecting and
    /// a weapon. Later presses during a reload add a fixed 0.05 s when ReloadingBoost is on; with a
    /// 2 s reload, each press adds 0.025 progress.
    /// </summary>
    public void Reload()
    {
        if (stateMachine.CurrentState != HeroAction.Reload && BloodyBulletsReload == false)
        {
            stateMachine.CurrentState = HeroAction.Reload;
        }
        else if (ReloadingBoost)
        {
            var addSeconds = 0.05f;
            weapon.ReloadingProgress += addSeconds / weapon.ReloadingDuration;
        }
    }

    public bool ResurrectEnabled { get; set; }

    /// <summary>
    /// Returns the nearest other dead player hero by squared ground distance, or null when none.
    /// Resurrecting calls it in onStart, onUpdate and onStop, so the target can change if heroes
    /// move or die meanwhile.
    /// </summary>
    public HeroController GetHeroToResurrect()
    {
        float minSqrDistance = float.MaxValue;
        HeroController resultHero = null;
        foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.DeadPlayerHeroes)
        {
            if (hero != this)
            {
                float sqrDistance = (transform.localPosition.XZ() - hero.transform.localPosition.XZ()).sqrMagnitude;
                if (sqrDistance < minSqrDistance)
                {
                    resultHero = hero;
                    minSqrDistance = sqrDistance;
                }
            }
        }

        return resultHero;
    }

    public WeaponStateInfo WeaponStateInfo => weaponStateInfo;

    public float GetRangedDamageMultiplier(string key) => weaponStateInfo.GetDamageMultiplier(key);

    public void SetRangedDamageMultiplier(string key, float value) => weaponStateInfo.SetDamageMultiplier(key, value);

    public float GetRangedDamageMultipliers() => weaponStateInfo.GetDamageMultipliers();

    public float RangedShootingCooldownMultiplier { get => weaponStateInfo.shootingCooldownMultiplier; set => weaponStateInfo.shootingCooldownMultiplier = value; }

    public float ReloadingTimeMultiplier { get => weaponStateInfo.reloadingTimeMultiplier; set => weaponStateInfo.reloadingTimeMultiplier = value; }

    /// <summary>
    /// Keeps the count of missing bullets the same across a change: MagazineSize is read before and
    /// after the multiplier changes and the difference is added, so 4 of 10 bullets become 9 of 15.
    /// </summary>
    public float MagazineSizeMultiplier
    {
        get => weaponStateInfo.magazineSizeMultiplier;
        set
        {
            // Unity's object bool check, which is also false for a destroyed weapon.
            if (weapon)
            {
                int originalMagazineSize = weapon.MagazineSize;
                weaponStateInfo.magazineSizeMultiplier = value;
                weapon.MagazineBullets += weapon.MagazineSize - originalMagazineSize;
            }
            else
            {
                weaponStateInfo.magazineSizeMultiplier = value;
            }
        }
    }

    #endregion

    #region Effects
    /// <summary>
    /// Init calls this before the state machine exists, which works only because weapon is still
    /// null then, so the Skin assignment at the end does not reach SetWeapon.
    /// </summary>
    protected void ResetStateInfo()
    {
        heroStateInfo.speedMultipliers.Clear();
        heroStateInfo.maxHp = config.DefaultMaxHp;
        heroStateInfo.maxArmor = config.DefaultMaxArmor;
        heroStateInfo.movingEnabled = true;
        heroStateInfo.aimingEnabled = true;
        heroStateInfo.polymorphicEnambled = false;
        // Set after maxHp so the hero starts at full default health.
        heroStateInfo.hp = heroStateInfo.maxHp;
        heroStateInfo.hpRegen = 0;
        heroStateInfo.armor = 0;
        heroStateInfo.armorEnabled = true;
        heroStateInfo.meleeDamageMultiplier = 1;
        heroStateInfo.enemyDamageMultiplier = 1;
        heroStateInfo.bloodyBullets = false;
        heroStateInfo.untouchable = false;
        heroStateInfo.minesweeper = false;
        heroStateInfo.rainbowBlast = false;
        heroStateInfo.arsenalUnlocked = false;
        heroStateInfo.deadlyTouch = false;
        heroStateInfo.rambo = false;
        heroStateInfo.reloadingBoost = false;
        heroStateInfo.deathExplosion = false;
        heroStateInfo.dodgeChance = 0;
        heroStateInfo.perAttackDeathChance = 0;
        heroStateInfo.revive = false;
        heroStateInfo.noclip = false;
        heroStateInfo.priority = ZombieTargetPriority.Normal;
        heroStateInfo.flipSticks = false;
        heroStateInfo.flipControls = false;
        Skin = HeroSkinType.Base;
    }

    public bool MovingEnabled { get => heroStateInfo.movingEnabled; set => heroStateInfo.movingEnabled = value; }
    public bool AimingEnabled { get => heroStateInfo.aimingEnabled; set => heroStateInfo.aimingEnabled = value; }
    public bool PolymorphicEnambled { get => heroStateInfo.polymorphicEnambled; set => heroStateInfo.polymorphicEnambled = value; }
    public float MaxHp { get => heroStateInfo.maxHp; set => heroStateInfo.maxHp = value; }
    public float HpRegen { get => heroStateInfo.hpRegen; set => heroStateInfo.hpRegen = value; }

    /// <summary>
    /// The getter reports health plus armor while armor is enabled. The setter ignores dead heroes,
    /// and with Untouchable it ignores any value not above current hp plus armor, so only healing
    /// passes. Reaching zero requests Dying.
    /// </summary>
    public float Hp
    {
        get => heroStateInfo.armorEnabled ? heroStateInfo.hp + heroStateInfo.armor : heroStateInfo.hp;
        set
        {
            if (!IsAlive) return;
            if (heroStateInfo.untouchable && value <= heroStateInfo.hp + heroStateInfo.armor) return;

            heroStateInfo.hp = Mathf.Clamp(value, 0, heroStateInfo.maxHp);
            if (heroStateInfo.armorEnabled)
            {
                // Armor is whatever the value exceeds maxHp by; with maxHp 100 and maxArmor 50,
                // setting 130 gives hp 100 and armor 30, and setting 80 gives hp 80 and armor 0.
                heroStateInfo.armor = Mathf.Clamp(value - heroStateInfo.maxHp, 0, heroStateInfo.maxArmor);
            }
            if (heroStateInfo.hp <= 0)
            {
                heroStateInfo.hp = 0;
                stateMachine.CurrentState = HeroAction.Dying;
            }
        }
    }
    /// <summary>
    /// Turning armor off discards the stored armor, so turning it back on starts from zero.
    /// </summary>
    public bool ArmorEnabled { get => heroStateInfo.armorEnabled; set { heroStateInfo.armorEnabled = value; if (!heroStateInfo.armorEnabled) heroStateInfo.armor = 0; } }

    public float Armor => heroStateInfo.armor;
    public float MaxArmor { get => heroStateInfo.maxArmor; set => heroStateInfo.maxArmor = value; }

    /// <summary>
    /// A key that was never set counts as a neutral 1.
    /// </summary>
    public float GetSpeedMultiplier(string key) => heroStateInfo.speedMultipliers.TryGetValue(key, out var value) ? value : 1;
    public void SetSpeedMultiplier(string key, float value) => heroStateInfo.speedMultipliers[key] = value;

    /// <summary>
    /// Clamps the product to the range from zero to config.MaxSpeedMultiplier; multipliers 0.5 and
    /// 3 give 1.5, which becomes 1.2 if the config maximum is 1.2.
    /// </summary>
    public float GetNormalizedSpeedMultipliers()
    {
        return Mathf.Clamp(GetSpeedMultipliers(), 0, config.MaxSpeedMultiplier);
    }

    /// <summary>
    /// Multiplies every stored multiplier, starting from 1, so an empty dictionary gives 1.
    /// </summary>
    public float GetSpeedMultipliers()
    {
        float result = 1;

        foreach (var multiplier in heroStateInfo.speedMultipliers.Values)
        {
            result *= multiplier;
        }

        return result;
    }

    public float MeleeDamageMultiplier { get => heroStateInfo.meleeDamageMultiplier; set => heroStateInfo.meleeDamageMultiplier = value; }
    public float EnemyDamageMultiplier { get => heroStateInfo.enemyDamageMultiplier; set => heroStateInfo.enemyDamageMultiplier = value; }
    public float BulletsFreezing { get => weaponStateInfo.freezing; set => weaponStateInfo.freezing = value; }
    public float BulletsPoison { get => weaponStateInfo.poison; set => weaponStateInfo.poison = value; }
    public bool PiercingBullets { get => weaponStateInfo.piercing; set => weaponStateInfo.piercing = value; }
    public bool BloodyBullets { get => heroStateInfo.bloodyBullets; set => heroStateInfo.bloodyBullets = value; }
    public bool DeadlyTouch { get => heroStateInfo.deadlyTouch; set => heroStateInfo.deadlyTouch = value; }
    public bool Untouchable { get => heroStateInfo.untouchable; set => heroStateInfo.untouchable = value; }
    public bool Minesweeper { get => heroStateInfo.minesweeper; set => heroStateInfo.minesweeper = value; }
    public bool ArsenalUnlocked { get => heroStateInfo.arsenalUnlocked; set => heroStateInfo.arsenalUnlocked = value; }

    public bool Rambo
    {
        get => heroStateInfo.rambo;
        // The assignment expression stores the flag and then sets bulletsPerShoot to 0 when on or
        // 1 when off; the BloodyBulletsReload setter writes the same field, so whichever runs
        // later decides it.
        set => weaponStateInfo.bulletsPerShoot = (heroStateInfo.rambo = value) ? 0 : 1;
    }
    public bool ReloadingBoost { get => heroStateInfo.reloadingBoost; set => heroStateInfo.reloadingBoost = value; }

    public bool DeathExplosion
    {
        get => heroStateInfo.deathExplosion;
        set => heroStateInfo.deathExplosion = value;
    }

    public float DodgeChance { get => heroStateInfo.dodgeChance; set => heroStateInfo.dodgeChance = value; }
    public float PerAttackDeathChance { get => heroStateInfo.perAttackDeathChance; set => heroStateInfo.perAttackDeathChance = value; }

    public bool Revive { get => heroStateInfo.revive; set => heroStateInfo.revive = value; }
    public bool Noclip { get => heroStateInfo.noclip; set => heroStateInfo.noclip = value; }
    /// <summary>
    /// Tank is a view of the zombie target priority: true means Hight and false means Normal.
    /// </summary>
    public bool Tank { get => heroStateInfo.priority == ZombieTargetPriority.Hight;set => heroStateInfo.priority = value ? ZombieTargetPriority.Hight : ZombieTargetPriority.Normal; }
    public bool FlipSticks { get => heroStateInfo.flipSticks; set => heroStateInfo.flipSticks = value; }
    public bool FlipControls { get => heroStateInfo.flipControls; set => heroStateInfo.flipControls = value; }

    public virtual ZombieTargetPriority Priority => heroStateInfo.priority;

    public bool RainbowBlast { get => heroStateInfo.rainbowBlast; set => heroStateInfo.rainbowBlast = value; }
    #endregion

    /// <summary>
    /// Starting with an empty delegate lets the states invoke these without null checks; Dying and
    /// Dead replace them after invoking, so each subscription fires for at most one death.
    /// </summary>
    public event Action OnDying = delegate { };
    public event Action OnDead = delegate { };

    /// <summary>
    /// Must be called once before PrepareToStart or UpdateState; PlayerIndex stays -1 until the
    /// caller assigns it.
    /// </summary>
    public virtual void Init()
    {
        pacifistAchievement = new AchievementWrapper(AchievementType.Pacifist);
        swordMasterAchievement = new AchievementWrapper(AchievementType.SwordMaster);

        Entity = new Entity();
        DeadEntity = new Entity();

        audioSource = GetComponentInChildren<AudioSource>();
        ResetStateInfo();
        ResurrectEnabled = false;

        // The order of AddState calls only registers handlers; the transition guards are the
        // isTransitionPossible lambdas.
        stateMachine = new StateMachine<HeroAction>();

        stateMachine.AddState(HeroAction.NonInteractive);

        // Idle moves to Aiming on any nonzero aim while armed; its guard only blocks re-entering
        // Idle, so it is the fallback that other states return to.
        stateMachine.AddState(
            HeroAction.Idle,
            onStart: () =>
            {
                StartStateWithInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueIdle);
                weapon?.Idle();
            },
            onUpdate: () =>
            {
                if (AimDirection != Vector2.zero && weapon != null)
                    stateMachine.CurrentState = HeroAction.Aiming;
            },
            isTransitionPossible: () => stateMachine.CurrentState != HeroAction.Idle
        );

        // Aiming waits until the weapon reports ReadyToShoot, then fires if the stick passes the
        // threshold and the weapon can shoot, or else holds in Aimed.
        stateMachine.AddState(
            HeroAction.Aiming,
            onStart: () =>
            {
                StartStateWithInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueAim);
                weapon.Aim();
            },
            onUpdate: () =>
            {
                if (weapon.State == WeaponState.ReadyToShoot)
                {
                    if (AimDirection.sqrMagnitude > minAimDirectionSqrMagnitude && weapon.CanShoot)
                    {
                        stateMachine.CurrentState = HeroAction.Shooting;
                    }
                    else
                    {
                        stateMachine.CurrentState = HeroAction.Aimed;
                    }
                }
            },
            isTransitionPossible: () => stateMachine.CurrentState != HeroAction.Aiming && IsAlive
        );

        // Aimed is reachable only from Aiming or Shooting. A zero aim returns to Idle, a weak
        // nonzero aim keeps the hero waiting, and a strong aim fires or starts a reload when the
        // weapon needs one.
        stateMachine.AddState(
            HeroAction.Aimed,
            onStart: () =>
            {
                StartStateWithInteraction();
            },
            onUpdate: () =>
            {
                float sqrAimMagnitude = AimDirection.sqrMagnitude;
                if (sqrAimMagnitude == 0)
                {
                    stateMachine.CurrentState = HeroAction.Idle;
                    return;
                }

                if (sqrAimMagnitude > minAimDirectionSqrMagnitude)
                {
                    if (weapon.CanShoot)
                    {
                        stateMachine.CurrentState = HeroAction.Shooting;
                    }
                    else if (weapon.NeedReload)
                    {
                        stateMachine.CurrentState = HeroAction.Reload;
                    }
                }

            },
            isTransitionPossible: () => stateMachine.CurrentState == HeroAction.Aiming || stateMachine.CurrentState == HeroAction.Shooting
        );
        // Melee starts only from Idle or Resurrecting with the base skin. The animation curves
        // decide when the hit lands and when the state ends, which is why both events are reset on
        // entry.
        stateMachine.AddState(
            HeroAction.Melee,
            onStart: () =>
            {
                StartStateWithoutInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueMelee);
                audioSource.PlayOneShot(soundConfig.MeleeAttackAudioClip);
                attackEvent.Reset();
                attackFinishedEvent.Reset();
            },
            onUpdate: () =>
            {
                if (attackEvent.Check())
                {
                    // The damage circle is centred one radius ahead of the hero; with a radius of
                    // 1, it reaches from the hero's position to 2 units in front.
                    Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.AllZombies,
                                     transform.localPosition.XZ() + transform.forward.XZ() * Config.MeleeAttackRadius,
                                     Config.MeleeAttackRadius, Config.MeleeDamage * MeleeDamageMultiplier, 0, 0);
                    swordMasterAchievement.Progress++;
                    TiltFive.Wand.TrySendImpulse(0.6f, 0.08f, t5PlayerIndex, ControllerIndex.Right);
                }
                if (attackFinishedEvent.Check())
                {
                    stateMachine.CurrentState = HeroAction.Idle;
                }
            },
            isTransitionPossible: () => (stateMachine.CurrentState == HeroAction.Idle || stateMachine.CurrentState == HeroAction.Resurrecting) && Skin == HeroSkinType.Base
        );

        // Shooting is blocked while DeadlyTouch is on. On entry, a pending rainbow blast fires one
        // rainbow projectile in place of a normal shot and is consumed, and any shot zeroes
        // pacifist progress.
        stateMachine.AddState(
            HeroAction.Shooting,
            onStart: () =>
            {
                StartStateWithInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueShoot);

                weapon.AimDirection = AimDirection;
                if (weapon.CanShoot)
                    TiltFive.Wand.TrySendImpulse(1, 0.05f, t5PlayerIndex, ControllerIndex.Right);
                if (RainbowBlast)
                {
                    SceneSingletonBehaviour<ProjectilesManager>.Instance.InstantiateProjectiles(
                        ProjectileType.Rainbow,
                        weapon.Type,
                        weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer,
                        transform.position.XAZ(SceneSingletonBehaviour<ProjectilesManager>.Instance.DefaultProjectileHeight),
                        AimDirection.XAY(),
                        weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison, true);
                    RainbowBlast = false;
                }
                else
                {
                    weapon.Shoot();
                    if (BloodyBulletsReload)
                    {
                        // During a bloody-bullets refill, each shot costs a share of max health;
                        // with MaxHp 100 and a 10-round magazine, that is 10 hp through the Hp
                        // setter.
                        Hp -= MaxHp / weapon.MagazineSize;
                    }
                }
                pacifistAchievement.Progress = 0;
            },
            onUpdate: () =>
            {
                weapon.AimDirection = AimDirection;
                // Dropping the stick below the threshold ends shooting at once, and otherwise the
                // state waits for the weapon to become ready again before returning to Aimed.
                if (AimDirection.sqrMagnitude < minAimDirectionSqrMagnitude)
                {
                    stateMachine.CurrentState = HeroAction.Idle;
                }
                else if (weapon.State == WeaponState.ReadyToShoot)
                {
                    if (!weapon.ShootingBurst)
                    {
                        animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueAim);
                    }
                    stateMachine.CurrentState = HeroAction.Aimed;
                }
            },
            isTransitionPossible: () => stateMachine.CurrentState != HeroAction.Shooting && IsAlive && !heroStateInfo.deadlyTouch
        );

        // Reload is entered from Idle, Aimed or Resurrecting with a weapon, and once the weapon
        // leaves its reloading state it returns to Idle or Aiming depending on the stick.
        stateMachine.AddState(
            HeroAction.Reload,
            onStart: () =>
            {
                StartStateWithInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueReload);
                weapon.Reload();
            },
            onUpdate: () =>
            {
                if (weapon.State != WeaponState.Reloading)
                {
                    if (AimDirection.sqrMagnitude < minAimDirectionSqrMagnitude)
                        stateMachine.CurrentState = HeroAction.Idle;
                    else
                        stateMachine.CurrentState = HeroAction.Aiming;
                }
                else
                {
                    //ампула крови осуществляет перезарядку вручную
                    if (heroStateInfo.bloodyBullets)
                    {
                        if (AimDirection.sqrMagnitude >= minAimDirectionSqrMagnitude)
                        {
                            //если начали перезарядку на ходу и выстрелили, то пересчитываем уже заполненные патроны
                            //перезарядка незамедлительно будет завершена
                            float reloadProgress = weapon.ReloadingProgress;
                            weapon.ReloadingProgress = 1;
                            weapon.Idle();
                            SetBloodyBulletsReloadTime(weapon.ReloadingDuration * reloadProgress);
                            weapon.MagazineBullets = (int)(weapon.MagazineSize * reloadProgress);
                        }
                    }
                }
            },
            onStop: () =>
            {
                // Runs on every exit from Reload, including an interrupted one, so the finish
                // vibration does not prove the magazine is full.
                AutoSingletonBehaviour<PadsManager>.Instance.VibrateReloadFinished(PlayerIndex);
                TiltFive.Wand.TrySendImpulse(0.3f, 0.2f, t5PlayerIndex, ControllerIndex.Right);
            },
            isTransitionPossible: () => ((stateMachine.CurrentState == HeroAction.Idle
                            || stateMachine.CurrentState == HeroAction.Aimed
                            || stateMachine.CurrentState == HeroAction.Resurrecting)
                            && weapon != null && IsAlive && !heroStateInfo.deadlyTouch)
        );

        // Standing still lets a living hero revive the nearest dead teammate. Any stick input
        // cancels, and after config.ResurrectDuration seconds the target's Revive flag is set, so
        // its own Dead state performs the actual resurrection.
        stateMachine.AddState(
            HeroAction.Resurrecting,
            onStart: () =>
            {
                StartStateWithInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueIdle);

                var deadHero = GetHeroToResurrect();
                if (deadHero != null)
                {
                    deadHero.audioSource.PlayOneShot(soundConfig.ResurrectAudioClip);
                    deadHero.audioSource.clip = soundConfig.ResurrectLoopAudioClip;
                    deadHero.audioSource.Play();
                    deadHero.SetEffectActive(HeroEffectType.Resurrect, true);
                }
            },
            onUpdate: () =>
            {
                // Any movement or aim, however small, cancels the attempt, and onStop then clears
                // the target's loop sound and effect.
                if (AimDirection != Vector2.zero || MoveDirection != Vector2.zero)
                {
                    stateMachine.CurrentState = HeroAction.Idle;
                }
                else if (stateTime >= config.ResurrectDuration)
                {
                    var deadHero = GetHeroToResurrect();
                    if (deadHero != null)
                    {
                        deadHero.Revive = true;
                        deadHero.audioSource.Stop();
                        deadHero.audioSource.clip = null;
                        deadHero.audioSource.PlayOneShot(soundConfig.ResurrectFinishedAudioClip);
                        deadHero.SetEffectActive(HeroEffectType.Resurrect, false);
                        SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.ResurrectFinished).transform.position = deadHero.transform.localPosition;
                    }
                    stateMachine.CurrentState = HeroAction.Idle;
                    SceneSingletonBehaviour<GameStatisticManager>.Instance.ReviveSuccessed++;
                }
            },
            onStop: () =>
            {
                var deadHero = GetHeroToResurrect();
                if (deadHero != null)
                {
                    deadHero.audioSource.Stop();
                    deadHero.audioSource.clip = null;
                    deadHero.SetEffectActive(HeroEffectType.Resurrect, false);
                }
            },
            isTransitionPossible: () => IsAlive && !(stateMachine.CurrentState == HeroAction.Resurrecting)
        );

        // Dying can only be entered by a living hero, since IsAlive is false in Dying and Dead, so
        // it runs once per death.
        stateMachine.AddState(
            HeroAction.Dying,
            onStart: () =>
            {
                // Reverted before anything else because the Skin setter swaps the animator and
                // rebuilds the curve events, so the animator calls and deathEvent reset below act
                // on the base skin.
                if (Skin != HeroSkinType.Base) Skin = HeroSkinType.Base;
                StartStateWithoutInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueDead);
                audioSource.PlayOneShot(soundConfig.DeathAudioClip);
                deathEvent.Reset();
                DeactivateAllEffects();
                weapon?.Idle();
                // The live entity is swapped for DeadEntity only if it is still registered, so a
                // second removal cannot happen.
                if (SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.HasEntity(Entity))
                {
                    SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.DestroyEntity(Entity);

                    var position = transform.localPosition;
                    SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.CreateEntity(DeadEntity, new HeroEntityData
                    {
                        position = position.XZ(),
                        heading = Vector2.up,
                        speed = 0,
                        radius = Config.Radius,
                        damageData = Tools.defaultDamageData,
                        inputData = new InputData(),
                        transform = transform,
                        hero = this
                    });
                }
                if (DeathExplosion)
                {
                    SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(config.AvengedAnnouncement);
                }
                // The Revive flag, which may already be set here, picks the revive announcement
                // over the died one.
                SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(Revive ? config.ReviveAnnouncement : config.DiedAnnouncement);
                OnDying();
                OnDying = delegate { };
            },
            onUpdate: () =>
            {
                // The Death curve event in the animation decides when the body falls and the state
                // becomes Dead.
                if (deathEvent.Check())
                {
                    audioSource.PlayOneShot(soundConfig.DeathFallAudioClip);
                    CurrentAction = HeroAction.Dead;
                }
            },
            isTransitionPossible: () => IsAlive
        );

        // Dead is entered only from Dying. A pending death explosion damages everything except
        // heroes and is consumed, and a set Revive flag resurrects at once; otherwise onUpdate
        // keeps polling the flag so a teammate's resurrection can land later.
        stateMachine.AddState(
            HeroAction.Dead,
            onStart: () =>
            {
                if (DeathExplosion)
                {
                    var position = transform.localPosition;
                    Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.AllExcludeHeroes,
                                        position.XZ(),
                                        10, 2000, 0, 0);
                    SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.Explosion01).transform.position = position;
                    DeathExplosion = false;
                }

                if (Revive)
                {
                    Resurrect();
                }
                else
                {
                    StartStateWithoutInteraction();
                    // The resurrect marker is shown only when teammates may revive this hero, and
                    // Dead's onStop hides it again.
                    if (ResurrectEnabled)
                    {
                        SetEffectActive(HeroEffectType.ResurrectNotify, true);
                    }
                }
                OnDead();
                OnDead = delegate { };
            },
            onUpdate: () =>
            {
                if (Revive)
                {
                    Resurrect();
                }
            },
            onStop: () =>
            {
                SetEffectActive(HeroEffectType.ResurrectNotify, false);
            },
            isTransitionPossible: () => stateMachine.CurrentState == HeroAction.Dying
        );

        // NonInteractive becomes the initial state, and its full handler set is registered by the
        // AddState call that follows.
        stateMachine.CurrentState = HeroAction.NonInteractive;
        stateMachine.AddState(
            HeroAction.NonInteractive,
            onStart: () =>
            {
                StartStateWithoutInteraction();
                animator.SetInteger(HeroTools.parameterActionHash, HeroTools.parameterActionValueIdle);
            },
            isTransitionPossible: () => stateMachine.CurrentState != HeroAction.NonInteractive)
        ;
        PlayerIndex = -1;
    }

    /// <summary>
    /// Per-round reset. ResetStateInfo runs before the entity is created so the entity gets the
    /// default priority, and the weapon layers are set after weaponStateInfo.Reset so they survive
    /// it. SetWeapon(None) comes last; it destroys any leftover weapon and moves a living hero that
    /// is not Idle, such as one in NonInteractive, to Idle.
    /// </summary>
    public virtual void PrepareToStart(Vector2 position)
    {
        pacifistAchievement.Progress = 0;
        swordMasterAchievement.Progress = 0;

        ResetStateInfo();

        OnDying = delegate { };
        OnDead = delegate { };

        transform.localPosition = position.XAY();

        var entityData = new HeroEntityData
        {
            position = position,
            heading = Vector2.up,
            speed = 0,
            radius = Config.Radius,
            collisionLayer = CollisionLayer.Heroes,
            priority = Priority,
            hash = gameObject.GetInstanceID(),
            damageData = Tools.defaultDamageData,
            inputData = new InputData(),
            transform = transform,
            hero = this
        };
        SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.CreateEntity(Entity, ref entityData);

        DeactivateAllEffects();
        poisonEffectCooldownTime = 0;
        stateTime = 0;

        weaponStateInfo.Reset();
        weaponStateInfo.dealerLayer = CollisionLayer.Heroes;
        weaponStateInfo.collisionLayer = CollisionLayer.AllExcludeHeroes;
        // Also restores bulletsPerShoot to 1 after the weapon state reset.
        BloodyBulletsReload = false;

        SetWeapon(WeaponType.None);
    }

    /// <summary>
    /// Removes whichever of the live and dead entities is registered, then drops effects, the
    /// weapon and all event subscribers.
    /// </summary>
    public virtual void PrepareToFinish()
    {
        if (SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.HasEntity(Entity))
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.DestroyEntity(Entity);
        }

        if (SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.HasEntity(DeadEntity))
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.DestroyEntity(DeadEntity);
        }

        DeactivateAllEffects();

        SetWeapon(WeaponType.None);

        OnDying = delegate { };
        OnDead = delegate { };
    }

    public void SetEffectActive(HeroEffectType type, bool value)
    {
        // FindIndex gives -1 when no entry has this type, so every requested type must be present
        // in effects.
        int index = Array.FindIndex(effects, effect => effect.type == type);
        effects[index].effect.SetActive(value);
    }

    public bool IsEffectActive(HeroEffectType type)
    {
        int index = Array.FindIndex(effects, effect => effect.type == type);
        return effects[index].effect.activeSelf;
    }

    public void DeactivateAllEffects()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].effect.SetActive(false);
        }
    }

    /// <summary>
    /// Enables only the matching skin and adopts its Animator. An existing weapon is recreated so
    /// it attaches to the new skin's socket, and UpdateEvents rebinds the curve events to the new
    /// animator.
    /// </summary>
    public HeroSkinType Skin
    {
        get => skin;
        set
        {
            skin = value;
            for (int i = 0; i < skins.Length; i++)
            {
                skins[i].skin.SetActive(skins[i].type == skin);
                if (skins[i].type == skin)
                {
                    animator = skins[i].skin.GetComponentInChildren<Animator>();
                    if (GetWeapon() != null)
                    {
                        SetWeapon(GetWeapon().Type);
                    }
                    UpdateEvents();
                }
            }
        }
    }

    [Serializable]
    private struct HeroEffect
    {
        public HeroEffectType type;
        public GameObject effect;
    }

    [Serializable]
    private struct HeroSkin
    {
        public HeroSkinType type;
        public GameObject skin;
    }

    #region Effects methods & props
    /// <summary>
    /// Only Dying and Dead count as dead, so NonInteractive heroes are alive for guards and the Hp
    /// setter.
    /// </summary>
    public bool IsAlive => stateMachine.CurrentState != HeroAction.Dead && stateMachine.CurrentState != HeroAction.Dying;

    public float Health => Hp;

    /// <summary>
    /// Goes through the Hp setter, so it has no effect on a hero that is already dead or on one
    /// that is Untouchable.
    /// </summary>
    public void Kill() => Hp = 0;

    /// <summary>
    /// With perAttackDeathChance above zero, each attack rolls for instant death and no normal
    /// damage is applied; otherwise each attack may be dodged. Poison is applied separately and
    /// scaled by frame time. Hit feedback plays for a landed hit, or for poison once its cooldown
    /// has expired.
    /// </summary>
    public virtual void TakeDamage(ref DamageData damageData)
    {
        bool receiveDamage = false;
        if (heroStateInfo.perAttackDeathChance > 0)
        {
            for (int i = 0; i < damageData.attacksCount; i++)
            {
                // Random.value includes 1, so a chance of 1 kills on the first attack.
                if (UnityEngine.Random.value <= heroStateInfo.perAttackDeathChance)
                {
                    Kill();
                    break;
                }
            }
        }
        else
        {
            int receivedAttacksCount = 0;
            if (DodgeChance > 0)
            {
                for (int i = 0; i < damageData.attacksCount; i++)
                {
                    // Each attack is dodged independently; with DodgeChance 0.5 and 3 attacks, on
                    // average one or two land.
                    if (UnityEngine.Random.value > DodgeChance)
                    {
                        receivedAttacksCount++;
                    }
                }
            }
            else
            {
                receivedAttacksCount = damageData.attacksCount;
            }

            if (receivedAttacksCount > 0 && damageData.damage > 0)
            {
                // Damage is split evenly per attack; 30 damage over 3 attacks with 2 landing and
                // multiplier 1 removes 20. An attacksCount of zero leaves receivedAttacksCount at
                // zero, so this division is never reached.
                Hp -= receivedAttacksCount * (damageData.damage / damageData.attacksCount) * EnemyDamageMultiplier;
                receiveDamage = true;
            }
        }

        if (damageData.poison > 0)
        {
            Hp -= damageData.poison * Time.deltaTime;
        }

        if (receiveDamage || (damageData.poison > 0 && poisonEffectCooldownTime <= 0))
        {
            var position = new Vector3(damageData.position.x, 0, damageData.position.y);
            SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.PlayerGetDamage).transform.position = position;
            audioSource.PlayOneShot(soundConfig.TakeDamageAudioClip);
            poisonEffectCooldownTime = poisonEffectCooldownDuration;
            SceneSingletonBehaviour<EffectsManager>.Instance.ShowDamageEffect();
            AutoSingletonBehaviour<PadsManager>.Instance.VibrateReceiveDamage(PlayerIndex);
            //Pad не Wand! контроллер отвечающий за игровой процесс обязательно должен быть правый !!!
            TiltFive.Wand.TrySendImpulse(0.5f, 0.25f, t5PlayerIndex, ControllerIndex.Right);


        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Used by states that keep player control; resets the state timer and the footstep events so
    /// step sounds restart with the new state.
    /// </summary>
    protected void StartStateWithInteraction()
    {
        stateTime = 0;
        IsActionWithInteraction = true;
        stepEvent.Reset();
        stepClothEvent.Reset();
    }

    /// <summary>
    /// The torso twist is the signed angle from the aim to the move direction, or to straight up
    /// while polymorphic, and is zero with no aim. Move speed is the clamped speed product times
    /// the weapon multiplier, so 1.5 times 0.8 gives 1.2.
    /// </summary>
    protected void UpdateAnimation()
    {
        animator.SetBool(HeroTools.parameterIsRunHash, Speed > 0);
        animator.SetFloat(HeroTools.parameterTorsoRotationHash, AimDirection != Vector2.zero ? Vector2.SignedAngle(AimDirection, PolymorphicEnambled ? Vector2.up : MoveDirection) : 0);
        animator.SetFloat(HeroTools.parameterMoveSpeedHash, GetNormalizedSpeedMultipliers() * WeaponSpeedMultiplier);

        if (stepEvent.Check()) audioSource.PlayOneShot(soundConfig.StepAudioClip);
        if (stepClothEvent.Check()) audioSource.PlayOneShot(soundConfig.StepClothAudioClip);
    }
    /// <summary>
    /// Used by states without player control; also stops the run pose and the torso twist, which
    /// UpdateAnimation would otherwise keep driving.
    /// </summary>
    protected void StartStateWithoutInteraction()
    {
        stateTime = 0;
        animator.SetBool(HeroTools.parameterIsRunHash, false);
        animator.SetFloat(HeroTools.parameterTorsoRotationHash, 0);
        IsActionWithInteraction = false;
    }
    #endregion

    #region Bloody bullets
    /// <summary>
    /// A negative value means no bloody-bullets refill is running; zero or more is the refill time
    /// elapsed in seconds.
    /// </summary>
    private float bloodyBulletsReloadTime = -1;
    private bool BloodyBulletsReload
    {
        get => bloodyBulletsReloadTime >= 0;
        set
        {
            // Switching the refill on or off also sets bulletsPerShoot to 0 or 1, the field that
            // the Rambo setter also writes.
            bloodyBulletsReloadTime = value ? 0 : -1;
            WeaponStateInfo.bulletsPerShoot = value ? 0 : 1;
        }
    }

    /// <summary>
    /// The flag is set first because its setter zeroes the timer, and the given time is then
    /// written over that zero.
    /// </summary>
    private void SetBloodyBulletsReloadTime(float time)
    {
        BloodyBulletsReload = true;
        bloodyBulletsReloadTime = time;
    }

    /// <summary>
    /// Refills the magazine in proportion to elapsed time; with a 2 s reload and 1 s elapsed, a
    /// 10-round magazine holds 5. The refill stops at the full duration, or is handed to the normal
    /// Reload state once the hero is back in Idle.
    /// </summary>
    private void UpdateBloodyBullets()
    {
        if (heroStateInfo.bloodyBullets && BloodyBulletsReload)
        {
            bloodyBulletsReloadTime += Time.deltaTime;
            weapon.MagazineBullets = (int)(weapon.MagazineSize * bloodyBulletsReloadTime / weapon.ReloadingDuration);
            if (bloodyBulletsReloadTime >= weapon.ReloadingDuration)
            {
                BloodyBulletsReload = false;
            }
            else if (stateMachine.CurrentState == HeroAction.Idle)
            {
                stateMachine.CurrentState = HeroAction.Reload;
                // Written after entering Reload, whose onStart calls weapon.Reload(), so this
                // matching progress is the last value set; 0.5 s of a 2 s reload gives 0.25.
                weapon.ReloadingProgress = bloodyBulletsReloadTime / weapon.ReloadingDuration;
                BloodyBulletsReload = false;
            }
        }
    }
    #endregion

    #region Combat
    /// <summary>
    /// Called from the Dead state when Revive is set. It swaps DeadEntity back to the live entity
    /// if it is not registered yet.
    /// </summary>
    private void Resurrect()
    {
        if (SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.HasEntity(DeadEntity))
        {
            SceneSingletonBehaviour<SystemsManager>.Instance.DeadHeroesSystem.DestroyEntity(DeadEntity);
        }

        if (!SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.HasEntity(Entity))
        {
            var position = transform.localPosition;
            SceneSingletonBehaviour<SystemsManager>.Instance.HeroesSystem.CreateEntity(Entity, new HeroEntityData
            {
                position = position.XZ(),
                heading = Vector2.up,
                speed = 0,
                radius = Config.Radius,
                collisionLayer = CollisionLayer.Heroes,
                priority = Priority,
                hash = gameObject.GetInstanceID(),
                damageData = Tools.defaultDamageData,
                inputData = new InputData(),
                transform = transform,
                hero = this
            });
        }

        // Written to the field directly because the Hp setter ignores heroes that are still in
        // Dead; armor is not restored.
        heroStateInfo.hp = MaxHp;
        SetEffectActive(HeroEffectType.PerkButton, SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Perks > 0);
        // Cleared before leaving Dead so the Dead state's onUpdate does not call this again; the
        // Idle guard accepts the move from Dead.
        Revive = false;
        SceneSingletonBehaviour<PerksManager>.Instance.ForceReleaseAll(this);
        CurrentAction = HeroAction.Idle;
        AutoSingletonBehaviour<PadsManager>.Instance.VibrateResurrect(PlayerIndex);
        TiltFive.Wand.TrySendImpulse(0.5f, 0.5f, t5PlayerIndex, ControllerIndex.Right);
    }
    #endregion

    #region Animation Events
    /// <summary>
    /// Binds each event by name to the current animator; must run again whenever animator changes,
    /// which the Skin setter does.
    /// </summary>
    private void UpdateEvents()
    {
        stepEvent = new CurveEvent(animator, "Step");
        stepClothEvent = new CurveEvent(animator, "StepCloth");
        deathEvent = new CurveEvent(animator, "Death");
        attackEvent = new CurveEvent(animator, "Attack");
        attackFinishedEvent = new CurveEvent(animator, "AttackFinished");
    }

    #endregion
}
