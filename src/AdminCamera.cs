/*
 * Lets an admin, or a dead player, fly this object around while Fire1 is held. Admins also steer
 * with the mouse and move along the object's own axes, while a dead player moves along the main
 * camera's axes instead. Nothing moves while the death window is showing. The cursor is locked
 * during the hold and unlocked when Fire1 is released.
 */
using UnityEngine;
using RPGBox.Storage;
using RPGBox.Beings;

public class AdminCamera : MonoBehaviour
{	public float rotationX = 0f;
	public float rotationY = 0f;
	public float lookSpeed = 15.0f;
	public float moveSpeed = 15.0f;	
	private GameObject player;
	private bool beginFloat = true;
	
	private Transform mainCameraTransform;
	
	private GameObject cGUI;
	
	void Awake()
	{	
		mainCameraTransform = GameObject.FindWithTag("MainCamera").transform;
		
		cGUI = GameObject.FindWithTag("GuiGod");
		
	}
	
	void Update () 
	{
		if( Input.GetButton("Fire1") )
		{	
			if(GOD.mainPlayer != null)
			{
				if(GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin || GOD.mainPlayer.GetComponent<Player>().IsDead)
				{	
					if( beginFloat && !GOD.guiHolder.deathWindow.activeSelf)
					{	
						if(GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin && lookSpeed > 0)
						{	rotationX += Input.GetAxis("Mouse X") * lookSpeed;
							rotationY += Input.GetAxis("Mouse Y") * lookSpeed;
							// Pitch is clamped to ±90 degrees so the view cannot flip over the
							// top, while yaw keeps accumulating without limit.
							rotationY = Mathf.Clamp (rotationY, -90, 90);
							// Yaw about world up is applied first and pitch is multiplied on after
							// it, so pitch turns about the already-yawed left axis.
							transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
							transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);
						}
						if(!GOD.mainPlayer.GetComponent<Player>().IsDead)
						{
							// Speeds are applied per frame, not scaled by Time.deltaTime.
							transform.position += transform.forward*moveSpeed*Input.GetAxis("Vertical");
							transform.position += transform.right*moveSpeed*Input.GetAxis("Horizontal");
						}
						else
						{
							transform.position += mainCameraTransform.forward*moveSpeed*Input.GetAxis("Vertical");
							transform.position += mainCameraTransform.right*moveSpeed*Input.GetAxis("Horizontal");
						}
						Screen.lockCursor = true;
					}
					
				}
			}
		}
		
		if( Input.GetButtonUp("Fire1") && beginFloat)
		{	Screen.lockCursor = false;
		}
	}
}
