/*
 * Component holding an integer array, set per object in the inspector.
 */
using UnityEngine;
[System.Serializable]
public class xInteger : MonoBehaviour {

	public int[] SecondDimensionalInteger;

}
