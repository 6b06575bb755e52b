/*
 * Perk config that adds one inspector-assigned audio clip, exposed read-only.
 */
using UnityEngine;

public class AudioClipPerkConfig : PerkConfig
{
    #region Variables

    [Header("Audio")]

    [SerializeField]
    AudioClip audioClip;

    #endregion Variables



    #region Properties

    public AudioClip AudioClip
    {
        get { return audioClip; }
    }

    #endregion Properties
}
