/*
 * Keeps this object centred horizontally on tr, and in Update also mirrors tr's height at a tenth.
 */
using UnityEngine;

public class WC_SkyFollow : MonoBehaviour {
	public Transform tr;

	void Start () {
		Vector3 pos = transform.position;
		pos.x = tr.transform.position.x;
		pos.z = tr.transform.position.z;
		transform.position = pos;
	}

	void Update () {
		Vector3 pos = transform.position;
		pos.x = tr.transform.position.x;
		// As tr rises 10 units, this object drops 1.
		pos.y = tr.transform.position.y * -0.1f;
		pos.z = tr.transform.position.z;
		transform.position = pos;	
	}
}
