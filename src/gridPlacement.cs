/*
 * Pins the object's z position to currentID times 7 every frame, so ID 3 holds z at 21.
 */
using UnityEngine;

public class gridPlacement : MonoBehaviour {

	public int currentID;

	void Update(){
		Vector3 posCheck = transform.position;
		if (posCheck.z != currentID  * 7){
			transform.position = new Vector3(transform.position.x, transform.position.y, (currentID * 7));
		}
	}

	public void changePosition(int id){
		currentID = id;
		transform.position = new Vector3(transform.position.x, transform.position.y, (currentID * 7));
	}
}
