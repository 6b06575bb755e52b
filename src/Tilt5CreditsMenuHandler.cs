/// <summary>
/// Back returns to the main menu; Next opens BSCredits. Both close this menu.
/// </summary>
public sealed class Tilt5CreditsMenuHandler : MenuHandler
{
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.Close);
    }

    public void OnNext()
    {
        ShowMenu(MenuType.BSCredits, CloseOptions.Close);
    }
}
