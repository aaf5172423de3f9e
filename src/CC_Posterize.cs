/*
 * Blits the camera image through the shader, converting the integer level count to a float for
 * _levels.
 */
using UnityEngine;

[AddComponentMenu("Colorful/Posterize")]
[ExecuteInEditMode]
public class CC_Posterize : CC_Base 
{
	public int levels = 4;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_levels", (float) levels);
		Graphics.Blit(source, destination, material);
	}
}
