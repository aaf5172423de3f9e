/*
 * Component holding a Texture array, set per object in the inspector.
 */
using UnityEngine;
[System.Serializable]
public class xTexture : MonoBehaviour {
	public Texture[] SecondDimensionalTexture;

}
