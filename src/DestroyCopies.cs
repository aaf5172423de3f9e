/*
 * On start, destroys its own object when another object with the same tag is found.
 */
using UnityEngine;

public class DestroyCopies : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
        GameObject[] sameTagged = GameObject.FindGameObjectsWithTag(gameObject.tag);

        if (sameTagged.Length > 1 )
        {
            Destroy(gameObject);
        }
	}
	
}
