/*
 * Singleton, created before the first scene load, that applies display settings in Init. Init
 * clears VSync, RefreshRate and Resolution and lets OverrideInit set any of them. It then applies
 * only the ones that were set and logs the resulting vsync count, target frame rate and screen
 * resolution.
 */
using UnityEngine;

[AddComponentMenu("")]
public sealed class DisplayManager : AutoSingletonBehaviour<DisplayManager>
{
    public int? VSync { get; private set; } = null;

    public int? RefreshRate { get; private set; } = null;

    public Vector2Int? Resolution { get; private set; } = null;

    private void OverrideInit()
    {
    }

    private DisplayManager() { }

    protected override void Init()
    {
        Resolution = null;
        RefreshRate = null;
        VSync = null;

        OverrideInit();

        if (VSync != null)
            QualitySettings.vSyncCount = (int)VSync;

        // With both set, the refresh rate becomes the target frame rate and is also passed to
        // SetResolution; a refresh rate alone only sets the target frame rate.
        if (Resolution != null && RefreshRate != null) {
            Application.targetFrameRate = (int)RefreshRate;
            Screen.SetResolution(Resolution.Value.x, Resolution.Value.y, true, (int)RefreshRate);
        }
        else if (Resolution != null) {
            Screen.SetResolution(Resolution.Value.x, Resolution.Value.y, true);
        }
        else if (RefreshRate != null) {
            Application.targetFrameRate = (int)RefreshRate;
        }

        Debug.Log("DisplayManager vsync = " + QualitySettings.vSyncCount);
        Debug.Log("DisplayManager targetFrameRate = " + Application.targetFrameRate);
        Debug.Log("DisplayManager resolution = " + Screen.currentResolution);
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }
}
