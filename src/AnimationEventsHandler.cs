/*
 * Lets animation clips fire inspector-configured UnityEvents by name. A serialized list pairs each
 * name with an event, and the string handler looks up the name and invokes the match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
public sealed class AnimationEventsHandler : MonoBehaviour
{
    [System.Serializable]
    private class EventInfo
    {
        public string name;
        public UnityEvent unityEvent;
    }

    [SerializeField]
    [Tooltip("Events are called from animation by name")]
    private List<EventInfo> eventsList;

    /// <summary>
    /// The first entry whose name equals the string wins, so later duplicates never run; an unknown
    /// name only logs a warning.
    /// </summary>
    private void OnAnimationEventHandler(string eventName)
    {
        var foundEvent = eventsList.Find(x => x.name == eventName);
        if (foundEvent != null)
        {
            foundEvent.unityEvent.Invoke();
        }
        else
        {
            Debug.LogWarning("AnimationEventHandler: Invalid event name " + eventName);
        }
    }
}
