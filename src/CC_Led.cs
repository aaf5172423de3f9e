/*
 * Blits the camera image through the shader each frame, passing scale and brightness unchanged as
 * _scale and _brightness.
 */
using UnityEngine;

[AddComponentMenu("Colorful/LED")]
[ExecuteInEditMode]
public class CC_Led : CC_Base 
{
	public float scale = 80.0f;
	public float brightness = 1.0f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_scale", scale);
		material.SetFloat("_brightness", brightness);
		Graphics.Blit(source, destination, material);
	}
}
