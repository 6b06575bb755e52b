/*
 * Back opens the main menu and Prev opens the TILT5 credits; both close this menu first.
 */
using UnityEngine;

public sealed class BSCreditsMenuHandler : MenuHandler
{
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.Close);
    }

    public void OnPrev()
    {
        ShowMenu(MenuType.TILT5Credits, CloseOptions.Close);
    }
}
