/*
 * Starts a co-op game for two, three or four players, or goes back to mode selection. The lobby
 * ignores input from activation until its animation reports that it has finished.
 */
using UnityEngine;

public class Tilt5CoopLobbyMenuHandler : MenuHandler
{
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    private void SelectPlayerCount(int playerCount)
    {
        // The player count and the mode are set first, and the change of game state comes last.
        SceneSingletonBehaviour<GameManager>.Instance.coopPlayerCount = (uint)playerCount;
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameMode = ModeType.Coop;
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    public void OnBack()
    {
        ShowMenu(MenuType.ModeSelect, CloseOptions.Close);
    }

    public void OnSelectTwoPlayers()
    {
        SelectPlayerCount(2);
    }

    public void OnSelectThreePlayers()
    {
        SelectPlayerCount(3);
    }

    public void OnSelectFourPlayers()
    {
        SelectPlayerCount(4);
    }

    public void OnMenuActivated()
    {
        // Interaction is turned off after the shortest possible delay, and only
        // OnAnimationFinished turns it back on. Buttons cannot be used during the intro animation.
        InvokeTools.Invoke(this, DisableInteractable, float.Epsilon);
    }

    private void DisableInteractable()
    {
        canvasGroup.interactable = false;
    }

    // Animation callback
    private void OnAnimationFinished()
    {
        canvasGroup.interactable = true;
    }
}
