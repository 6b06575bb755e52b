/*
 * Applies a brightness setting as a gamma value on a private copy of the assigned material, and
 * draws each camera image through that copy.
 */
using UnityEngine;
using CustomAttributes;

public class PostBrightness : MonoBehaviour
{
    public static readonly int parameterID = Shader.PropertyToID("_Gamma");

    private const float defaultGamma = 2.2f;
    private const float defaultBrightness = 50.0f;
    private const float maxChange = 0.7f;

    [SerializeField]
    private Material material;

    [SerializeField, ReadOnly]
    private float brightness = defaultBrightness;

    private Material Material { get; set; }

    public float Brightness
    {
        get
        {
            return brightness;
        }
        set
        {
            brightness = value;
            // Gamma is 2.2 at brightness 50, rising to 2.9 at 0 and falling to 1.5 at 100. Awake
            // must have created Material before this setter is used.
            Material.SetFloat(parameterID, defaultGamma + (1.0f - brightness / defaultBrightness) * maxChange);
        }
    }

    private void Awake()
    {
        Material = Instantiate(material);
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, Material);
    }
}
