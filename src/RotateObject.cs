/*
 * Turns the object about its local up axis while the mouse drags it. Horizontal mouse motion is
 * added to a running angle, which is clamped and then applied on top of the rotation saved at
 * start.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

	public enum RotationAxes {
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;

	public float minimumX = -360f;
	public float maximumX = 360f;
	
	
	public float rotationX = 0f;

	Quaternion originalRotation;

	void Start ()
	{
		originalRotation = gameObject.transform.localRotation;
	}

	void OnMouseDrag()
	{
		rotationX += Input.GetAxis ("Mouse X") * sensitivityX;
		rotationX = ClampAngle (rotationX, minimumX, maximumX);
		Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
		// The angle is combined with the pose saved in Start, so rotationX is an absolute offset
		// from that pose and is not added again each frame.
		gameObject.transform.localRotation =  originalRotation * xQuaternion;
	}
	
	public float ClampAngle (float angle, float min, float max) {
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
