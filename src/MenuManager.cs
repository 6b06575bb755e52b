using System.Collections.Generic;
using CustomAttributes;
using UnityEngine;

/// <summary>
/// Manager for showing and closing all menus.
/// </summary>
public sealed class MenuManager : SceneSingletonBehaviour<MenuManager>
{
    /// <summary>
    /// Serialized pair linking a menu prefab to the MenuType key used to look it up.
    /// </summary>
    [System.Serializable]
    private class MenuItem
    {
        public MenuComponent menu;
        public MenuType type = MenuType.Main;
    }

    /// <summary>
    /// Root component's tag to find the canvas root at the scene.
    /// </summary>
    [SerializeField, TagAsString]
    private string menuRootTag = "";

    /// <summary>
    /// Menu prefabs with it's ids.
    /// </summary>
    [SerializeField, Expand(true, false, "type", "menu")]
    private List<MenuItem> menuPrefabs;

    /// <summary>
    /// Menu type shown at start.
    /// </summary>
    [Space(5)]
    [SerializeField]
    private MenuType menuOpendAtStart;

    /// <summary>
    /// Instances of menu components.
    /// </summary>
    private Dictionary<MenuType, MenuComponent> menus = new Dictionary<MenuType, MenuComponent>();

    [SerializeField]
    private Material NoZTestMaterial;

    /// <summary>
    /// Shows menu by menu ID.
    /// </summary>
    /// <param name="menuType">Menu ID.</param>
    public void Show(MenuType menuType) {
        // Every other menu is deactivated first, so this menu alone takes input and keeps its
        // selection on top.
        if (menus.TryGetValue(menuType, out MenuComponent menu)) {
            // Input is cleared so the press that opened the menu does not act inside it.
            Input.ResetInputAxes();
            DeactivateAll();
            menu.Show();
        } else {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    /// <summary>
    /// Hides menu by menu ID.
    /// </summary>
    /// <param name="menuType">Menu ID.</param>
    public void Hide(MenuType menuType) {
        if (menus.TryGetValue(menuType, out MenuComponent menu)) {
            menu.Hide();
            Input.ResetInputAxes();
            // The other menus are reactivated for input after the hide; a repeated type in
            // menuPrefabs keeps only its last instance.
            ActivateAll();
        } else {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    /// <summary>
    /// Closes menu by menu ID.
    /// </summary>
    /// <param name="menuType">Menu ID.</param>
    public void Close(MenuType menuType) {
        if (menus.TryGetValue(menuType, out MenuComponent menu)) {
            menu.Close();
            Input.ResetInputAxes();
            ActivateAll();
        } else {
            Debug.LogError("Menu not found " + menuType);
        }
    }

    /// <summary>
    /// Hides menu by GameObject instance.
    /// </summary>
    /// <param name="menuGameObject">>GameObject instance.</param>
    public void Hide(GameObject menuGameObject) {
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            // Matches by instance, so a GameObject that is not a managed menu is ignored without
            // an error.
            if (menu.Value.gameObject == menuGameObject) {
                menu.Value.Hide();
                Input.ResetInputAxes();
                ActivateAll();
                break;
            }
        }
    }

    /// <summary>
    /// Closes menu by GameObject instance.
    /// </summary>
    /// <param name="menuGameObject">>GameObject instance.</param>
    public void Close(GameObject menuGameObject) {
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            if (menu.Value.gameObject == menuGameObject) {
                menu.Value.Close();
                Input.ResetInputAxes();
                ActivateAll();
                break;
            }
        }
    }

    /// <summary>
    /// Hide all menus.
    /// </summary>
    public void HideAll() {
        // Unlike Hide(MenuType), this neither resets input nor reactivates the remaining menus.
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            menu.Value.Hide();
        }
    }

    /// <summary>
    /// Close all menus.
    /// </summary>
    public void CloseAll() {
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            menu.Value.Close();
        }
    }

    /// <summary>
    /// Activates all menus. 
    /// All elements in all menus becomes active for input.
    /// Designed for internal using.
    /// </summary>
    private void ActivateAll() {
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            menu.Value.Activate();
        }
    }

    /// <summary>
    /// Deactivates all menus. 
    /// All elements in all menus becomes inactive for input.
    /// Designed for internal using.
    /// </summary>
    private void DeactivateAll() {
        foreach (KeyValuePair<MenuType, MenuComponent> menu in menus) {
            menu.Value.Deactivate();
        }
    }

    /// <summary>
    /// Method from SceneSingletonBehaviour.
    /// </summary>
    protected override void Init() {
    }

    private void Start() {
        // The tag must match a scene object; if none is found, root is null and the first
        // Instantiate throws.
        GameObject root = GameObject.FindGameObjectWithTag(menuRootTag);
        // Clearing first means a repeated MenuType in the list keeps only the last instance.
        menus.Clear();
        foreach (MenuItem menuItem in menuPrefabs) {
            MenuComponent instance = Instantiate(menuItem.menu, root.transform, false);
            instance.Init();
            menus[menuItem.type] = instance;

            foreach (UnityEngine.UI.Image image in instance.GetComponentsInChildren<UnityEngine.UI.Image>(true)) {
                // Every Image, including inactive ones, gets the same material, so menu images do
                // not depend on the depth test.
                image.material = NoZTestMaterial;
            }
        }

        // None means no menu opens at start; any other type must be in the list or Show logs an
        // error.
        if ((menuOpendAtStart) != MenuType.None) {
            Show(menuOpendAtStart);
        }
    }
}
