/*
 * Draws the rendered camera image through the assigned material on every frame the component is
 * enabled.
 */
using UnityEngine;

public class PostVignette : MonoBehaviour {
	
    [SerializeField]
	private Material material;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, material);
    }
}
