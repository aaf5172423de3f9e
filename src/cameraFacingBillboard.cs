using UnityEngine;

public class cameraFacingBillboard : MonoBehaviour {

	public Camera m_Camera;
	// Use this for initialization
	void Awake () {
		m_Camera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
			m_Camera.transform.rotation * Vector3.up);
	}
}
