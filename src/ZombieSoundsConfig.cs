/*
 * Asset holding sets of zombie sounds. Each clip property picks a random entry on every read and
 * returns null when its array is empty, so two reads in a row can return different clips. Melee
 * attack clips come from a weighted SoundsVariants choice.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ZombieSoundsConfig", menuName = "ScriptableObjects/ZombieSoundsConfig")]
public class ZombieSoundsConfig : ScriptableObject
{
    [SerializeField]
    private AudioClip[] deathAudioClips;
    [SerializeField]
    private AudioClip[] deathFallAudioClips;
    [SerializeField]
    private AudioClip[] takeDamageAudioClips;
    [SerializeField]
    private AudioClip[] takeDamageIceAudioClips;
    [SerializeField]
    private AudioClip[] takeDamageToxicAudioClips;
    [SerializeField]
    private SoundsVariants meleeAttackVariants;

    public AudioClip DeathAudioClip { get { return deathAudioClips.Length != 0 ? deathAudioClips[UnityEngine.Random.Range(0, deathAudioClips.Length)] : null; } }
    public AudioClip DeathFallAudioClip { get { return deathFallAudioClips.Length != 0 ? deathFallAudioClips[UnityEngine.Random.Range(0, deathFallAudioClips.Length)] : null; } }
    public AudioClip TakeDamageAudioClip { get { return takeDamageAudioClips.Length != 0 ? takeDamageAudioClips[UnityEngine.Random.Range(0, takeDamageAudioClips.Length)] : null; } }
    public AudioClip TakeDamageIceAudioClip { get { return takeDamageIceAudioClips.Length != 0 ? takeDamageIceAudioClips[UnityEngine.Random.Range(0, takeDamageIceAudioClips.Length)] : null; } }
    public AudioClip TakeDamageToxicAudioClip { get { return takeDamageToxicAudioClips.Length != 0 ? takeDamageToxicAudioClips[UnityEngine.Random.Range(0, takeDamageToxicAudioClips.Length)] : null; } }
    /// <summary>
    /// Passes the weight straight to meleeAttackVariants.Variant, using 0 when no weight is given.
    /// </summary>
    public AudioClip MeleeAttackAudioClip(float weight = 0f) { return meleeAttackVariants.Variant(weight); }
}
