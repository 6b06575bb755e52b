// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity UI): calls the listeners set in the scene for the events it receives.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        Select = 9
    }

    /// <summary>
    /// Only select events reach the entries; unlike Unity's EventTrigger, this one has no pointer
    /// handlers, so PointerEnter entries never fire.
    /// </summary>
    public class EventTrigger : MonoBehaviour, ISelectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerEnter;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
    }
}
