using CustomAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Link a <see cref="Selectable"/> with an input.
/// 
/// To use, attach this script to any <see cref="Selectable"/>.
/// Pressing the bound button, or one of the enabled wand buttons, submits
/// the <see cref="Selectable"/>. Its default navigation is turned off.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Selectable))]
public sealed class HotkeyComponent : MonoBehaviour, IButtonBindingsChanged
{
    [SerializeField]
    [EnumAsString(typeof(ButtonBindingsType))]
    string bindingType = "";

    [SerializeField]
    [Range(0, 3)]
    int playerIndex = 0;

    Selectable selectable; // Selectable linked to our input
    string buttonName;

    public bool use1Button;
    public bool use2Button;
    public bool useAButton;
    public bool useBButton;
    public bool useXButton;
    public bool useYButton;
    public bool useT5Button;

    void Start()
    {
        // Get the element and make sure we don't allow the default controls anymore.
        selectable = GetComponent<Selectable>();
        // Navigation is a struct, so it must be copied, changed and assigned back for the change
        // to take effect.
        var navigation = selectable.navigation;
        navigation.mode = Navigation.Mode.None;
        selectable.navigation = navigation;

        UpdateBindings();
    }

    void Update()
    {
        // TiltFive.PlayerIndex counts players from one, so inspector index 0 maps to player one.
        var managerPlayerIndex = (TiltFive.PlayerIndex)playerIndex + 1; //player 1 is playerindex 0

        // We need a selected while interactable element and the user pressing the key to register an actions
        if (selectable.IsInteractable() && !string.IsNullOrEmpty(buttonName) && Input.GetButtonDown(buttonName))
        {
            // Submit is sent straight to this object with null event data, so it fires even when
            // the Selectable is not the current selection.
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        // Wand buttons are read from the right controller only, and each needs its own enable
        // flag; they are checked even when no bound button name exists.
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.A, out bool _a, TiltFive.ControllerIndex.Right, managerPlayerIndex) && useAButton && _a)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.B, out bool _b, TiltFive.ControllerIndex.Right, managerPlayerIndex) && useBButton && _b)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.X, out bool _x, TiltFive.ControllerIndex.Right, managerPlayerIndex) && useXButton && _x)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.Y, out bool _y, TiltFive.ControllerIndex.Right, managerPlayerIndex) && useYButton && _y)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
            
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.One, out bool _1, TiltFive.ControllerIndex.Right, managerPlayerIndex) && use1Button && _1)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.Two, out bool _2, TiltFive.ControllerIndex.Right, managerPlayerIndex) && use2Button && _2)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
        if (TiltFive.Input.TryGetButtonDown(TiltFive.Input.WandButton.T5, out bool _t5, TiltFive.ControllerIndex.Right, managerPlayerIndex) && useT5Button && _t5)
        {
            ExecuteEvents.Execute<ISubmitHandler>(
                    gameObject,
                    null,
                    (x,y) => x.OnSubmit(y));
        }
    }

    /// <summary>
    /// Clamped to 0..3 to match the inspector range; the binding name is not refreshed here.
    /// </summary>
    public void SetPlayerIndex(int newPlayerIndex)
    {
        playerIndex = Mathf.Clamp(newPlayerIndex, 0, 3);
    }

    private void UpdateBindings()
    {
        // An empty binding name disables the component only when no wand button is enabled, since
        // Update would then have nothing to check.
        buttonName = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(bindingType, playerIndex);
        if (string.IsNullOrEmpty(buttonName) && !(use1Button || use2Button || useAButton || useBButton || useXButton || useYButton || useT5Button))
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Called when bindings change; the player index is replaced before the binding is looked up
    /// again.
    /// </summary>
    void IButtonBindingsChanged.OnChanged(int playerIndex)
    {
        this.playerIndex = playerIndex;
        UpdateBindings();
    }
}
