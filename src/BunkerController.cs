/*
 * Runs a pooled bunker that drops onto the hex board, stands as an obstacle and damage target, and
 * explodes when its health runs out. Init must run first, because every later step plays sounds
 * through the AudioSource it finds. PrepareToStart loads the config limits into the shared
 * HeroStateInfo, hides the model up high, and opens a hole in the board. It then registers its
 * entities and uses a DOTween sequence to lock static hex rings in place and ease the model down.
 * TakeDamage feeds the Health setter, whose drop to zero triggers OnDeath, and PrepareToFinish
 * tears everything down for reuse.
 */
using System;
using System.Linq;
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable CompareOfFloatsByEqualityOperator

public sealed class BunkerController : MonoBehaviour, ICreature, IPoolElement<HeroStateInfo>
{
    [Header("Config")]
    [SerializeField] private float radiusObstacles = 3.05f;
    [SerializeField, Tooltip("Start Max Health")] private int maxHp = 500;
    [SerializeField, Tooltip("Start Max Armor")] private int maxArmor = 250;
    /// <summary>
    /// On a hit, the model scales to the larger of its current x scale plus hitScaleFactor and this
    /// value.
    /// </summary>
    [SerializeField] private float minScale;
    [SerializeField] private float hitScaleFactor;

    [Header("Hit settings")]
    [SerializeField] private float hitDuration = 0.1f;
    [SerializeField] private HexColorWaveConfig damageWaveConfig;
    /// <summary>
    /// A hit sends a colour wave only after more than this many seconds of unpaused frames since
    /// the start or the last wave.
    /// </summary>
    [SerializeField] private float damageWaveCooldownDuration = 5f;
    [SerializeField] private Color damageWaveColor = Color.red;
    [SerializeField] private Color boardColor = Color.white;

    [Header("Board settings")]
    [SerializeField] private float boardHeight;

    [Header("Falling Settings")]
    [SerializeField] private float fallingHeight = 75f;
    /// <summary>
    /// The fall is split in half. The hole opens during the first half while the model is hidden,
    /// and the model eases down during the second half.
    /// </summary>
    [SerializeField] private float fallingDuration = 2f;
    [SerializeField] private Transform transformToAnimate;

    [Header("Internal instances")]
    [SerializeField] private GameObject fallingEffectGameObject;
    [SerializeField] private GameObject explosionEffectGameObject;

    [Header("AudioClips")]
    [SerializeField] private AudioClip[] fallingAudioClips;
    [SerializeField] private AudioClip[] explosionAudioClips;
    [SerializeField] private AudioClip[] fenceShakeAudioClips;

    [Header("Dev")]
    [SerializeField, CustomAttributes.ReadOnly] private HeroStateInfo stateInfo;

    /// <summary>
    /// These entity handles are reused across pool cycles. RemoveEntities checks HasEntity, so it
    /// skips any handle already destroyed.
    /// </summary>
    private Entity obstacleEntity = new Entity();
    private Entity damageObstacleEntity = new Entity();
    private Entity friendlyDamageObstacleEntity = new Entity();
    private Entity bunkerEntity = new Entity();

    private Sequence sequence;
    private Tweener hitTweener;
    private AudioSource audioSource;
    private HexUsedArea usedArea;
    private float damageWaveCooldownTime;


    public float Radius => radiusObstacles;

    public void Init()
    {
        audioSource = GetComponentInChildren<AudioSource>();
    }

