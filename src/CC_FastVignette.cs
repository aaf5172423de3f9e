/*
 * Blits the camera image through the vignette shader after rescaling the inspector values: the
 * default sharpness 10 reaches the shader as 0.1 and darkness 30 as 0.6.
 */
using UnityEngine;

[AddComponentMenu("Colorful/Fast Vignette")]
[ExecuteInEditMode]
public class CC_FastVignette : CC_Base 
{
	public float sharpness = 10f;
	public float darkness = 30f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_sharpness", sharpness * 0.01f);
		material.SetFloat("_darkness", darkness * 0.02f);
		Graphics.Blit(source, destination, material);
	}
}
