/*
 * Blits the camera image through the shader, passing scale unchanged as _scale each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Pixelate")]
public class CC_Pixelate : CC_Base 
{
	public float scale = 80f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_scale", scale);
		Graphics.Blit(source, destination, material);
	}
}
