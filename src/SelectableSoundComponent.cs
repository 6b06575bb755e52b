/*
 * Plays UI sounds from a shared config. A select or pointer-enter plays the selection clip once
 * per change from deselected to selected, and a submit or pointer click plays the click clip. A
 * frame stamp set on enable silences the selection clip in the frame the object becomes enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Selectable))]
public class SelectableSoundComponent : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private SelectableSoundConfig soundConfig;

    /// <summary>
    /// Starts as Deselected, the enum's default, so the first select can play a sound.
    /// </summary>
    private SelectionState selectionState;

    private enum SelectionState
    {
        Deselected,
        Selected
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // The click clip ignores CanPlaySound and plays even in the enable frame.
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.ClickAudioClip);
    }

    public void OnSelect(BaseEventData eventData)
    {
        Select();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        Deselect();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.ClickAudioClip);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Select();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Deselect();
    }

    /// <summary>
    /// -1 means disabled; otherwise this holds the Time.frameCount at which the component was
    /// enabled.
    /// </summary>
    private int enableFrame = -1;

    public bool CanPlaySound
    {
        get
        {
            // True only when the component is enabled and the current frame is later than the
            // enable frame. An element selected in the same frame it is enabled stays silent.
            return enableFrame >= 0 && Time.frameCount != enableFrame;
        }
        set
        {
            enableFrame = value ? Time.frameCount : -1;
        }
    }

    private void OnEnable()
    {
        CanPlaySound = true;
    }

    private void OnDisable()
    {
        CanPlaySound = false;
    }

    private void Select()
    {
        // A pointer enter on an element already selected by navigation does not replay the sound.
        if (selectionState != SelectionState.Selected)
        {
            selectionState = SelectionState.Selected;
            if (CanPlaySound)
            {
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.SelectionAudioClip);
            }
        }
    }

    private void Deselect()
    {
        selectionState = SelectionState.Deselected;
    }
}
