/*
 * Drives one weapon through a timed state machine: Idle, Aiming, ReadyToShoot, ShootingPreparing,
 * Shooting, ShootingCooldown and Reloading. Callers request changes with Aim, Shoot, Reload and
 * ForceReload. Update adds frame time to stateTime and ticks the machine, so the timed states
 * advance on their own. Entering Shooting spawns the shot effect, plays sounds and fires
 * projectiles through ProjectilesManager, using values combined from the WeaponStateInfo. That
 * WeaponStateInfo is passed in by PrepareToStart and cleared by PrepareToFinish, and it scales
 * magazine size, cooldown and reload time, so those values can only be read while the weapon is in
 * use.
 */
using System;
using CustomAttributes;
using UnityEngine;

public class WeaponController : MonoBehaviour, IPoolElement<WeaponStateInfo>
{
    [Header("Base")]

    [SerializeField]
    protected WeaponType type;

    [SerializeField]
    [Expand(nameof(type))]
    protected ProjectileTypeInfo baseProjectileType;

    [SerializeField]
    [Expand(nameof(type))]
    protected EffectTypeInfo shotEffect;

    [SerializeField]
    [EnumAsString(typeof(LocalizationKey), "WEAPON")]
    private string nameId = "";

    [SerializeField]
    protected string socketName = "";

    [SerializeField]
    protected float weaponSpeedMultiplier = 1;

    [SerializeField]
    protected bool shootingBurst;

    [SerializeField]
    protected bool alwaysPiercing;

    [SerializeField]
    protected int magazineSize = 1;

    [SerializeField]
    protected float poison = 0;

    [SerializeField]
    protected Transform effectTransform;

    [Header("Duration config")]

    [SerializeField]
    protected float aimingDuration = .2f;

    [SerializeField]
    protected float shootingPreparingDuration;

    [SerializeField]
    protected float shootingDuration;

    [SerializeField]
    protected float shootingCooldownDuration = 1f;

    [SerializeField]
    protected float reloadingDuration;

    [Header("AudioClips")]

    [SerializeField]
    protected AudioClip[] shotAudioClips;

    [SerializeField]
    protected AudioClip[] shellsAudioClips;

    [SerializeField]
    protected AudioClip preReloadingAudioClip;

    [SerializeField]
    protected AudioClip loopReloadingAudioClip;

    [SerializeField]
    protected AudioClip postReloadingAudioClip;

    [Header("Dev")]

    [SerializeField]
    [ReadOnly]
    protected int magazineBullets = 1;

    protected AudioSource audioSource;

    protected StateMachine<WeaponState> stateMachine;
    /// <summary>
    /// Seconds spent in the current state. Each state's first callback sets it, and Update adds
    /// Time.deltaTime to it every frame.
    /// </summary>
    protected float stateTime;

    /// <summary>
    /// Per-use modifiers from the owner. It is null outside the span from PrepareToStart to
    /// PrepareToFinish, and MagazineSize, CanShoot, NeedReload, ShootingCooldownDuration and
    /// ReloadingDuration all read it.
    /// </summary>
    protected WeaponStateInfo weaponStateInfo;

