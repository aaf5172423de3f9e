/*
 * Shows a right-click action menu over a player object and carries out the chosen action.
 * OnMouseOver opens the menu while the right mouse button is held. OnGUI draws one button per
 * entry and stores the clicked label, and the next Update acts on it and closes the menu. Objects
 * without the Player tag get a list of actions kept in step with party, admin and guild state;
 * Player-tagged objects get only Leave Party.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector(InspectDefaultItems = true)]
public class popupMenu : MonoBehaviour 
{
	public bool Active = false;

	/// <summary>
	/// Entries for other objects, starting in the order Trade, Form Party, Add Friend; Update may
	/// append more.
	/// </summary>
	List<string> NamesList = new List<string>();
	List<string> PlayerNamesList = new List<string>();
	/// <summary>
	/// Label of the button clicked in OnGUI, or empty when nothing is pending.
	/// </summary>
	string ClickResult = string.Empty;
	// Use this for initialization
	void Awake () 
	{
		NamesList.Add("Trade");
		NamesList.Add("Form Party");
		NamesList.Add("Add Friend");

		PlayerNamesList.Add("Leave Party");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Active)
		{
			if(tag != "Player") // NPCs do NOT have the "Player" tag, do this NPC stuff...
			{
				if(GetComponent<RPGBox.Party.PartyController>().InParty)
				{
					if(NamesList.Contains("Form Party"))
					{
						NamesList.Remove("Form Party");
					}
				}
				
				if(!GetComponent<RPGBox.Party.PartyController>().InParty)
				{
					if(!NamesList.Contains("Form Party"))
					{
						// Inserting at index 1 puts Form Party back between Trade and Add Friend,
						// so [Trade, Add Friend, Kick] becomes [Trade, Form Party, Add Friend,
						// Kick].
						NamesList.Insert(1, "Form Party");
					}
				}
				
				// Kick, Guild Invite and Guild Kick are only ever added, so each stays in the list
				// once its condition has held.
				if(GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin && !NamesList.Contains("Kick"))
				{
					NamesList.Add("Kick");
				}
				
				if(!GetComponent<PlayerController>().IsInGuild() && GOD.mainPlayer.GetComponent<PlayerController>().IsInGuild() && !NamesList.Contains("Guild Invite"))
				{
					NamesList.Add("Guild Invite");
				}

                // Guild Kick needs matching guild names, the local player in a guild, and the
                // local player's rank to be Leader.
                if (GetComponent<PlayerController>().GuildName == GOD.mainPlayer.GetComponent<PlayerController>().GuildName && !NamesList.Contains("Guild Kick") && GOD.mainPlayer.GetComponent<PlayerController>().IsInGuild() && GOD.guildHolder.GetPlayerRank() == RPGBox.Guild.Ranks.Leader)
                {
                    NamesList.Add("Guild Kick");
                }
				
				if(ClickResult == "Trade")
				{
					GOD.mainPlayer.GetComponent<TradeController>().TradeTarget = this.gameObject;
					GOD.mainPlayer.GetComponent<TradeController>().StartTradeRequest();
				}
				
				if(ClickResult == "Form Party")
				{
					GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().FormParty(GetComponent<RPGBox.Beings.Player>().Name, GetComponent<RPGBox.Beings.Player>().MyStats);
				}
				
				if(ClickResult == "Add Friend")
				{
					GOD.FriendsHolder.AddFriend(GetComponent<RPGBox.Beings.Player>().Name);
				}
				
				if(ClickResult == "Kick")
				{
					// Kick asks every other client to run killMe with this object's view ID.
					GetComponent<PlayerController>().photonView.RPC("killMe", PhotonTargets.Others, new object[]{GetComponent<PlayerController>().photonView.viewID});
				}
				
				if(ClickResult == "Guild Invite")
				{
					GetComponent<PlayerController>().photonView.RPC("openGuildRequest", PhotonTargets.Others, new object[]{GetComponent<PlayerController>().photonView.viewID, GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name, GOD.mainPlayer.GetComponent<PlayerController>().GuildName});
				}

                if (ClickResult == "Guild Kick")
                {
                    guildUIController.kickPlayer(GetComponent<RPGBox.Beings.Player>().Name);
                    GetComponent<PlayerController>().GuildName = string.Empty;
                }
				
			}
			else // We are doing the list for the player...
			{
				if(GetComponent<RPGBox.Party.PartyController>().InParty)
				{
					if(ClickResult == "Leave Party")
					{
						GetComponent<RPGBox.Party.PartyController>().LeaveParty(GetComponent<RPGBox.Beings.Player>().Name);
					}
				}
				else
				{
					// Without a party the own list has nothing to act on, so the menu closes at
					// once.
					Active = false;
				}
			}

			// A choice acts once and closes the menu.
			if(ClickResult != string.Empty)
			{
				ClickResult = string.Empty;
				Active = false;
			}
		}
	}

	/// <summary>
	/// The open menu: a button a choice (this player's own list on the local player), read by Update.
	/// </summary>
	void OnGUI()
	{
		if(!Active)
		{
			return;
		}
		foreach(string choice in tag != "Player" ? NamesList : PlayerNamesList)
		{
			if(GUILayout.Button(choice))
			{
				ClickResult = choice;
			}
		}
	}
	
	void OnMouseOver()
	{
		if(Input.GetMouseButton(1))
		{	
			SetActive();
		}
	}
	
	public void SetActive()
	{
		Active = true;
	}
}
