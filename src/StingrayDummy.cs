/*
 * Placeholder component that logs its message as a warning, tied to its object, on Start.
 */
using UnityEngine;

public class StingrayDummy : MonoBehaviour
{
    public string debugMessage = "Need implement";

    private void Start()
    {
        Debug.LogWarning(debugMessage, gameObject);
    }
}
