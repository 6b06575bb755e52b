/*
 * Stores the audio clips for hero sounds in an editor asset. Each multi-clip property picks one
 * clip at random on every read, so two reads can return different clips, while the three resurrect
 * clips are single and returned as stored.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HeroSoundsConfig", menuName = "ScriptableObjects/HeroSoundsConfig")]
public class HeroSoundsConfig : ScriptableObject
{
    [SerializeField]
    private AudioClip[] deathAudioClips;

    [SerializeField]
    private AudioClip[] deathFallAudioClips;

    [SerializeField]
    private AudioClip[] takeDamageAudioClips;

    [SerializeField]
    private AudioClip[] meleeAttackAudioClips;

    [SerializeField]
    private AudioClip[] stepAudioClips;

    [SerializeField]
    private AudioClip[] stepClothAudioClips;

    [SerializeField]
    private AudioClip resurrectAudioClip;

    [SerializeField]
    private AudioClip resurrectLoopAudioClip;

    [SerializeField]
    private AudioClip resurrectFinishedAudioClip;

    public AudioClip DeathAudioClip
    {
        get
        {
            if (deathAudioClips.Length != 0)
            {
                // The int overload of Random.Range excludes its upper bound, so with 3 clips the
                // index is 0, 1 or 2 and never out of range.
                return deathAudioClips[Random.Range(0, deathAudioClips.Length)];
            }
            // An empty array gives null, so callers must handle a missing clip.
            return null;
        }
    }

    public AudioClip DeathFallAudioClip
    {
        get
        {
            if (deathFallAudioClips.Length != 0)
            {
                // Same selection as DeathAudioClip: uniform over the array, null when it is empty.
                return deathFallAudioClips[Random.Range(0, deathFallAudioClips.Length)];
            }
            return null;
        }
    }

    public AudioClip TakeDamageAudioClip
    {
        get
        {
            if (takeDamageAudioClips.Length != 0)
            {
                return takeDamageAudioClips[Random.Range(0, takeDamageAudioClips.Length)];
            }
            return null;
        }
    }

    public AudioClip MeleeAttackAudioClip
    {
        get
        {
            if (meleeAttackAudioClips.Length != 0)
            {
                return meleeAttackAudioClips[Random.Range(0, meleeAttackAudioClips.Length)];
            }
            return null;
        }
    }

    public AudioClip StepAudioClip
    {
        get
        {
            if (stepAudioClips.Length != 0)
            {
                // Read once per step, so consecutive steps can get the same clip; nothing rules
                // out the same pick twice in a row.
                return stepAudioClips[Random.Range(0, stepAudioClips.Length)];
            }
            return null;
        }
    }

    public AudioClip StepClothAudioClip
    {
        get
        {
            if (stepClothAudioClips.Length != 0)
            {
                return stepClothAudioClips[Random.Range(0, stepClothAudioClips.Length)];
            }
            return null;
        }
    }

    public AudioClip ResurrectAudioClip => resurrectAudioClip;

    public AudioClip ResurrectLoopAudioClip => resurrectLoopAudioClip;

    public AudioClip ResurrectFinishedAudioClip => resurrectFinishedAudioClip;
}
