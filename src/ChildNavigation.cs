/*
 * Moves a UI selection through this transform's children, driven by a bound input axis plus the
 * vertical tilt of the right Tilt Five stick. Update adds the two, steps forward on a positive sum
 * and back on a negative one, then waits repeatDelay unscaled seconds before repeating while input
 * is held. Select sends deselect events to all other children and a select event to the chosen
 * one, remembering it in lastSelected. Enabling returns to the first child, applied on the next
 * Update, and Pause and Resume gate all of this.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TiltFive;

public class ChildNavigation : MonoBehaviour
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(ButtonBindingsType))]
    private string axisType = "";

    [SerializeField]
    private float repeatDelay = 0.5f;

    private string axis = "";
    /// <summary>
    /// Index of the child that last received a select event.
    /// </summary>
    private int lastSelected = 0;
    /// <summary>
    /// Unscaled seconds left before a held input may step again.
    /// </summary>
    private float delay;
    private bool updateSelection;
    private bool paused = false;
    
    private void Start()
    {
        // Resolved once, for player 0; if it comes back empty, Update never navigates.
        axis = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonName(axisType, 0);
    }

    private void OnEnable()
    {
        // The first child is chosen even if inactive, and the events are sent from Update.
        lastSelected = 0;
        updateSelection = true;
        paused = false;
    }
    
    private void Update()
    {
        if (!paused)
        {
            if (updateSelection)
            {
                updateSelection = false;
                Select(lastSelected);
            }

            // A failed read or a tilt of magnitude 0.15 or less counts as no stick input.
            if (!TiltFive.Input.TryGetStickTilt(out Vector2 aim, ControllerIndex.Right, PlayerIndex.One) || aim.magnitude <= 0.15f)
            {
                aim = Vector2.zero;
            }
            
            if (!string.IsNullOrEmpty(axis))
            {
                float v = UnityEngine.Input.GetAxisRaw(axis) + aim.y;
                // Only a sum of exactly 0 clears the delay, so the next press steps at once.
                if (v == 0f)
                {
                    delay = 0f;
                }
                else if (delay > 0f)
                {
                    delay -= Time.unscaledDeltaTime;
                }
                else if (v > 0f)
                {
                    // The delay starts only when a step was taken, so pushing past the end does
                    // not throttle.
                    if (SelectNext())
                    {
                        delay = repeatDelay;
                    }
                }
                else if (v < 0f)
                {
                    if (SelectPrev())
                    {
                        delay = repeatDelay;
                    }
                }
            }
        }
    }
    
    private bool SelectNext()
    {
        bool result = false;
        // Inactive children are skipped; if none later is active, next stays at lastSelected, the
        // current child is reselected and true is still returned.
        if (lastSelected + 1 < transform.childCount)
        {
            int next = lastSelected;
            for (int i = next + 1; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    next = i;
                    break;
                }
            }
            Select(next);
            result = true;
        }

        return result;
    }
    
    /// <summary>
    /// Mirror of SelectNext, searching toward index 0.
    /// </summary>
    private bool SelectPrev()
    {
        bool result = false;
        if (lastSelected - 1 >= 0)
        {
            int next = lastSelected;
            for (int i = next - 1; i >= 0; --i)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    next = i;
                    break;
                }
            }
            Select(next);
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Out-of-range indices are ignored and leave lastSelected unchanged.
    /// </summary>
    public void Select(int index)
    {
        if (index >= 0 && index < transform.childCount)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (i != index)
                {
                    ExecuteEvents.Execute(transform.GetChild(i).gameObject, null,
                        (IDeselectHandler x, BaseEventData y) => x.OnDeselect(y));
                }
            }

            // Sent after all deselects, so the chosen child ends up selected.
            ExecuteEvents.Execute(transform.GetChild(index).gameObject, null,
                (ISelectHandler x, BaseEventData y) => x.OnSelect(y));
            lastSelected = index;
        }
    }

    public void Pause()
    {
        paused = true;
    }
    
    public void Resume()
    {
        paused = false;
    }
}
