/*
 * Picks an audio clip: the weight selects one variant group, then a random clip is taken from that
 * group.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundsVariants
{
    [SerializeField]
    private SoundVariants[] variants;

    /// <summary>
    /// Gets a variant clip
    /// </summary>
    /// <param name="weight">Weight should be between 0 and 1</param>
    public AudioClip Variant(float weight)
    {
        // Clamping below 1 keeps the index in range: with 3 groups, weight 0.5 gives index 1 and
        // weight 1 gives index 2.
        var index = Mathf.FloorToInt(variants.Length * Mathf.Clamp(weight, 0, 0.9999f));
        return variants[index].RandomClip;
    }

    [Serializable]
    private class SoundVariants
    {
        [SerializeField]
        private AudioClip[] audioClips;

        public AudioClip RandomClip
        {
            get
            {
                // An empty group yields null.
                if (audioClips.Length == 0)
                {
                    return null;
                }

                var index = UnityEngine.Random.Range(0, audioClips.Length);
                return audioClips[index];
            }
        }
    }
}
