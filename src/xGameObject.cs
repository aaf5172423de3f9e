/*
 * Component holding a GameObject array, set per object in the inspector.
 */
using UnityEngine;
[System.Serializable]
public class xGameObject : MonoBehaviour {

	
	public GameObject[] SecondDimensionalGameObject;
}
