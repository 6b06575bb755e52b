/*
 * Base for menu components that switch menus through the scene's MenuManager. ShowMenu first
 * applies one close or hide step, either to this menu's own object or to every menu, and then
 * shows the requested menu type.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(MenuComponent))]
public abstract class MenuHandler : MonoBehaviour
{
    protected enum CloseOptions
    {
        None,
        Hide,
        Close,
        HideAll,
        CloseAll,
    }

    /// <summary>
    /// None skips the close step, so the current menu stays open under the new one; Show runs after
    /// every option.
    /// </summary>
    protected void ShowMenu(MenuType type, CloseOptions closeOptions = CloseOptions.None)
    {
        switch (closeOptions)
        {
            case CloseOptions.Hide:
                SceneSingletonBehaviour<MenuManager>.Instance.Hide(gameObject);
                break;
            case CloseOptions.Close:
                SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
                break;
            case CloseOptions.HideAll:
                SceneSingletonBehaviour<MenuManager>.Instance.HideAll();
                break;
            case CloseOptions.CloseAll:
                SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();
                break;
        }

        SceneSingletonBehaviour<MenuManager>.Instance.Show(type);
    }
}
