/*
 * Shows up to four perks that the selecting player's hero can take, pausing the game while the
 * menu is open. When enabled during a started game, it asks PerksManager to fill perksInfo for
 * that hero and copies names, descriptions and icons into the matching visual slots. Choosing a
 * slot applies that perk to the hero, clears the cached perks and closes the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Обработчик Менеджера Перков
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class PerksMenuHandler : MenuHandler
{
    /// <summary>
    /// One on-screen slot; slot i shows perksInfo[i].
    /// </summary>
    [Serializable]
    private struct PerkVisualization
    {
        [SerializeField]
        private Image timedIcon;
        [SerializeField]
        private Image perkIcon;
        [SerializeField]
        private TextMeshProUGUI name;
        [SerializeField]
        private TextMeshProUGUI desc;

        public Image TimedIcon { get => timedIcon; }
        public Image PerkIcon { get => perkIcon; }
        public TextMeshProUGUI Name { get => name; }
        public TextMeshProUGUI Desc { get => desc; }
    }

    [SerializeField]
    private PerkVisualization[] perkVisualization;

    /// <summary>
    /// Filled in place by PerksManager and nulled again by ResetPerksInfo on disable or after a
    /// choice.
    /// </summary>
    private PerkConfig[] perksInfo = new PerkConfig[4];
    private CanvasGroup canvasGroup;
    private Animator animator;
    private HeroController ownerHeroController;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        ResetPerksInfo();
    }

    private void OnEnable()
    {
        // Outside a started game nothing is filled and the intro animation is not played.
        if (SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState == GameState.Started)
        {
            var ownerPlayerIndex = SceneSingletonBehaviour<PerksManager>.Instance.SelectingPerkPlayerIndex;
            ownerHeroController = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(ownerPlayerIndex);
            if (ownerHeroController != null)
            {
                SceneSingletonBehaviour<PerksManager>.Instance.FillArrayOfSupportedPerks(ownerHeroController, ref perksInfo);
                for (int i = 0; i < perkVisualization.Length; i++)
                {
                    perkVisualization[i].Name.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perksInfo[i].NameId);
                    perkVisualization[i].Desc.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perksInfo[i].DescriptionId);
                    perkVisualization[i].PerkIcon.sprite = perksInfo[i].Icon;
                    // The timed marker appears only for a positive, finite duration, so both zero
                    // and infinity count as untimed.
                    perkVisualization[i].TimedIcon.gameObject.SetActive(perksInfo[i].Duration > 0.0f && !Single.IsInfinity(perksInfo[i].Duration));
                }
                // Lets button hints in the hierarchy switch to the selecting player's bindings.
                gameObject.ExecuteHierarchyAll<IButtonBindingsChanged>(null, (x, y) => x.OnChanged(ownerPlayerIndex));
            }
            animator.Play("Animation");
        }
    }

    private void OnDisable()
    {
        ResetPerksInfo();
    }

    private void ResetPerksInfo()
    {
        for (int i = 0; i < perksInfo.Length; i++)
        {
            perksInfo[i] = null;
        }
        ownerHeroController = null;
    }

    public void OnBack()
    {
        ShowMenu(MenuType.Pause, CloseOptions.None);
    }

    /// <summary>
    /// The index is clamped before lookup; the hero and perks must still be cached from OnEnable
    /// when this runs.
    /// </summary>
    public void OnPerkSelected(int index)
    {
        index = Mathf.Clamp(index, 0, perksInfo.Length);
        SceneSingletonBehaviour<PerksManager>.Instance.UsePerk(ownerHeroController, perksInfo[index].Type, true);
        ResetPerksInfo();
        SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
    }

    public void OnMenuActivated()
    {
        canvasGroup.alpha = 1.0f;
        canvasGroup.interactable = false;
        // Input stays off briefly after opening, then InvokeTools re-enables it after
        // float.Epsilon seconds.
        InvokeTools.Invoke(this, () => canvasGroup.interactable = true, float.Epsilon);
        SceneSingletonBehaviour<GameManager>.Instance.Pause();
        SceneSingletonBehaviour<AudioManager>.Instance.PauseAllSound();
    }

    /// <summary>
    /// Pairs with OnMenuActivated: hides the panel and resumes the game and audio.
    /// </summary>
    public void OnMenuDeactivated()
    {
        canvasGroup.alpha = 0.0f;
        SceneSingletonBehaviour<GameManager>.Instance.Resume();
        SceneSingletonBehaviour<AudioManager>.Instance.ResumeAllSound();
    }
}
