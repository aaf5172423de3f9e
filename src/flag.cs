using UnityEngine;

/// <summary>
/// Capture-the-flag goal: the first player tagged "People" to come within winDistance wins.
/// </summary>
public class flag : MonoBehaviour {

	GameObject[] allPlayers;
	public GameObject closestPlayer;
	bool hasWon;
	
	public float winDistance = 0.8f;

	public void Update(){
		findPlayers();
	}

	public void findPlayers(){
		allPlayers = GameObject.FindGameObjectsWithTag("People");
		// The own player is tagged "Player", not "People": it can win too.
		if (GOD.mainPlayer != null) { allPlayers = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(allPlayers, GOD.mainPlayer)); }
		for (int i = 0; i < allPlayers.Length; i++){
			// closestPlayer keeps its value between frames and only changes when another player is
			// strictly closer.
			if (closestPlayer == null || Vector3.Distance(allPlayers[i].transform.position, transform.position) < Vector3.Distance(closestPlayer.transform.position, transform.position)){
				closestPlayer = allPlayers[i];
			}
		}
		if (!hasWon && closestPlayer != null){
			if (Vector3.Distance(closestPlayer.transform.position, transform.position) <= winDistance){
				GOD.SendSystemMessage("/world The winner is " + closestPlayer.GetComponent<RPGBox.Beings.Player>().Name);
				// The winner receives a fixed 200 experience, given by the winner's own client (a
				// remote winner here is only a copy).
				if (closestPlayer == GOD.mainPlayer) { closestPlayer.GetComponent<RPGBox.Beings.Player>().Exp += 200; }
				// hasWon is set before the flag is destroyed, so the award happens once.
				hasWon = true;
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
}
