using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Universal menu implementation.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(CanvasGroup))]
public class MenuComponent : MonoBehaviour
{
    #region Events

    /// <summary>
    /// UnityEvent called on the menu is activating.
    /// </summary>
    public UnityEvent OnMenuActivated
    {
        get
        {
            return onMenuActivated;
        }
    }
    [SerializeField]
    private UnityEvent onMenuActivated = new UnityEvent();

    /// <summary>
    /// UnityEvent called on the menu is deactivating.
    /// </summary>
    public UnityEvent OnMenuDeactivated
    {
        get
        {
            return onMenuDeactivated;
        }
    }
    [SerializeField]
    private UnityEvent onMenuDeactivated = new UnityEvent();

    #endregion Events

    /// <summary>
    /// Initial component initialization.
    /// </summary>
    public virtual void Init() {
        // Menus start hidden; Show is the only path here that makes one visible again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Make menu show and become active. Can be overrided.
    /// </summary>
    public virtual void Show() {
        gameObject.SetActive(true);
        // Activate needs the object active, since it checks isActiveAndEnabled, so SetActive must
        // come first.
        Activate();
    }

    /// <summary>
    /// Make menu hide and become inactive. Can be overrided.
    /// </summary>
    public virtual void Hide() {
        // Deactivate runs while still active so it can store the selection; once the object is
        // inactive it does nothing.
        Deactivate();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Make menu hide and become inactive. Can be overrided.
    /// Also forgets the last selected element.
    /// </summary>
    public virtual void Close() {
        Hide();
        lastSelected = null;
    }

    /// <summary>
    /// Returns whether or not the menu is currently showing. Can be overrided.
    /// </summary>
    /// <returns>True if menu is showing and false otherwise.</returns>
    public virtual bool IsShowing()
    {
        return this.isActiveAndEnabled;
    }

    /// <summary>
    /// Activates menu for input.
    /// All elements in the menu become available for input.
    /// </summary>
    public void Activate() {
        // Calls on a hidden menu do nothing, so MenuManager.ActivateAll affects only the visible
        // menus.
        if (this.isActiveAndEnabled) {
            // Confgirue priority.
            transform.SetAsLastSibling();

            // Make all raycasters except this rectangle nonblocking.
            canvasGroupLocker.LockAllButNotInTransform(transform);

            // Event
            onMenuActivated.Invoke();

            // Is navigate to something?
            bool isNavigated = false;

            // Navigate to a previous selected element.
            if (lastSelected != null) {
                // A weak reference, so a destroyed or collected element yields null and falls back
                // to the first selectable child.
                GameObject lastSelectedGameObject = lastSelected.Target as GameObject;
                if (lastSelectedGameObject != null) {
                    EventSystem.current.SetSelectedGameObject(lastSelectedGameObject);
                    isNavigated = true;
                }
                // The stored selection is used once; a later activation picks from the current
                // selection or the children.
                lastSelected = null;
            }

            // Is navigated to a new menu element by the next method?
            if (isNavigated == false) {
                // Current selected object is this menu or some child element - so pass.
                if (EventSystem.current.currentSelectedGameObject != null &&
                    EventSystem.current.currentSelectedGameObject.transform.IsChildOf(transform)) {
                    // Keeps the current selection when it is already inside this menu rather than
                    // jumping to the first child.
                    return;
                }

                // Iterate all child elements.
                foreach (Selectable selectable in GetComponentsInChildren<Selectable>()) {
                    // Navigate to the first available element that supports navigation.
                    if (selectable.isActiveAndEnabled && selectable.IsInteractable()) {
                        if (selectable.navigation.mode != Navigation.Mode.None) {
                            EventSystem.current.SetSelectedGameObject(selectable.gameObject);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates menu and all it's childs.
    /// All elements in the menu become inactive for input.
    /// </summary>
    public void Deactivate() {
        if (this.isActiveAndEnabled) {
            // Event
            onMenuDeactivated.Invoke();

            // If one of my childs is selected - save it and deselect.
            if (EventSystem.current.currentSelectedGameObject != null &&
                EventSystem.current.currentSelectedGameObject.transform.IsChildOf(transform)) {
                // Stored only when the selection is inside this menu, and restored on the next
                // Activate.
                lastSelected = new System.WeakReference(EventSystem.current.currentSelectedGameObject);
                // Deslect all.
                EventSystem.current.SetSelectedGameObject(null);
            }

            // Undoes the raycast locking that Activate applied through the same locker.
            canvasGroupLocker.UnlockAll();
        }
    }

    /// <summary>
    /// Last active selected element in this menu while it is deactivated.
    /// </summary>
    private System.WeakReference lastSelected;

    // Locker needed to lock all raycast inside the caller rect but not lock this one.
    private CanvasGroupLocker canvasGroupLocker = new CanvasGroupLocker();
}
