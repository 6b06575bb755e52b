/*
 * Game event config that also carries an audio clip set in the Inspector.
 */
using UnityEngine;

public class AudioClipGameEventConfig : GameEventConfig
{
    [Header("Audio")]
    [SerializeField] private AudioClip audioClip;

    public AudioClip AudioClip
    {
        get
        {
            return audioClip;
        }
    }
}
