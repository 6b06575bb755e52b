/*
 * Asset holding the two clips that SelectableSoundComponent plays: one for selection, one for
 * submit or click.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SelectableSoundConfig", menuName = "ScriptableObjects/SelectableSoundConfig")]
public class SelectableSoundConfig : ScriptableObject
{
    [SerializeField]
    private AudioClip selectionAudioClip;

    [SerializeField]
    private AudioClip clickAudioClip;

    public AudioClip SelectionAudioClip => selectionAudioClip;

    public AudioClip ClickAudioClip => clickAudioClip;
}
