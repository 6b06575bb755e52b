/*
 * Plays the chosen animation state on the attached Animator each time the object is enabled, after
 * animateAfterTime via InvokeTools; OnDisable stops all coroutines on this component.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class AnimateComponent : MonoBehaviour
{
    [SerializeField]
    private float animateAfterTime = 0f;
    [SerializeField]
    private AnimationState onEnableState = AnimationState.Appear;
    
    private Animator animator;
    
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // Scheduled again on every enable, so the state replays each time the object is shown.
        InvokeTools.Invoke(this, PlayEnableState, animateAfterTime);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void PlayEnableState()
    {
        AnimationStates.Play(animator, onEnableState);
    }
}
