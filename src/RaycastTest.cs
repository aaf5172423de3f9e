/*
 * Each frame, asks DAPPhysics.Raycast for a hit along this object's forward direction; on a hit,
 * stores the point and collider and moves testSphere there.
 */
using UnityEngine;

public class RaycastTest : MonoBehaviour {

    public bool outputInConsole;
	public Collider targetCollider;
    public Transform testSphere;
    public Vector3 hitPoint;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;
		if(DAPPhysics.Raycast(transform.position, transform.forward, out hit)){
            // On a miss these fields are left alone, so they keep the last hit.
            hitPoint = hit.point;
            targetCollider = hit.collider;
			// testSphere must be assigned, since it is moved on every hit.
			testSphere.position = hit.point;
			if(outputInConsole)
                Debug.Log(targetCollider);
		}
    }
	
	
}
