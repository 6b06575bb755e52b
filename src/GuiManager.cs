/*
 * Moves this object onto the layer named Tilt when it wakes.
 */
using UnityEngine;

public class GuiManager : MonoBehaviour
{
    private void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("Tilt");
    }
}
