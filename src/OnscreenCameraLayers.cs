using TiltFive;
using UnityEngine;

/// <summary>
/// An object that configures the layers visible to the onscreen camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class OnscreenCameraLayers : MonoBehaviour
{
    public TiltFiveManager2 TiltFiveManager2;

    /// <summary>
    /// Whether or not this object has been configured.
    /// </summary>
    private bool configured { get { return TiltFiveManager2 != null; } }

    /// <summary>
    /// The camera component
    /// </summary>
    private Camera camera;

    /// <summary>
    /// Setup the camera and make sure the TiltFiveManager2 is properly hooked up.
    /// </summary>
    void Start()
    {
        // Get the TiltFiveManager2.
        if (TiltFiveManager2 == null)
        {
            TiltFiveManager2 = FindObjectOfType<TiltFiveManager2>();
        }

        // Get the camera.
        camera = GetComponent<Camera>();
    }


    /// <summary>
    /// Configures the culling mask every frame.
    /// </summary>
    void Update()
    { 
        // The manager is looked up only once in Start; if none was found then, this stays off for
        // the object's lifetime.
        if (!configured)
        {
            return;
        }
        PlayerIndex spectatedPlayer = TiltFiveManager2.spectatorSettings.spectatedPlayer;
        // PlayerIndex is taken as one-based here, so the first player maps to
        // allPlayerSettings[0]; a zero value would index -1 and throw.
        GlassesSettings settings = TiltFiveManager2.allPlayerSettings[(int)spectatedPlayer - 1].glassesSettings;
        // Runs every frame, so a change of spectated player or of its mask shows up on the next
        // frame.
        camera.cullingMask = (int)settings.cullingMask;
    }
}
