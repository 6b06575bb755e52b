/*
 * Input module that reads UI input from a TiltFive wand. In Awake it adds a TiltFiveBaseInput to
 * the same object, copies its inspector settings into it, and hands it to the module as its input
 * override.
 */
using TiltFive;
using UnityEngine;
using UnityEngine.EventSystems;

public class TiltFiveInputModule : CustomInputModule
{
    public PlayerIndex playerIndex;
    public ControllerIndex controllerIndex;
    public WandOrientation wandOrientation;
    public bool UseWandTriggerSubmit = true;
    public float triggerThreshold = 0.5f;
    public bool UseWandStick = true;


    public TiltFive.Input.WandButton[] SubmitButtons;
    public TiltFive.Input.WandButton[] CancelButtons;


    protected override void Awake()
    {
        // The settings are copied only once, here, so later edits to this module's fields do not
        // reach the base input. The button arrays are shared by reference, not copied.
        var baseInput = gameObject.AddComponent<TiltFiveBaseInput>();
        baseInput.playerIndex = playerIndex;
        baseInput.controllerIndex = controllerIndex;
        baseInput.wandOrientation = wandOrientation;
        baseInput.UseWandTriggerSubmit = UseWandTriggerSubmit;
        baseInput.triggerThreshold = triggerThreshold;
        baseInput.UseWandStick = UseWandStick;
        baseInput.SubmitButtons = SubmitButtons;
        baseInput.CancelButtons = CancelButtons;
        m_InputOverride = baseInput;
    }
}
