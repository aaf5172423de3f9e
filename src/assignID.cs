/*
 * Stores one public integer ID on a game object, editable in the inspector.
 */
using UnityEngine;
public class assignID : MonoBehaviour {
	
	public int myID;
}
