/*
 * Raises a float UnityEvent from an input axis whose name ButtonBindingsManager gives for a
 * binding type and player. Update fires when the axis passes the dead zone and repeatDelay
 * unscaled seconds have gone by since the last event, passing the value times axisMultiplier. A
 * binding change resolves the name again, and an empty name disables the component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[DisallowMultipleComponent]
public sealed class HotAxisComponent : MonoBehaviour, IButtonBindingsChanged
{
    [Serializable]
    public class AxisEvent : UnityEvent<float> {}

    [SerializeField]
    [Range(0, 3)]
    private int playerIndex;
    [SerializeField, CustomAttributes.EnumAsString(typeof(ButtonBindingsType))]
    private string bindingType = "";
    [SerializeField]
    private AxisEvent onAxis;
    [SerializeField]
    private float repeatDelay = 0f;
    [SerializeField, Range(0f, 1f)]
    private float deadZone = 0f;
    [SerializeField]
    private float axisMultiplier = 1f;
    
    private string axisName;
    /// <summary>
    /// MinValue lets the first event fire at once.
    /// </summary>
    private float lastEventTime = float.MinValue;

    private void Start()
    {
        UpdateBindings();
        lastEventTime = float.MinValue;
    }
    
    private void Update()
    {
        var value = UnityEngine.Input.GetAxis(axisName);
        // With repeatDelay 0.25 and an event at 10.0, the next fires only once unscaledTime
        // exceeds 10.25.
        if (Mathf.Abs(value) > deadZone && Time.unscaledTime > lastEventTime + repeatDelay)
        {
            lastEventTime = Time.unscaledTime;
            onAxis.Invoke(value * axisMultiplier);
        }
    }

    void IButtonBindingsChanged.OnChanged(int playerIndex)
    {
        this.playerIndex = playerIndex;
        UpdateBindings();
    }

    private void UpdateBindings()
    {
        axisName = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(bindingType, playerIndex);
        // Disabling stops Update from reading an empty axis name; nothing here enables it again.
        if (string.IsNullOrEmpty(axisName))
        {
            enabled = false;
        }
    }
}
