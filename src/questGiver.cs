/*
 * Hands out one quest from questList when the player presses the activation key nearby. It then
 * mirrors every quest's state to the server through netGod.
 */
using UnityEngine;

public class questGiver : MonoBehaviour {
	
	/// <summary>
	/// Quest ids. chosenQuest indexes this array, and a value of -1 turns giving off.
	/// </summary>
	public int[] questList;
	public int chosenQuest = -1;
    KeyCode ActivationKey = KeyCode.E;
    public string hoverText = "[Click] to shop.";
    public float ActivationDistance = 0.5f;
	
	/// <summary>
	/// ActivationKey within ActivationDistance gives the chosen quest (questList[chosenQuest], one of
	/// the monitor's quests): accepted, into the player's log, saved.
	/// </summary>
	void Update(){
		if (chosenQuest < 0 || GOD.mainPlayer == null || !Input.GetKeyUp(ActivationKey)){return;}
		if (Vector3.Distance(transform.position, GOD.mainPlayer.transform.position) > ActivationDistance){return;}
		int q = GOD.questHolder.QuestList.FindIndex(x => x.id == questList[chosenQuest]);
		if (q < 0 || GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog.Contains(GOD.questHolder.QuestList[q])){return;}
		GOD.questHolder.QuestList[q].questAccepted = true;
		GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog.Add(GOD.questHolder.QuestList[q]);
		saveQuests();
	}

	public void OnDrawGizmosSelected(){
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, ActivationDistance);
	}

	/// <summary>
	/// Sends every quest in the holder, not only the new one, with its accepted, completed and
	/// current step values. Does nothing while netGod.online is false.
	/// </summary>
	public void saveQuests(){
		if (!netGod.online){return;}
		for (int i = 0; i < GOD.questHolder.QuestList.Count; i++){
			netGod.addQuest(GOD.username, GOD.password, GOD.questHolder.QuestList[i].id, GOD.questHolder.QuestList[i].questAccepted, GOD.questHolder.QuestList[i].completed, GOD.questHolder.QuestList[i].currentStep);
		}
 	}
}
