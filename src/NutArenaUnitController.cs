/*
 * A default arena unit that, on each start, registers the areas of its child TargetAreasComponent
 * as entities in the TargetAreasSystem and removes them when it finishes or dies. A hit pulses the
 * unit's scale, spawns an effect at the hit point, plays a random clip and subtracts the damage
 * from Health directly.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class NutArenaUnitController : DefaultArenaUnitController
{
    [Header("Hit scale settings")]

    [SerializeField]
    private float minScale;

    [SerializeField]
    private float hitScaleFactor;

    [Header("Hit AudioClips")]

    [SerializeField]
    private AudioClip[] hitAudioClips;

    private TargetAreasComponent targetAreas;

    /// <summary>
    /// Holds the entities created for the current areas, so RemoveTargetAreas can destroy them all
    /// and release them for the next start.
    /// </summary>
    private SimplePool<Entity> targetAreasEntitiesPool = new SimplePool<Entity>(20);

    public override void PrepareToStart(float hpMultiplier)
    {
        base.PrepareToStart(hpMultiplier);

        if (targetAreas == null)
            targetAreas = GetComponentInChildren<TargetAreasComponent>();

        AddTargetAreas();
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        transformToAnimate.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        RemoveTargetAreas();
    }

    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null)
        {
            // Clamped from below; e.g. scale 1.0, hitScaleFactor -0.1 and minScale 0.95 give
            // max(0.9, 0.95) = 0.95.
            float scale = Mathf.Max(transformToAnimate.localScale.x + hitScaleFactor, minScale);

            // While a hit tween is running, hitTweener is not null, so further hits skip the scale
            // pulse but still take damage.
            hitTweener = transformToAnimate.DOScale(new Vector3(scale, scale, scale), hitDuration).SetEase(Ease.InOutElastic)
                .OnComplete(() => hitTweener = null);
        }


        Vector3 effectPosition = MathTools.XAY(damageData.position, damageData.height);

        GameObject effect = EffectsManager.Instance.InstantiateEffect(EffectType.NutHit);

        effect.transform.position = effectPosition;


        // With an empty array, null is passed instead of indexing into it.
        audioSource.PlayOneShot(hitAudioClips.Length > 0 ? hitAudioClips[Random.Range(0, hitAudioClips.Length)] : null);

        Health -= damageData.damage;
        if (Health <= 0.0f)
        {
            Kill();
            // Removes the areas as soon as the unit dies, not only in PrepareToFinish.
            RemoveTargetAreas();
        }
    }

    private void AddTargetAreas()
    {
        foreach(var targetArea in targetAreas.TargetAreas)
        {
            // radiusSqr is precomputed so distance checks can skip a square root.
            SystemsManager.Instance.TargetAreasSystem.CreateEntity(targetAreasEntitiesPool.GetNewObject(), new TargetAreaEntityData
            {
                position = targetArea.Position,
                target = targetArea.Target,
                radius = targetArea.Radius,
                radiusSqr = targetArea.Radius * targetArea.Radius
            });
        }
    }

    private void RemoveTargetAreas()
    {
        for (int i = 0; i < targetAreasEntitiesPool.Count; i++)
        {
            SystemsManager.Instance.TargetAreasSystem.DestroyEntity(targetAreasEntitiesPool[i]);
        }

        targetAreasEntitiesPool.ReleaseAll();
    }
}
