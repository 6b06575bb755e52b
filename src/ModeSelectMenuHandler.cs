using UnityEngine;
using DG.Tweening;

/// <summary>
/// Выбор режима менеджера
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public sealed class ModeSelectMenuHandler : MenuHandler
{
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Выбрать игровой мод
    /// </summary>
    private void SelectMode(ModeType mode)
    {
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameMode = mode;
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    /// <summary>
    /// Что делать, когда выходит?
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.Close);
    }

    /// <summary>
    /// Что делать, когда запускается игровой режим "Выживание"?
    /// </summary>
    public void OnModeSurvival()
    {
        SelectMode(ModeType.Survival);
    }

    /// <summary>
    /// Что делать, когда запускается игровой режим "Защита башни"?
    /// </summary>
    public void OnModeTd()
    {
        SelectMode(ModeType.Td);
    }

    /// <summary>
    /// Что делать, когда выбрали режим "Кооператив"?
    /// </summary>
    public void OnModeCoop()
    {
        // Co-op goes through the lobby, not straight into the game.
        ShowMenu(MenuType.Tilt5CoopLobby, CloseOptions.Close);
    }

    public void OnMenuActivated()
    {
        // Input is disabled one frame after activation, and it stays off until OnAnimationFinished
        // enables it again.
        InvokeTools.Invoke(this, DisableInteractable, float.Epsilon);
    }

    private void DisableInteractable()
    {
        canvasGroup.interactable = false;
    }

    private void OnAnimationFinished()
    {
        canvasGroup.interactable = true;
    }
}
