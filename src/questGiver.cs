using UnityEngine;

/// <summary>
/// Holds the quest ids offered by an NPC and pushes the local quest log to the server.
/// </summary>
public class questGiver : MonoBehaviour {
	
	public int[] questList;
	/// <summary>
	/// -1 means no quest has been chosen.
	/// </summary>
	public int chosenQuest = -1;
    KeyCode ActivationKey = KeyCode.E;
    public string hoverText = "[Click] to shop.";
    public float ActivationDistance = 0.5f;
	
	public void OnDrawGizmosSelected(){
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, ActivationDistance);
	}

	public void saveQuests(){
		// In offline play nothing is sent.
		if (!netGod.online){return;}
		for (int i = 0; i < GOD.questHolder.QuestList.Count; i++){
			// One addQuest call is sent per quest, carrying accepted, completed and current-step
			// state.
			netGod.addQuest(GOD.username, GOD.password, GOD.questHolder.QuestList[i].id, GOD.questHolder.QuestList[i].questAccepted, GOD.questHolder.QuestList[i].completed, GOD.questHolder.QuestList[i].currentStep);
		}
 	}
}
