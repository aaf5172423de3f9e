/*
 * Component holding a Material array, set per object in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class xMaterial : MonoBehaviour {

	public Material[] SeocndDimensionalMaterial;
	
}