    public void PrepareToStart(HeroStateInfo stateInfo)
    {
        this.stateInfo = stateInfo;
        // Only the armor cap is set here; the current armor keeps whatever value the state object
        // carries.
        this.stateInfo.maxHp = maxHp;
        this.stateInfo.hp = maxHp;
        this.stateInfo.maxArmor = maxArmor;

        damageWaveCooldownTime = 0f;

        // The model is lifted to fallingHeight and hidden, so it only appears after the hole
        // phase.
        Vector3 basePosition = transformToAnimate.localPosition;
        basePosition.y = fallingHeight;
        transformToAnimate.localPosition = basePosition;
        transformToAnimate.gameObject.SetActive(false);
        fallingEffectGameObject.SetActive(true);
        audioSource.PlayOneShot(FallingAudioClip);

        sequence = DOTween.Sequence();

        Vector2 positionObstacle = MathTools.XZ(transform.position);
        HexManager.Instance.CreateHole(positionObstacle, 0,
            (uint) Mathf.FloorToInt(radiusObstacles), 
            fallingHeight, 0, fallingDuration * 0.5f);

        // Entities are registered at once, so collisions and targeting start before the model
        // lands.
        AddEntities();

        sequence.AppendInterval(fallingDuration * 0.5f);

        // At the halfway mark, the inner disc and the outer ring become static, and only then is
        // the used area claimed.
        sequence.AppendCallback(() =>
        {
            HexManager.Instance.CreateStaticHexHole(positionObstacle, 0, 
                (uint) Mathf.FloorToInt(radiusObstacles), 
                false, fallingDuration * 0.5f, fallingHeight);

            HexManager.Instance.CreateStaticHexHole(positionObstacle, (uint) Mathf.CeilToInt(radiusObstacles), 0,
                true, fallingDuration * 0.5f, boardHeight);

            AddUsedArea();

            transformToAnimate.gameObject.SetActive(true);
        });

        sequence.Append(transformToAnimate
            .DOLocalMoveY(0, fallingDuration * 0.5f)
            .SetEase((time, duration, overshootOrAmplitude, period) =>
                HexTools.EasingUp(time, -0.2f, 1f, duration)));
    }

    public void PrepareToFinish()
    {
        RemoveEntities();

        // The unfinished sequence is killed so its pending callback cannot re-add the used area or
        // show the model after teardown.
        if (sequence != null && !sequence.IsComplete())
            sequence.Kill();

        if (hitTweener != null)
            hitTweener.Kill();

        sequence = null;
        hitTweener = null;

        fallingEffectGameObject.SetActive(false);
        explosionEffectGameObject.SetActive(false);
        audioSource.Stop();
        
        // From here on, Health, IsAlive and TakeDamage need a new PrepareToStart before use.
        stateInfo = null;
    }

	/// <summary>
	/// With revive set, the bunker still counts as alive at zero hp.
	/// </summary>
	public bool IsAlive => stateInfo.hp > 0 || stateInfo.revive;

    /// <summary>
    /// The value is one pool: hp fills up to maxHp first, and armor takes the excess. With maxHp
    /// 500 and maxArmor 250, setting 620 gives hp 500 and armor 120, and setting 300 gives hp 300
    /// and armor 0.
    /// </summary>
    public float Health
    {
        get => stateInfo.armorEnabled ? stateInfo.hp + stateInfo.armor : stateInfo.hp;
        set
        {
            // While untouchable, any set that does not raise the total above hp plus armor is
            // ignored, so damage is blocked but healing still applies.
            if (!IsAlive || (stateInfo.untouchable && value <= stateInfo.hp + stateInfo.armor))
                return;

            float previousHp = stateInfo.hp;
            stateInfo.hp = Mathf.Clamp(value, 0f, stateInfo.maxHp);

            if (stateInfo.armorEnabled)
                stateInfo.armor = Mathf.Clamp(value - stateInfo.maxHp, 0f, stateInfo.maxArmor);

            // Death handling runs only when hp goes from above zero to zero. For example, previous
            // hp 20 and 50 damage clamp to 0 and trigger it, while a later Kill on a zero-hp
            // revived bunker does nothing.
            if (!(stateInfo.hp <= 0f) || previousHp <= 0f) 
                return;
            
            stateInfo.hp = 0f;
            // The first alive player hero is killed along with the bunker, even when revive then
            // keeps the bunker alive.
            SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes.FirstOrDefault()?.Kill();

            if (!stateInfo.revive)
                OnDeath();
        }
    }

