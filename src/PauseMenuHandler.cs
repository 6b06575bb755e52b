/// <summary>
/// Обработчики Менеджера Паузы
/// </summary>
public class PauseMenuHandler : MenuHandler
{
    /// <summary>
    /// Что делать, когда игра продолжается?
    /// </summary>
    public void OnResume()
    {
        SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
    }

    /// <summary>
    /// Что делать, когда игра перезапускается?
    /// </summary>
    public void OnRestart()
    {
        // Setting the Prepare state restarts the current mode.
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Prepare;
    }

    /// <summary>
    /// Что делать, когда выходим в главное меню?
    /// </summary>
    public void OnMainMenu()
    {
        ShowMenu(MenuType.Main, CloseOptions.CloseAll);
    }

    /// <summary>
    /// Что делать перед Menu активации?
    /// </summary>
    public void OnMenuActivated()
    {
        // Game and sound pause while this menu is open, and OnMenuDeactivated resumes both.
        SceneSingletonBehaviour<GameManager>.Instance.Pause();
        SceneSingletonBehaviour<AudioManager>.Instance.PauseAllSound();
    }

    /// <summary>
    /// Что делать когда меню Паузы закрывается?
    /// </summary>
    public void OnMenuDeactivated()
    {
        SceneSingletonBehaviour<GameManager>.Instance.Resume();
        SceneSingletonBehaviour<AudioManager>.Instance.ResumeAllSound();
    }
}
