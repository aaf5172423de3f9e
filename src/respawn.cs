/*
 * Finds the Player-tagged object lazily in Update. When the player drops below this object's
 * height while still within maxRespawnDistance, it moves the player to respawnPoint plus a random
 * offset of up to 0.7 on x and z. Selecting the object draws that distance as a gizmo sphere.
 */
using UnityEngine;

public class respawn : MonoBehaviour {

	public Vector3 respawnPoint;
	public GameObject player;
	public string location;
	public bool show;
	public GameObject chat;
	public GameObject mainHUD;
	public int maxRespawnDistance = 500;
	// Use this for initialization
	void Awake () {
		chat = GameObject.FindWithTag ("GUIController");
		mainHUD = GameObject.FindWithTag ("mainHUD");
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 saveRespawn;
		if (player != null) {
			Vector3 playerPosition = player.transform.position;
			// The distance is measured in 3D, so a fall far from this object leaves the player
			// alone.
			if(playerPosition.y < transform.position.y && Vector3.Distance(transform.position, player.transform.position) < maxRespawnDistance){
				saveRespawn = respawnPoint +  new Vector3(Random.Range(-0.7f,0.7f),0, Random.Range(-0.7f,0.7f));
				player.transform.position = saveRespawn;
			}
		}
		
		if(player == null){
			if(GameObject.FindWithTag ("Player") != null){
				player = GameObject.FindWithTag ("Player");
			}
		}
		
	}
	
	public void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, maxRespawnDistance);
	}
}
