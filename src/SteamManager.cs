/*
 * Exposes a Steam initialization flag that always reads false.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return false; }
    }
}
