/*
 * Blits the camera image through the shader with a tint color and a density, both passed
 * unchanged; the default tint is orange at density 0.35.
 */
using UnityEngine;

[AddComponentMenu("Colorful/Photo Filter")]
[ExecuteInEditMode]
public class CC_PhotoFilter : CC_Base 
{
	public Color color = new Color(1f, 0.5f, 0.2f, 1f);
	public float density = 0.35f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetColor("_rgb", color);
		material.SetFloat("_density", density);
		Graphics.Blit(source, destination, material);
	}
}
