/*
 * Perk config for an air strike that adds a start clip plus pools of falling and explosion clips,
 * all set in the inspector.
 */
using UnityEngine;

public class AirStrikePerkConfig : PerkConfig
{
    #region Variables

    [Header("Audio")]

    [SerializeField]
    AudioClip startAudioClip;

    [SerializeField]
    AudioClip[] fallingAudioClips;

    [SerializeField]
    AudioClip[] explosionAudioClips;

    #endregion Variables



    #region Properties

    public AudioClip StartAudioClip
    {
        get { return startAudioClip; }
    }

    /// <summary>
    /// Each read picks a new random clip, because the int overload of Random.Range excludes its
    /// upper bound and so yields 0 to Length-1. A null or empty array returns null.
    /// </summary>
    public AudioClip FallingAudioClip
    {
        get
        {
            if (fallingAudioClips != null && fallingAudioClips.Length > 0)
            {
                return fallingAudioClips[UnityEngine.Random.Range(0, fallingAudioClips.Length)];
            }
            return null;
        }

    }

    public AudioClip ExplosionAudioClip
    {
        get
        {
            if (explosionAudioClips != null && explosionAudioClips.Length > 0)
            {
                return explosionAudioClips[UnityEngine.Random.Range(0, explosionAudioClips.Length)];
            }
            return null;
        }
    }

    #endregion Properties
}
