/*
 * Blits the camera image through the shader material each frame, passing amount unchanged as
 * _amount.
 */
using UnityEngine;

[AddComponentMenu("Colorful/Bleach Bypass")]
[ExecuteInEditMode]
public class CC_BleachBypass : CC_Base 
{
	public float amount = 1f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_amount", amount);
		Graphics.Blit(source, destination, material);
	}
}
