/*
 * Logs debugMessage as a warning at Start, with this GameObject as context.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class DummyNeedImplement : MonoBehaviour
{
    public string debugMessage = "Need implement";

    private void Start()
    {
        Debug.LogWarning(debugMessage, gameObject);
    }
}
