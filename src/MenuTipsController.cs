/*
 * Shows a random localized menu tip in a child TextMeshPro text. Start collects every localization
 * id with the tips prefix, adds the streaming tips when that feature is supported, and shows one
 * at random. Enabling plays the Appear state and schedules Change every timeToChangeTip seconds,
 * which plays the Idle state. Disabling stops all coroutines on this behaviour.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

#pragma warning disable 649
[RequireComponent(typeof(Animator))]
public sealed class MenuTipsController : MonoBehaviour
{
    private TextMeshProUGUI text;
    private Animator animator;
    private List<string> tipsIds;

    [SerializeField]
    private float timeToChangeTip = 7.5f;

    [SerializeField]
    private string tipsPrefix = "MENU_TIPS_";

    [SerializeField]
    private string tipsStreamingPrefix = "MENU_TIPSTWITCH_";

    private void Awake()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so Show has already been scheduled before the ids
        // exist.
        tipsIds = LocalizationManager.Instance.GetIdsWithPrefix(tipsPrefix);

        if (FeatureTools.IsSupported(FeatureType.Streaming))
        {
            List<string> twitchIds = LocalizationManager.Instance.GetIdsWithPrefix(tipsStreamingPrefix);
            tipsIds.AddRange(twitchIds);
        }

        UpdateText();
    }

    private void OnEnable()
    {
        Show();
    }
    
    private void OnDisable()
    {
        Hide();
    }

    private void UpdateText()
    {
        // An empty list leaves the current text; the int Random.Range excludes its upper bound, so
        // the index stays in range.
        if (tipsIds.Count > 0)
        {
            text.text = LocalizationManager.Instance.Get(tipsIds[Random.Range(0, tipsIds.Count)]);
        }
    }

    private void Change()
    {
        // Skips the animation if the repeating call fires while the component is inactive or
        // disabled.
        if (isActiveAndEnabled)
        {
            AnimationStates.Play(animator, AnimationState.Idle);
        }
    }

    public void Show()
    {
        AnimationStates.Play(animator, AnimationState.Appear);
        InvokeTools.InvokeRepeating(this, Change, timeToChangeTip, timeToChangeTip);
    }

    public void Hide()
    {
        // Only coroutines are stopped; no hide animation is played.
        StopAllCoroutines();
    }
}
