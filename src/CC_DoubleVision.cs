/*
 * Blits the camera image through the shader, passing amount and a pixel displacement scaled to
 * screen fractions.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Double Vision")]
public class CC_DoubleVision : CC_Base 
{
	public Vector2 displace = new Vector2(0.7f, 0f);
	public float amount = 1f;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Dividing by screen size turns pixels into UV units; the default x of 0.7 on a
		// 1400-pixel-wide screen becomes 0.0005.
		material.SetVector("_displace", new Vector2(displace.x / Screen.width, displace.y / Screen.height));
		material.SetFloat("_amount", amount);
		Graphics.Blit(source, destination, material);
	}
}
