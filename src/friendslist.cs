/*
 * Keeps the local friend list and a panel that can be toggled on screen. Turning the panel on
 * refreshes each friend's online flag by comparing names with the Player components of objects
 * tagged People. The flags therefore show who was present when the panel was opened.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector(InspectDefaultItems = true)]
public class friendslist : MonoBehaviour {
	
	
	bool on = false;
	bool On{
		get{
			return on;
		}
		set{
			on = value;
			if (on){
				CheckOnline();
			}
		}
	}

	[System.Serializable]
	public class Friend{
		public string Name = null;
		public bool Online = false;
		public Friend(string name, bool online){
			Name = name;
			Online = online;
		}
	}

	public List<Friend> Friends;

	void Awake(){
		Friends = new List<Friend>();
	}

	void Start(){
		GOD.InputHolder.Add("FriendsList", new System.Action(Toggle), KeyState.Up);
	}

	public void AddFriend(string _name){
		// Returns early for a name already on the list; otherwise the friend is added and the list saved.
		foreach (Friend friend in Friends){
			if (friend.Name == _name){
				return;
			}
		}
		AddFriendToList(_name);
		GOD.SetMyFriends();
	}

    /// <summary>
    /// Adds without a duplicate check and marks the friend online; AddFriend is the entry point
    /// that filters duplicates and saves.
    /// </summary>
    public void AddFriendToList(string friendName)
    {
        Friends.Add(new Friend(friendName, true));
    }
	
	public void CheckOnline (){
		List<string> Names = new List<string>();
        GameObject[] players;
		if (GameObject.FindGameObjectsWithTag("People") != null)
		{
			players = GameObject.FindGameObjectsWithTag("People");
		}
		else
		{
			return;
		}
		
		// Each People-tagged object must carry a Player component so that its name can be read.
		foreach (GameObject player in players){
			Names.Add(player.GetComponent<RPGBox.Beings.Player>().Name);
		}
		
		for (int i = 0; i < Friends.Count; i++){
			// Every friend is reset first, so anyone not found in the scene ends up offline.
			Friends[i].Online = false;
			if (Names.Contains(Friends[i].Name)){
				Friends[i].Online = true;
			}
		}
	}
	
	/// <summary>
	/// While on, the list is shown: each friend and whether they are online.
	/// </summary>
	void OnGUI(){
		if (!On){
			return;
		}
		GUILayout.BeginArea(new Rect(10, 10, 200, 400));
		GUILayout.Label("Friends");
		foreach (Friend friend in Friends){
			GUILayout.Label(friend.Name + (friend.Online ? " - Online" : " - Offline"));
		}
		GUILayout.EndArea();
	}

	public void TurnOn (){
		On = true;
	}
	
	public void TurnOff (){
		On = false;
	}
	
	public void Toggle (){
		On = !On;
	}
}
