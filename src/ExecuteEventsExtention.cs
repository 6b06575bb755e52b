/*
 * Sends an EventSystems event through ExecuteEvents to many objects instead of one: every active
 * GameObject in the loaded scenes, or every object under a root. ExecuteEvents.Execute only calls
 * handlers on the object passed to it, which is why each object is visited separately.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class ExecuteEventsExtention
{
    public static void ExecuteAll<T>(BaseEventData eventData, ExecuteEvents.EventFunction<T> callbackFunction) where T : IEventSystemHandler
    {
        var objects = Object.FindObjectsOfType<GameObject>();
        foreach (var gameObject in objects)
        {
            ExecuteEvents.Execute<T>(gameObject, eventData, callbackFunction);
        }
    }
    
    public static void ExecuteHierarchyAll<T>(this GameObject root, BaseEventData eventData, ExecuteEvents.EventFunction<T> callbackFunction) where T : IEventSystemHandler
    {
        // Includes the root's own Transform; inactive children are left out by default.
        var objects = root.GetComponentsInChildren<Transform>();
        foreach (var transform in objects)
        {
            ExecuteEvents.Execute<T>(transform.gameObject, eventData, callbackFunction);
        }
    }
}
