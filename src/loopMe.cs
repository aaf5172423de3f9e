/*
 * When this object's CharacterController hits a collider tagged barrier, shifts it by that
 * barrier's addX and addZ, leaving height unchanged.
 */
using UnityEngine;

public class loopMe : MonoBehaviour {

	public void OnControllerColliderHit(ControllerColliderHit hit){
		if(hit.collider.tag == "barrier"){
			Vector3 temp = transform.position;
			temp.x = temp.x + hit.gameObject.GetComponent<barrierMovement>().addX;
			temp.z = temp.z + hit.gameObject.GetComponent<barrierMovement>().addZ;
			transform.position = temp;
		}
	}
	
}
