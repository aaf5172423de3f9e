/*
 * Moves defaultCam each frame by a fixed step: WASD along this object's forward and right axes,
 * Q/E straight up or down, with Shift switching to a faster step.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {
	
	public GameObject defaultCam;
	
	public float fastSpeed = 0.30f;
	
	public float cameraSpeed = 0.08f;
	public float defaultSpeed = 0.08f;

	// Use this for initialization
	void Start () {
		// Remembers the Inspector speed so releasing Shift restores it.
		defaultSpeed = cameraSpeed;
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.W))
		{
			defaultCam.transform.position += cameraSpeed * transform.forward;
		}
		
		if(Input.GetKey(KeyCode.S))
		{
			defaultCam.transform.position += cameraSpeed * -transform.forward;
		}
		
		if(Input.GetKey(KeyCode.A))
		{
			defaultCam.transform.position += cameraSpeed * -transform.right;
		}
		
		if(Input.GetKey(KeyCode.D))
		{
			defaultCam.transform.position += cameraSpeed * transform.right;
		}
		
		if(Input.GetKey(KeyCode.Q))
		{
			defaultCam.transform.position += cameraSpeed * Vector3.up;
		}
		
		if(Input.GetKey(KeyCode.E))
		{
			defaultCam.transform.position += cameraSpeed * -Vector3.up;
		}
		
		// The speed chosen here applies from the next frame, since this frame's moves already used
		// the old value.
		if(Input.GetKey(KeyCode.LeftShift))
		{
			cameraSpeed = fastSpeed;
		}
		else
		{
			cameraSpeed = defaultSpeed;
		}
	}
	
	void OnGUI () {
	}
}