    /// <summary>
    /// Builds the state graph for this instance. Aiming, ShootingPreparing, Shooting,
    /// ShootingCooldown and Reloading leave on their own once their duration passes, while Idle and
    /// ReadyToShoot wait for a call.
    /// </summary>
    public virtual void Init()
    {
        audioSource = GetComponentInChildren<AudioSource>();

        stateMachine = new StateMachine<WeaponState>();

        stateMachine.AddState(WeaponState.Idle,
            () => {
                stateTime = (0);
            });

        stateMachine.AddState(WeaponState.Aiming,
            () => {
                stateTime = (0);
            },
            () => {
                if (stateTime > aimingDuration)
                {
                    stateMachine.CurrentState = (WeaponState.ReadyToShoot);
                }
            });

        stateMachine.AddState(WeaponState.ReadyToShoot,
            () => {
                stateTime = (0);
            });

        stateMachine.AddState(WeaponState.ShootingPreparing,
            () => {
                stateTime = (0);
            },
            () => {
                if (stateTime > shootingPreparingDuration)
                {
                    stateMachine.CurrentState = (WeaponState.Shooting);
                }
            });

        stateMachine.AddState(WeaponState.Shooting,
            () => {
                // Starts at shootingPreparingDuration instead of 0, so Shooting lasts
                // shootingDuration minus shootingPreparingDuration. With 0.1 and 0.3, the weapon
                // moves to cooldown after about 0.2 seconds.
                stateTime = (shootingPreparingDuration);

                EffectsManager.Instance.InstantiateEffect(shotEffect.Type).transform.SetParent(effectTransform, false);

                audioSource.PlayOneShot(ShotAudioClip);
                audioSource.PlayOneShot(ShellsAudioClip);

                MakeShot();
            },
            () => {
                if (stateTime > shootingDuration)
                {
                    stateMachine.CurrentState = (WeaponState.ShootingCooldown);
                }
            });

        stateMachine.AddState(WeaponState.ShootingCooldown,
            () => {
                stateTime = (0);
            },
            () => {
                // Uses the scaled cooldown: a base of 1 second with a multiplier of 0.5 returns to
                // ReadyToShoot after 0.5 seconds.
                if (stateTime > ShootingCooldownDuration)
                {
                    stateMachine.CurrentState = (WeaponState.ReadyToShoot);
                }
            });

        stateMachine.AddState(WeaponState.Reloading,
            () => {
                stateTime = (0);
                // The loop clip starts after a delay equal to the length of the pre-reload clip,
                // so the one-shot pre-reload sound plays first and the loop follows it. The delay
                // is 0 when there is no pre-reload clip.
                audioSource.clip = loopReloadingAudioClip;
                audioSource.PlayDelayed(preReloadingAudioClip != null ? preReloadingAudioClip.length : 0);
                audioSource.PlayOneShot(preReloadingAudioClip);
            },
            () => {
                if (stateTime > ReloadingDuration)
                {
                    stateMachine.CurrentState = (WeaponState.Idle);
                }
            },
            () => {
                // Stops the loop, plays the closing clip and refills to the scaled MagazineSize.
                // This callback is where the magazine is refilled both after a timed reload and
                // after a ForceReload made during Reloading.
                audioSource.Stop();
                audioSource.PlayOneShot(postReloadingAudioClip);

                magazineBullets = (MagazineSize);
            });

        stateMachine.CurrentState = (WeaponState.Idle);
    }

    /// <summary>
    /// Called each time the weapon is handed out. The state info must be stored before the next
    /// line, because MagazineSize reads it.
    /// </summary>
    public virtual void PrepareToStart(WeaponStateInfo stateInfo)
    {
        weaponStateInfo = stateInfo;

        magazineBullets = MagazineSize;

        stateMachine.CurrentState = (WeaponState.Idle);
    }

    /// <summary>
    /// Stops any reload loop still playing and drops the state info. The weapon must not be shot or
    /// reloaded again before the next PrepareToStart.
    /// </summary>
    public virtual void PrepareToFinish()
    {
        audioSource.Stop();

        weaponStateInfo = null;
    }

    public WeaponType Type { get { return type; } }
    public ProjectileType ProjectileType { get { return baseProjectileType.Type; } }
    public string NameId { get { return nameId; } }
    public string SocketName { get { return socketName; } }
    public float WeaponSpeedMultiplier { get { return weaponSpeedMultiplier; } }
    public bool ShootingBurst { get { return shootingBurst; } }
    public float AimingDuration { get { return aimingDuration; } }
    public float ShootingPreparingDuration { get { return shootingPreparingDuration; } }
    public float ShootingDuration { get { return shootingDuration; } }
    public float ShootingCooldownDuration { get { return shootingCooldownDuration * weaponStateInfo.shootingCooldownMultiplier; } }
    public float ReloadingDuration { get { return reloadingDuration * weaponStateInfo.reloadingTimeMultiplier; } }
    /// <summary>
    /// Picks a random clip on every read. Random.Range excludes its upper bound, so any index from
    /// 0 to Length-1 can come up; an empty array gives null.
    /// </summary>
    public AudioClip ShotAudioClip { get { return shotAudioClips.Length != 0 ? shotAudioClips[UnityEngine.Random.Range(0, shotAudioClips.Length)] : null; } }
    public AudioClip ShellsAudioClip { get { return shellsAudioClips.Length != 0 ? shellsAudioClips[UnityEngine.Random.Range(0, shellsAudioClips.Length)] : null; } }
    public AudioClip PreReloadingAudioClip { get { return preReloadingAudioClip; } }
    public AudioClip LoopReloadingAudioClip { get { return loopReloadingAudioClip; } }
    public AudioClip PostReloadingAudioClip { get { return postReloadingAudioClip; } }
    /// <summary>
    /// Rounds up: magazineSizeMultiplier 1.5 with magazineSize 7 gives 10.5, which becomes 11
    /// bullets.
    /// </summary>
    public int MagazineSize { get { return Mathf.CeilToInt(weaponStateInfo.magazineSizeMultiplier * magazineSize); } }
    /// <summary>
    /// Needs enough bullets for a full shot. With 3 bullets and bulletsPerShoot 2 the weapon can
    /// shoot once, leaving 1, after which NeedReload is true because 1 is less than 2.
    /// </summary>
    public bool CanShoot { get { return magazineBullets - weaponStateInfo.bulletsPerShoot >= 0 && stateMachine.CurrentState == WeaponState.ReadyToShoot; } }
    public bool CanReload { get { return stateMachine.CurrentState == WeaponState.Idle || stateMachine.CurrentState == WeaponState.ReadyToShoot; } }
    public bool NeedReload { get { return magazineBullets < weaponStateInfo.bulletsPerShoot; } }
    public int MagazineBullets { get { return magazineBullets; } set { magazineBullets = (value); } }
    public WeaponState State { get { return stateMachine.CurrentState; } }
    public UnityEngine.Vector2 AimDirection { get; set; }

