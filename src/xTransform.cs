/*
 * Component holding a Transform array, set per object in the inspector.
 */
using UnityEngine;

 [System.Serializable]
public class xTransform : MonoBehaviour {
	
	public Transform[] SecondDimensionalTransform;
}
