/*
 * A default arena unit with the same hit reaction as the nut: a clamped scale pulse, a PumpkinHit
 * effect at the hit position, a random hit clip, and damage taken straight from Health, calling
 * Kill once it reaches zero.
 */
using DG.Tweening;
using VELTENOR.Entities;
using UnityEngine;

public class PumpkinArenaUnitController : DefaultArenaUnitController
{
    [Header("Hit scale settings")]

    [SerializeField]
    private float minScale;

    [SerializeField]
    private float hitScaleFactor;

    [Header("Hit AudioClips")]

    [SerializeField]
    private AudioClip[] hitAudioClips;

    public override void TakeDamage(ref DamageData damageData)
    {
        if (hitTweener == null)
        {
            // The new scale is the current x scale plus hitScaleFactor, never below minScale; a
            // new pulse starts only after the last one has completed.
            float scale = Mathf.Max(transformToAnimate.localScale.x + hitScaleFactor, minScale);

            hitTweener = transformToAnimate.DOScale(new Vector3(scale, scale, scale), hitDuration).SetEase(Ease.InOutElastic)
                .OnComplete(() => hitTweener = null);
        }


        Vector3 effectPosition = MathTools.XAY(damageData.position, damageData.height);

        GameObject effect = EffectsManager.Instance.InstantiateEffect(EffectType.PumpkinHit);

        effect.transform.position = effectPosition;


        audioSource.PlayOneShot(hitAudioClips.Length > 0 ? hitAudioClips[Random.Range(0, hitAudioClips.Length)] : null);

        Health -= damageData.damage;
        if (Health <= 0.0f)
            Kill();
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();

        // Restores unit scale, since a pulse may have left the unit resized.
        transformToAnimate.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }
}
