/*
 * Marks a quest step as activated when the player interacts near this NPC. It can also require a
 * named inventory item and a minimum chat progress on the same object's npcChat.
 */
using UnityEngine;

public class questActivate : MonoBehaviour {

	public string activationName;
	public bool isActivated;
	Transform player;
	public bool activateOnTalk = true;
	public int chatProgressToTurnInQuest;
	public string requiredInventoryItem = string.Empty;
	int interactDistance = 1;
	
	/// <summary>
	/// The Player-tagged transform is found once and cached. Interaction needs the Interact button
	/// released within 1 unit.
	/// </summary>
	public void LateUpdate(){
		if (player == null && GameObject.FindWithTag("Player")){
			player = GameObject.FindWithTag("Player").transform;}

        if (cInput.GetButtonUp("Interact") && Vector3.Distance(transform.position, player.position) < interactDistance)
        {
			// Without a required item, talking may continue whether or not the chat progress has
			// been reached.
			if (requiredInventoryItem == string.Empty){
				if (GetComponent<npcChat>().CurrentMessage >= chatProgressToTurnInQuest){
					isActivated = true;}
			GetComponent<npcChat> ().CanContinueTalking = true;
			} else {
                // One unit of the first matching inventory slot is consumed.
                for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count; i++)
                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items[i].name == requiredInventoryItem)
                    {
						if (GetComponent<npcChat>().CurrentMessage >= chatProgressToTurnInQuest){
							isActivated = true;
                            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Remove(requiredInventoryItem, 1);
                        }
					GetComponent<npcChat>().CanContinueTalking = true;
					break;
					}
			}
		}
	}
	
	/// <summary>
	/// For objects not activated by talk, a click in range activates the step when the item is
	/// held. The item is not consumed on this path.
	/// </summary>
	public void OnMouseDown(){
		if (!activateOnTalk && Vector3.Distance(transform.position, player.position) < interactDistance){
			if (requiredInventoryItem == string.Empty){
				isActivated = true;
			} else {
                for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count; i++)
                    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items[i].name == requiredInventoryItem)
                    {
						isActivated = true;
					}
			}
		}
	}
}