    public void TakeDamage(ref DamageData damageData)
    {
        // The projectile hit sound and effect play for every projectile hit, whatever layer the
        // dealer is on.
        if (damageData.projectileType != ProjectileType.None)
        {
            var projectileConfig = SceneSingletonBehaviour<ProjectilesManager>.Instance.GetProjectileConfig(damageData.projectileType);

            if (projectileConfig != null)
            {
                audioSource.PlayOneShot(projectileConfig.GetHitAudioClip(MaterialSound.Metal));
                var effect = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(projectileConfig.HitEffect);
                effect.transform.position = MathTools.XAY(damageData.position, damageData.height);
            }
        }

        // Dealers on the ArenaUnits or Heroes layers never change health.
        if ((damageData.dealerLayer & (CollisionLayer.ArenaUnits | CollisionLayer.Heroes)) == 0)
        {
            // A death chance replaces normal damage: each attack rolls once. With a chance of 0.1
            // and 3 attacks, the kill odds are 1 − 0.9³, about 0.27.
            if (stateInfo.perAttackDeathChance > 0)
            {
	            for (int i = 0; i < damageData.attacksCount; i++)
	            {
		            if (Random.value <= stateInfo.perAttackDeathChance)
		            {
			            Kill();
			            break;
		            }
	            }
            }
            else
            {
	            // Projectile hits already played their own sound above, so only non-projectile
	            // hits get the fence shake.
	            if (damageData.projectileType == ProjectileType.None)
		            audioSource.PlayOneShot(FenceShakeAudioClip);

	            Health -= damageData.damage;

	            // A new punch starts only when none is running. It scales up over half of
	            // hitDuration, then back to 1 over the other half.
	            if (IsAlive && hitTweener == null)
	            {
		            float toScale = Mathf.Max(transformToAnimate.localScale.x + hitScaleFactor, minScale);
		            float firstScale = 1;

		            hitTweener = transformToAnimate
			            .DOScale(new Vector3(toScale, toScale, toScale), hitDuration * 0.5f)
			            .SetEase(Ease.InOutElastic)
			            .OnComplete(() =>
			            {
				            // второй хит
				            hitTweener = transformToAnimate
					            .DOScale(new Vector3(firstScale, firstScale, firstScale), hitDuration * 0.5f)
					            .SetEase(Ease.InOutElastic);

				            // клиниг
				            hitTweener = null;
			            });
	            }
            }
        }

        // This check runs on every hit, even ones the layer test ignored.
        if (damageWaveCooldownTime > damageWaveCooldownDuration)
        {
            damageWaveCooldownTime = 0f;
            HexManager.Instance.CreateColorWave(MathTools.XZ(transform.localPosition), damageWaveColor, false, ref damageWaveConfig);
        }
    }

    public void Kill()
    {
        Health = 0f;
    }

    /// <summary>
    /// The bunker stays active after this; PrepareToFinish still has to run to reset it for the
    /// pool.
    /// </summary>
    private void OnDeath()
    {
        audioSource.Stop();

        StartExplosionEffect();
        RemoveEntities();
        transformToAnimate.gameObject.SetActive(false);
        // The static hexes are released over a tiny fraction of the fall time, 0.02 seconds with
        // the default of 2.
        HexManager.Instance.ReleaseStatics(fallingDuration * 0.01f);

        if (sequence != null && !sequence.IsComplete())
            sequence.Kill();

        if (hitTweener != null && !hitTweener.IsComplete())
            hitTweener.Kill();

        sequence = null;
        hitTweener = null;
    }

