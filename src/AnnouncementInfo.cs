/*
 * Holds one announcement's text, given either as literal text or as a localization key, together
 * with clips to pick a sound from. Text resolves through LocalizationManager on each read when
 * useTextId is set.
 */
using System;
using UnityEngine;

[Serializable]
// ReSharper disable once InconsistentNaming
public struct AnnouncementInfo
{
    [SerializeField] private bool useTextId;
    
    [SerializeField, CustomAttributes.EnumAsString(typeof(LocalizationKey), "ANNOUNCER")]
    private string textId;
    
    [SerializeField] private string text;

    [SerializeField] private AudioClip[] audioClips;

    public string Text
    {
        get {
            return useTextId ? LocalizationManager.Instance.Get(textId) : text;
        }
    }

    public AudioClip AudioClip
    {
        get
        {
            // Picks a random clip on each read: the int overload of Range excludes its upper
            // bound, so every index can be chosen. A null or empty array yields null.
            return audioClips != null && audioClips.Length > 0 ? audioClips[UnityEngine.Random.Range(0, audioClips.Length)] : null;
        }
    }
    
    public AudioClip[] AudioClips
    {
        get
        {
            return audioClips;
        }
    }

    public AnnouncementInfo(bool isTextId, string text, AudioClip[] audioClips)
    {
        useTextId = isTextId;

        // The constructor's text argument fills only the field that matches isTextId, and the
        // other field is set empty.
        textId = isTextId ? text : "";

        this.text = isTextId ? "" : text;

        this.audioClips = audioClips;
    }
}
