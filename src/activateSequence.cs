/*
 * Handles a posing spot in the scene. While the tagged player is within 1 unit of
 * sequencePositioner, they are snapped onto its position and rotation, and the chat and HUD of the
 * centralGUI found in Start are hidden. Keys 1–3 move the main camera onto cameraTransform and
 * play sequence 0, 1 or 2. Keys 4–8 set the player Animator's "Pose" float.
 */
using UnityEngine;

public class activateSequence : MonoBehaviour {

	public WellFired.USSequencer[] sequences;
	public GameObject sequencePositioner;
	private GameObject player;
	public GameObject cameraTransform;
	public GameObject mainCamera;
	public GameObject swordFocus;
	public DepthOfFieldScatter dof;
	private centralGUI cGod;
	public bool useSpecial;
	
	public void Start () {
		cGod = GameObject.FindWithTag("GuiGod").GetComponent<centralGUI>();
	}

	public void Update () {
		// The lookup repeats every frame until an object tagged Player exists.
		if (player == null){
			player = GameObject.FindWithTag("Player");
		}
		// useSpecial works as a one-shot request, because activateSpecial clears it.
		if (useSpecial) {
			activateSpecial();		
		}
		// Snapping sets the distance to 0, so the player stays locked to the spot for as long as
		// they remain in range.
		if (player != null && Vector3.Distance(player.transform.position, sequencePositioner.transform.position) < 1f) {
			player.transform.position = sequencePositioner.transform.position;
			player.transform.rotation = sequencePositioner.transform.rotation;
			if (cGod.showChat == true) {
				cGod.showChat = false;
			}
			if (cGod.showHud == true) {
				cGod.showHud = false;
			}
		}
		if (player != null && Vector3.Distance(player.transform.position, sequencePositioner.transform.position) < 1f){
			if (Input.GetKeyUp(KeyCode.Alpha1)) {
				mainCamera.GetComponent<ManualMouseOrbit>().enabled = false;
				// The camera takes cameraTransform's exact pose: it is parented first, then given
				// a zero local offset and identity local rotation.
				mainCamera.transform.parent = cameraTransform.transform;
				mainCamera.transform.localPosition =new Vector3(0f,0f,0f);
				mainCamera.transform.localRotation =Quaternion.identity;
				sequences[0].Play();
			}
			if (Input.GetKeyUp(KeyCode.Alpha2)) {
				mainCamera.GetComponent<ManualMouseOrbit>().enabled = false;
				mainCamera.transform.parent = cameraTransform.transform;
				// Only sequence 1 also moves the depth-of-field focus, onto swordFocus.
				dof.focalTransform = swordFocus.transform;
				mainCamera.transform.localPosition =new Vector3(0f,0f,0f);
				mainCamera.transform.localRotation =Quaternion.identity;
				sequences[1].Play();
			}
			if (Input.GetKeyUp(KeyCode.Alpha3)) {
				mainCamera.GetComponent<ManualMouseOrbit>().enabled = false;
				mainCamera.transform.parent = cameraTransform.transform;
				mainCamera.transform.localPosition =new Vector3(0f,0f,0f);
				mainCamera.transform.localRotation =Quaternion.identity;
				sequences[2].Play();
			}
			if (Input.GetKeyUp(KeyCode.Alpha4)) {
				// Keys 4–7 map to poses 0–3, and key 8 sets -1.
				player.GetComponentInChildren<Animator>().SetFloat("Pose",0f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha5)) {
				player.GetComponentInChildren<Animator>().SetFloat("Pose",1f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha6)) {
				player.GetComponentInChildren<Animator>().SetFloat("Pose",2f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha7)) {
				player.GetComponentInChildren<Animator>().SetFloat("Pose",3f);
			}
			if (Input.GetKeyUp(KeyCode.Alpha8)) {
				player.GetComponentInChildren<Animator>().SetFloat("Pose",-1f);
			}

		}
	}
	public void activateSpecial() {
		// The flag is cleared before the trigger is set, so Update fires "TitansFrenzy" once per
		// request.
		useSpecial = false;
		player.GetComponentInChildren<Animator>().SetTrigger("TitansFrenzy");
	}

}
