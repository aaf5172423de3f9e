/*
 * Blits the camera image through the shader, passing amount scaled by 0.001 along with the cosine
 * and sine of angle.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/RGB Split")]
public class CC_RGBSplit : CC_Base 
{
	public float amount = 0.0f;
	public float angle = 0.0f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_rgbShiftAmount", amount * 0.001f);
		// Since angle goes straight to Mathf.Cos and Mathf.Sin, it is in radians.
		material.SetFloat("_rgbShiftAngleCos", Mathf.Cos(angle));
		material.SetFloat("_rgbShiftAngleSin", Mathf.Sin(angle));
		Graphics.Blit(source, destination, material);
	}
}