    private void AddEntities()
    {
        Vector2 pos = MathTools.XZ(transform.position);
        SystemsManager.Instance.ObstaclesSystem.CreateEntity(obstacleEntity,
            new ObstacleEntityData
            {
                position = pos, 
                radius = radiusObstacles
            });

        // The two static units use different instance IDs as hashes, the root object's and the
        // model's, so each layer's entry has its own key.
        SystemsManager.Instance.StaticUnitsSystem.CreateEntity(damageObstacleEntity,
            new StaticUnitEntityData
            {
                position = pos,
                radius = radiusObstacles,
                collisionLayer = CollisionLayer.Heroes,
                hash = gameObject.GetInstanceID(),
                damageData = Tools.defaultDamageData,
                unit = this
            });
        
        SystemsManager.Instance.StaticUnitsSystem.CreateEntity(friendlyDamageObstacleEntity,
            new StaticUnitEntityData
            {
                position = pos,
                radius = radiusObstacles, 
                collisionLayer = CollisionLayer.ArenaUnits,
                hash = transformToAnimate.gameObject.GetInstanceID(),
                damageData = Tools.defaultDamageData, 
                unit = this
            });

        SystemsManager.Instance.BunkerSystem.CreateEntity(bunkerEntity,
            new BunkerEntityData
            {
                position = pos,
                radius = radiusObstacles,
                collisionLayer = CollisionLayer.Heroes,
                priority = ZombieTargetPriority.Normal,
                hash = gameObject.GetInstanceID(),
                damageData = Tools.defaultDamageData
            });
    }

    /// <summary>
    /// Claims round(radius) plus 1 cells around the bunker, which is 4 for 3.05.
    /// </summary>
    private void AddUsedArea()
    {
        usedArea = HexManager.Instance.AddUsedArea(MathTools.XZ(transform.position), 
            (uint) (Mathf.RoundToInt(radiusObstacles) + 1));
    }

    private void RemoveEntities()
    {
        if (SystemsManager.Instance.ObstaclesSystem.HasEntity(obstacleEntity))
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(obstacleEntity);

        if (SystemsManager.Instance.StaticUnitsSystem.HasEntity(damageObstacleEntity))
            SystemsManager.Instance.StaticUnitsSystem.DestroyEntity(damageObstacleEntity);
        
        if (SystemsManager.Instance.StaticUnitsSystem.HasEntity(friendlyDamageObstacleEntity))
            SystemsManager.Instance.StaticUnitsSystem.DestroyEntity(friendlyDamageObstacleEntity);

        if (SystemsManager.Instance.BunkerSystem.HasEntity(bunkerEntity))
	        SystemsManager.Instance.BunkerSystem.DestroyEntity(bunkerEntity);

        HexManager.Instance.RemoveUsedArea(usedArea);
        usedArea = null;
    }

    private void StartExplosionEffect()
    {
        SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(transform.position);
        explosionEffectGameObject.SetActive(true);
        audioSource.PlayOneShot(ExplosionAudioClip);
    }

    /// <summary>
    /// Each clip property picks a random clip, or returns null when its array is empty.
    /// </summary>
    private AudioClip FallingAudioClip => fallingAudioClips.Length > 0 ? 
        fallingAudioClips[Random.Range(0, fallingAudioClips.Length)] : null;
    
    private AudioClip ExplosionAudioClip => explosionAudioClips.Length > 0 ?
        explosionAudioClips[Random.Range(0, explosionAudioClips.Length)] : null;

    private AudioClip FenceShakeAudioClip => fenceShakeAudioClips.Length > 0 ?
        fenceShakeAudioClips[Random.Range(0, fenceShakeAudioClips.Length)] : null;
        

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        // When deltaTime is zero, for example while paused, the tint is skipped and the wave
        // cooldown stops counting.
        if (deltaTime != 0)
        {
            // The board under the bunker is re-tinted every frame out to ceil(radius) cells.
            HexManager.Instance.HexialСolor(MathTools.XZ(transform.position),       
                (uint) Mathf.CeilToInt(radiusObstacles), 0, boardColor);
            damageWaveCooldownTime += deltaTime;
        }
    }
}
