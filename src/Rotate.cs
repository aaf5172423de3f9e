using UnityEngine;

public class Rotate : MonoBehaviour {
    public float duration = 100.0f;
	// Update is called once per frame
	void Update () {
        // Scaled by deltaTime so the turn rate does not depend on frame rate.
        transform.Rotate(Vector3.up, 2 * Mathf.PI / (duration) * Time.deltaTime * Mathf.Rad2Deg);
	}
}
