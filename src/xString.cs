/*
 * Component holding a string array, set per object in the inspector.
 */
using UnityEngine;
[System.Serializable]
public class xString : MonoBehaviour {

	public string[] SecondDimensionalString;

}
