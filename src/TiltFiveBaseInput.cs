/*
 * Event-system input source for a TiltFive wand. Update samples the trigger and the
 * orientation-corrected stick once per frame. GetButtonDown then answers submit from the listed
 * wand buttons or a trigger press, and answers wand-button or trigger names directly. GetAxisRaw
 * adds the stick to the normal horizontal and vertical axes.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TiltFiveBaseInput : BaseInput
{
    public TiltFive.PlayerIndex playerIndex;
    public TiltFive.ControllerIndex controllerIndex;
    public WandOrientation wandOrientation;
    public bool UseWandTriggerSubmit = true;
    public float triggerThreshold = 0.5f;
    public bool UseWandStick = true;

    public TiltFive.Input.WandButton[] SubmitButtons;
    public TiltFive.Input.WandButton[] CancelButtons;
    float previousTriggerValue;
    float currentTriggerValue;
    /// <summary>
    /// Rising edge: true only in the frame the trigger crosses the threshold from below, and not
    /// while a consumed press is still held. With threshold 0.5, readings going 0.3 then 0.6 count
    /// as one press.
    /// </summary>
    private bool triggerDown => currentTriggerValue >= triggerThreshold && previousTriggerValue < triggerThreshold && !waitingForTriggerReset;
    /// <summary>
    /// Set when a trigger press is reported, so the same pull cannot submit again before it is
    /// released.
    /// </summary>
    private bool waitingForTriggerReset = false;

    public override bool GetButtonDown(string buttonName)
    {
        // The name is matched case-insensitively. Submit is true if any listed button went down
        // this frame, otherwise on a fresh trigger press.
        if (buttonName.ToLower().Equals("submit"))
        {
            foreach(var submitButton in SubmitButtons)
            {
                if (TiltFive.Input.GetButtonDown(submitButton, controllerIndex, playerIndex))
                {
                    return true;
                }
            }
            if (UseWandTriggerSubmit && triggerDown)
            {
                waitingForTriggerReset = true;
                return true;
            }
        }
        // Enum.TryParse ignores case here and also accepts numeric strings, so any name matching a
        // WandButton member is answered from the wand alone.
        if (Enum.TryParse(buttonName, true, out TiltFive.Input.WandButton wandButton)) //lets us get wand by enum
        {
            return (TiltFive.Input.GetButtonDown(wandButton, controllerIndex, playerIndex));
        }
        if(buttonName.ToLower().Equals("trigger") && triggerDown) //trigger by name
        {
            waitingForTriggerReset = true;
            return true;
        }
        // Other names go to Unity's input. Only "vertical" and "horizontal" failures are turned
        // into false; any other exception is rethrown.
        try
        {
            return base.GetButtonDown(buttonName);
        }
        catch (Exception)
        {
            if ((buttonName.ToLower().Equals("vertical")) || (buttonName.ToLower().Equals("horizontal"))) //two buttonnames that cause an error to be thrown. This error isnt expected by the wand but IS expected by vive.
            {
                return false; //GetButtonDown is called A LOT so these become annoying in the console
            }
            else
                throw;
        }
    }

    private Vector2 stickTilt = Vector2.zero;

    private void Update()
    {
        // The previous value is stored before the new read, so triggerDown compares this frame
        // with the last one.
        previousTriggerValue = currentTriggerValue;
        // The trigger is read from the configured controller and player.
        currentTriggerValue = TiltFive.Input.GetTrigger(controllerIndex, playerIndex);

        // Release uses half the threshold as hysteresis. With 0.5, the trigger must fall below
        // 0.25 before another press counts, which stops jitter near 0.5 from firing repeatedly.
        if (waitingForTriggerReset && currentTriggerValue < triggerThreshold/2)
        {
            waitingForTriggerReset = false;
        }

        stickTilt = TiltFive.Input.GetStickTilt(controllerIndex, playerIndex);
        // The stick is remapped to how the wand is held. UpsideDown negates both axes, and the
        // 90-degree cases pass +90 or -90 to MathTools.Rotate.
        switch (wandOrientation)
        {
            case WandOrientation.Default:
                break;
            case WandOrientation.Clockwise90:
                stickTilt = MathTools.Rotate(stickTilt, 90);
                break;
            case WandOrientation.Counterclockwise90:
                stickTilt = MathTools.Rotate(stickTilt, -90);
                break;
            case WandOrientation.UpsideDown:
                stickTilt *= -1;
                break;
            default:
                break;
        } 
    }

    public override float GetAxisRaw(string axisName)
    {
        if (axisName.ToLower().Equals("horizontal"))
        {
            // The wand stick and the regular axis are summed and clamped to [-1, 1]. For example,
            // stick 0.8 plus a full key press of 1 gives 1.
            return Mathf.Clamp(this.stickTilt.x + base.GetAxisRaw(axisName), -1, 1);
        }
        else if (axisName.ToLower().Equals("vertical"))
        {
            return Mathf.Clamp(this.stickTilt.y + base.GetAxisRaw(axisName), -1, 1);
        }
        else
            return base.GetAxisRaw(axisName);
    }
}