    public void Idle()
    {
        stateMachine.CurrentState = (WeaponState.Idle);
    }

    public void Aim()
    {
        stateMachine.CurrentState = (WeaponState.Aiming);
    }

    /// <summary>
    /// Does nothing unless CanShoot is true. The projectiles are fired later, when
    /// ShootingPreparing times out and Shooting is entered.
    /// </summary>
    public void Shoot()
    {
        if (CanShoot)
        {
            stateMachine.CurrentState = (WeaponState.ShootingPreparing);
        }
    }

    public void Reload()
    {
        if (CanReload)
        {
            stateMachine.CurrentState = (WeaponState.Reloading);
        }
    }

    /// <summary>
    /// While a reload is running, this cuts it short by moving to Idle, which leaves the refill to
    /// the Reloading state's last callback. In any other state it refills the magazine and plays
    /// the closing sound at once.
    /// </summary>
    public void ForceReload()
    {
        if (stateMachine.CurrentState == WeaponState.Reloading)
        {
            stateMachine.CurrentState = (WeaponState.Idle);
        }
        else
        {
            audioSource.PlayOneShot(postReloadingAudioClip);
            magazineBullets = MagazineSize;
        }
    }

    /// <summary>
    /// Fraction of the reload that is done, and 1 outside Reloading. Example: a 2 second reload
    /// with a multiplier of 0.5 lasts 1 second, so after 0.25 seconds this reads 0.25. Setting it
    /// converts the fraction back into stateTime, and the set is ignored outside Reloading.
    /// </summary>
    public float ReloadingProgress
    {
        get { return stateMachine.CurrentState == WeaponState.Reloading ? stateTime / ReloadingDuration : 1; }
        set
        {
            if (stateMachine.CurrentState == WeaponState.Reloading)
            {
                stateTime = (value * ReloadingDuration);
            }
        }
    }

    protected virtual void Update()
    {
        var deltaTime = Time.deltaTime;

        // A zero delta, as when Time.timeScale is 0, stops both the timers and the state machine.
        if (deltaTime != 0)
        {
            stateTime += deltaTime;

            stateMachine.Update();
        }
    }

    /// <summary>
    /// Combines the weapon's own traits with the state info: it passes the product of the damage
    /// multipliers, adds the two poison values together, and turns on piercing if either side asks
    /// for it. It then removes bulletsPerShoot bullets from the magazine.
    /// </summary>
    protected virtual void MakeShot()
    {
        ProjectilesManager.Instance.InstantiateProjectiles(ProjectileType, Type, weaponStateInfo.dealerLayer, weaponStateInfo.collisionLayer, effectTransform.position, AimDirection.XAY(0),
            weaponStateInfo.GetDamageMultipliers(), weaponStateInfo.freezing, weaponStateInfo.poison + poison, weaponStateInfo.piercing || alwaysPiercing, 0f);

        magazineBullets -= (weaponStateInfo.bulletsPerShoot);
    }
}
