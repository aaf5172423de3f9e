/*
 * Serializable holder for two texture arrays: alternate textures and button textures.
 */
using UnityEngine;

[System.Serializable]
public class textureColor
{
	public Texture2D[] alternateTextures;
	public Texture2D[] buttonTextures;
}
