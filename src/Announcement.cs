/*
 * Shows one line of announcer text and tracks its state through flags that the Animator drives.
 * PlayWithText activates the object and marks it playing. Animation events later call the two
 * OnAnimationEvent methods, which raise OnFadingStarted and OnPlayingFinished, and the second one
 * deactivates the object. Interrupt only sets a trigger, so the flags change only when those
 * events fire.
 */
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
[RequireComponent(typeof(FontComponent))]
[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class Announcement : MonoBehaviour
{
    private static readonly int parameterInterrupt = Animator.StringToHash("Interrupt");

    private TextMeshProUGUI textGui;
    private Animator animator;

    public bool IsPlaying { get; private set; }
    public bool IsFading { get; private set; }

    public event Action OnFadingStarted = delegate {};
    public event Action OnPlayingFinished = delegate {};

    private void Awake()
    {
        textGui = GetComponent<TextMeshProUGUI>();
        animator = GetComponent<Animator>();

        gameObject.SetActive(false);

        IsPlaying = false;
    }

    public void PlayWithText(string text)
    {
        gameObject.SetActive(true);
        // Clears a trigger left over from an earlier Interrupt, so the new text is not cut short
        // at once.
        animator.ResetTrigger(parameterInterrupt);

        textGui.text = text;

        IsPlaying = true;
        IsFading = false;
    }

    public void Interrupt()
    {
        animator.SetTrigger(parameterInterrupt);
    }

    public void OnAnimationEventFadingStart()
    {
        IsFading = true;
        OnFadingStarted();
    }

    public void OnAnimationEventFadingFinish()
    {
        IsPlaying = false;
        IsFading = false;

        gameObject.SetActive(false);

        OnPlayingFinished();
    }
}
