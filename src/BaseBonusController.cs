/*
 * Runs a pooled pickup that, while active, registers itself with the bonus entity system and a hex
 * used area. It counts its lifetime each frame and hides itself once Duration passes or a hero
 * collects it. The manager creates it and calls Init once, then calls PrepareToStart on each
 * spawn. Hide removes the registrations, then either sets the Disappearing animator flag, after
 * which OnAnimationEventDisappearingFinished hands the bonus to the manager's Destroy, or, without
 * an Animator, hands it over at once.
 */
using System;
using CustomAttributes;
using VELTENOR.Entities;
using TiltFive;
using UnityEngine;

[SelectionBase]
[DisallowMultipleComponent]
public class BaseBonusController : MonoBehaviour, IPoolElement
{
    [Header("Config")]
    [SerializeField]
    private BonusType type;

    /// <summary>
    /// The default of infinity means a bonus never expires unless the inspector sets a finite
    /// value.
    /// </summary>
    [SerializeField, Positive]
    private float duration = Mathf.Infinity;

    [SerializeField, Positive]
    private float radius = 0.5f;

    [SerializeField, Positive]
    private float collectionRadius = 0.6f;

    [Header("AudioClips")]
    [SerializeField]
    protected AudioClip appearingAudioClip;

    [SerializeField]
	protected AudioClip disappearingAudioClip;

	private static readonly int parameterDisappearingHash = Animator.StringToHash("Disappearing");

	private AudioSource audioSource;
    private Animator animator;

    /// <summary>
    /// Non-null exactly while the entity and the used area are registered; RemoveObstacles keys off
    /// it, so a second call only clears the field.
    /// </summary>
    private HexUsedArea usedArea;
    private float time;

    private Entity entity = new Entity();

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        if (deltaTime != 0)
        {
            time += deltaTime;
            // The Duration property is checked, not the field, so EnableForceIdleState can stop
            // expiry without losing the configured value.
            if (time > Duration)
            {
                Hide();
            }
        }
    }

    public virtual void Init()
    {
        audioSource = GetComponentInChildren<AudioSource>();
        animator = GetComponent<Animator>();
    }

    public virtual void PrepareToStart()
    {
        Duration = duration;
        audioSource.PlayOneShot(appearingAudioClip);
        time = 0;

        if (animator)
        {
            animator.SetBool(parameterDisappearingHash, false);
        }

        AddObstaclesAndUsedArea();
    }

    public virtual void PrepareToFinish()
    {
        RemoveObstacles();
    }

    public BonusType Type => type;

    public float Radius => radius;

    public float Duration { get; set; }

    public virtual void Collect(HeroController hero)
    {
        AutoSingletonBehaviour<PadsManager>.Instance.VibrateBonusCollected(hero.PlayerIndex);
        // Hero index 0 maps to PlayerIndex value 1, index 1 to value 2.
        Wand.TrySendImpulse(0.2f, 0.3f, (PlayerIndex)hero.PlayerIndex + 1);
        Hide();
    }

    public void EnableForceIdleState(bool enable)
    {
        Duration = enable ? float.PositiveInfinity : duration;
    }

    public void Hide()
    {
        RemoveObstacles();
        time = 0;
        audioSource.PlayOneShot(disappearingAudioClip);

        if (animator)
        {
            animator.SetBool(parameterDisappearingHash, true);
        }
        else
        {
            SceneSingletonBehaviour<BonusesManager>.Instance.Destroy(this);
        }
    }

    protected void AddObstaclesAndUsedArea()
    {
        // Clears any earlier registration first, so a repeated call leaves one entity and one
        // area.
        RemoveObstacles();

        Vector2 position = transform.localPosition.XZ();
        SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.CreateEntity(entity, new BonusEntityData
        {
            position = position,
            radius = collectionRadius,
            bonus = this
        });

        // The hex area uses the radius rounded to a whole number: 1.4 becomes 1, and 0.5 becomes 0
        // because Mathf.RoundToInt rounds halves to even.
        usedArea = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(position, (uint)Mathf.RoundToInt(radius));
    }

    protected void RemoveObstacles()
    {
        if (usedArea != null)
        {
            SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
            SceneSingletonBehaviour<SystemsManager>.Instance.BonusesSystem.DestroyEntity(entity);
        }

        usedArea = null;
    }

    public void OnAnimationEventDisappearingFinished()
    {
        SceneSingletonBehaviour<BonusesManager>.Instance.Destroy(this);
    }
}
