/*
 * Each frame, copies the x and z of the Player-tagged object onto this object and keeps its own
 * height. It looks the player up until one is found.
 */
using UnityEngine;

public class WeatherFollow : MonoBehaviour {
	GameObject player;
	
	// Update is called once per frame
	void Update () {
		if(player == null){
			if(GameObject.FindWithTag ("Player")){
				player = GameObject.FindWithTag ("Player");
			}
		}
		if (player) {
			transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
		}
	}
}
