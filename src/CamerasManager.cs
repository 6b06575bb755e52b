using TiltFive;
using UnityEngine;

/// <summary>
/// An object active in the scene holding all the cameras in the scene.
/// </summary>
public class CamerasManager : SceneSingletonBehaviour<CamerasManager>
{
    /// <summary>
    /// Slot 0 of each effect array; its getters read only this camera's components, so a missing
    /// effect here reports None, zero or false for all cameras.
    /// </summary>
    public Camera tiltCamera;
    
    public Camera secondPlayerCamera;

    public Camera thirdPlayerCamera;

    public Camera fourthPlayerCamera;

    public Camera onscreenCamera;

    public GameBoard firstPlayerTiltGameBoard;

    public GameBoard secondPlayerTiltGameBoard;

    public GameBoard thirdPlayerTiltGameBoard;

    public GameBoard fourthPlayerTiltGameBoard;

    /// <summary>
    /// Initialize the CamerasManager.
    /// </summary>
    protected override void Init() {
        Debug.Log("CamerasManager.Init()");

        // init effects
        InitEffects(tiltCamera, 0);
        // Indices 0 to 4 must stay below the length 5 of the effect arrays; a sixth camera needs
        // larger arrays.
        InitEffects(secondPlayerCamera, 1);
        InitEffects(thirdPlayerCamera, 2);
        InitEffects(fourthPlayerCamera, 3);
        InitEffects(onscreenCamera, 4);
    }

    /// <summary>
    /// Initialize all post effects for cameras.
    /// </summary>
    /// <param name="cam">a camera</param>
    /// <param name="index">a camera index</param>
    private void InitEffects(Camera cam, int index) {
        // A null camera leaves its slots null, and every setter skips null slots.
        if (cam != null) {
            // GetComponent returns null when the component is absent, so a camera can carry only
            // some of the three effects.
            postEffect[index] = cam.GetComponent<GamePostEffect>();
            postBrightness[index] = cam.GetComponent<PostBrightness>();
            postVignette[index] = cam.GetComponent<PostVignette>();
        }
    }

    /// <summary>
    /// Current PostEffect type.
    /// Return None if the first camera has no PostEffect.
    /// Change type of all alive PostEffect in time of set.
    /// </summary>
    public GamePostEffect.EffectType PostEffectType {
        get {
            if (postEffect[0] != null) {
                return postEffect[0].Type;
            } else {
                return GamePostEffect.EffectType.None;
            }
        }

        // Writes to every camera that has the effect, even when slot 0 has none and the getter
        // keeps returning None.
        set {
            for (int i = 0; i < postEffect.Length; i++) {
                if (postEffect[i] != null) {
                    postEffect[i].Type = value;
                }
            }
        }
    }

    /// <summary>
    /// Brightness of PostBrightness.
    /// </summary>
    public float PostBrightness {
        get {
            if (postBrightness[0] != null) {
                return postBrightness[0].Brightness;
            } else {
                return 0f;
            }
        }

        set {
            for (int i = 0; i < postBrightness.Length; i++) {
                if (postBrightness[i] != null) {
                    postBrightness[i].Brightness = value;
                }
            }
        }
    }

    /// <summary>
    /// Toggles PostVignette.
    /// </summary>
    public bool PostVignetteEnable {
        get {
            return (postVignette[0] != null) && postVignette[0].enabled;
        }

        set {
            for (int i = 0; i < postVignette.Length; i++) {
                if (postVignette[i] != null) {
                    postVignette[i].enabled = value;
                }
            }
        }
    }

    /// <summary>
    /// Post effects array.
    /// </summary>
    private GamePostEffect[] postEffect = new GamePostEffect[5];
    
    /// <summary>
    /// Post brightness array.
    /// </summary>
    private PostBrightness[] postBrightness = new PostBrightness[5];
    
    /// <summary>
    /// Post vignette array.
    /// </summary>
    private PostVignette[] postVignette = new PostVignette[5];
}
