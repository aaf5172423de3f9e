using UnityEngine;
using RPGBox.Beings;

public class deathTrap : MonoBehaviour {

	public GameObject player;
	public float distance = 0.5f;
	// Use this for initialization
	void Awake () {
		player = GameObject.FindWithTag ("Player");
	}
	
	// Update is called once per frame
	void Update () {
		// Distance uses the tagged player found in Awake, while HP is zeroed on GOD.mainPlayer.
		if(Input.GetKeyUp (KeyCode.E) && Vector3.Distance(player.transform.position, transform.position) <= distance){
			GOD.mainPlayer.GetComponent<Player>().MyStats .statList[STATS.HP] = 0;
		}
	}
}
