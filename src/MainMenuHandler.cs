using UnityEngine;

/// <summary>
/// Обработчик меню, который обслуживает очки лидеров, опций, состояния и кредиты
/// </summary>
public sealed class MainMenuHandler : MenuHandler
{
    /// <summary>
    /// Что делать, когда воспроизводить?
    /// </summary>
    public void OnPlay()
    {
        ShowMenu(MenuType.ModeSelect, CloseOptions.Hide);
    }

    /// <summary>
    /// Что делать, когда редактировать параметры?
    /// </summary>
    public void OnOptions()
    {
        ShowMenu(MenuType.Options, CloseOptions.Hide);
    }

    /// <summary>
    /// Что делать, когда открывать статистику?
    /// </summary>
    public void OnStatistics()
    {
        ShowMenu(MenuType.Statistics, CloseOptions.Hide);
    }

    /// <summary>
    /// Что делать, когда доска лидеров показывает?
    /// </summary>
    public void OnLeaderBoards()
    {
        // The leaderboards open only with network access, a signed-in account and network services
        // available; otherwise the matching error popup is shown.
        if (!AutoSingletonBehaviour<NetworkServicesManager>.Instance.NetworkService.IsNetworkAvailable)
        {
            PopupTools.Show(PopupType.ErrorConnection);
        }
        else if (!AutoSingletonBehaviour<NetworkServicesManager>.Instance.AccountService.IsSignedIn ||
            !AutoSingletonBehaviour<NetworkServicesManager>.Instance.AccountService.HasNetworkServices)
        {
            PopupTools.Show(PopupType.ErrorAccount);
        }
        else
        {
            ShowMenu(MenuType.Leaderboards, CloseOptions.Hide);
        }
    }

    /// <summary>
    /// Что делать, когда смотреть авторов?
    /// </summary>
    public void OnCredits()
    {
        ShowMenu(MenuType.TILT5Credits, CloseOptions.Hide);
    }

    /// <summary>
    /// Что делать, когда меню готово к работе?
    /// </summary>
    public void OnMenuActivated()
    {
        // Going back to the main menu puts the game state back to Menu.
        SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState = GameState.Menu;
    }

    /// <summary>
    /// Что делать, когда манеджер пытается выйти?
    /// </summary>
    public void OnExit()
    {
        Application.Quit();
    }
}
