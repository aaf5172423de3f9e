/*
 * Holds the logged-in account's credentials and references to the scene's controllers, and moves
 * the local player's state between those objects and the remote database through netGod. The load
 * methods (getStats, getInventory, GetQuests, GetMyFriends, GetKeywords) pass callbacks that write
 * each answer into player, the inventory, the customization controller and the other holders when
 * it arrives. The save methods read the same objects back and send one update call per value.
 * getStats and getInventory set two private flags that the level and inventory save methods check
 * first, so saving before the matching load has completed only logs and returns. Most methods read
 * static fields such as mainPlayer, player, systemHolder and warpHolder, which other code must
 * assign beforehand.
 */
using UnityEngine;
using System;

public class GOD : Photon.MonoBehaviour
{
	
	//holds the global player username. it's not a good idea to check high traffic stuff in real time with this since
	// keeping it constantly updated requires too much bandwidth and server calls

	//holds the player password used when getting/setting database transactions
	public static string username;
	public static string password;
	public static warpingGod warpHolder;
	public static GameObject statHolder;
	public static GameObject inventoryHolder;
	public static guildGod guildHolder;
	public static systemGod systemHolder;
	public static GameObject guiController; //holds the main GUI controller
	public static GameObject mainPlayer;
	
	public static questMonitor questHolder;
	public static centralGUI guiHolder;
	public static flashMail flashMailHolder;
	public static InputManager InputHolder;
	public static shopData ShopHolder;
	public static friendslist FriendsHolder;
	public static NetworkController netController;
	public static RPGBox.Beings.Player player;
	public static CustomizationController customizationIdentifier;
	public static AnimationController animController;
	/// <summary>
	/// Set true only inside the getStats callback; saveLvl refuses to write until then, so level,
	/// experience and perk points from before the load are not sent.
	/// </summary>
	private static bool RetrievedStats = false;
	/// <summary>
	/// Set true only inside the getInventory callback; saveInventory, SaveEquipment and
	/// saveSpecificItem return early until then.
	/// </summary>
	private static bool RetrievedInventory = false;
	
	/// <summary>
	/// All three enums start at 1, so a default int of 0 matches no member.
	/// </summary>
	public enum PlayerLocomotionState
	{
		Idle = 1,
		Walk,
		Run,
		Strafing,
		Jumping,
		Falling
	}

	public enum PlayerMortalityState {
		Invulnerable = 1,
		Alive,
		Dead
	}

	public enum PlayerAttackState {
		NonCombat = 1,
		Damaged,
		Attacking,
		Guarding,
		Action
	}

	/// <summary>
	/// An explicit static constructor, even an empty one, makes C# run the static field
	/// initializers only when the type is first used.
	/// </summary>
	static GOD()
	{
	}
	
	/// <summary>
	/// Removes the object through systemHolder by its PhotonView id rather than Unity's own
	/// Destroy; the object must carry a PhotonView, since its viewID is read.
	/// </summary>
	public static void Destroy(GameObject destroyObject){
		systemHolder.localDestroy(destroyObject.GetPhotonView().viewID);
	}
	
	/// <summary>
	/// Linear scan over objects tagged People for an exact, case-sensitive name match, returning
	/// null when none matches; each People object must have a Player component, since its Name is
	/// read without a check.
	/// </summary>
	public static RPGBox.Beings.Stats GetPlayerStats(string name){
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		foreach( GameObject person in people ){
			if( person.GetComponent<RPGBox.Beings.Player>().Name == name ){
				return person.GetComponent<RPGBox.Beings.Player>().MyStats;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The local player is checked first with an exact comparison; the People scan then compares
	/// lowercased names, so "bob" finds a remote player named "Bob". Returns null when nothing
	/// matches.
	/// </summary>
	public static GameObject FindPlayer(string name){
		if( name == mainPlayer.GetComponent<RPGBox.Beings.Player>().Name ){
			return mainPlayer;
		}
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for( int i = 0; i < people.Length; ++i ){
			if( people[i].GetComponent<RPGBox.Beings.Player>().Name.ToLower() == name.ToLower() ){
				return people[i];
			}
		}
		return null;
	}

	// Sends a system message to the root chat (as another's line, mine 0, so a message starting "/" runs no command).
	public static void SendSystemMessage(string message) {
		GOD.systemHolder.ApplyGlobalChatText("System", message, 0, mainPlayer.transform.position, warpHolder.CurrentLocation);
	}
	/// <summary>
	/// Same as the one-argument form, but with the given sender name in place of "System".
	/// </summary>
	public static void SendSystemMessage(string name, string message) {
		GOD.systemHolder.ApplyGlobalChatText(name, message, 0, mainPlayer.transform.position, warpHolder.CurrentLocation);
	}
	
	
	/// <summary>
	/// Requests three fields for every quest in the local QuestLog and chains them: field 1
	/// (completed), then field 2 (current step), then field 0 (accepted), each sent from inside the
	/// previous answer's callback. An answer of -1 leaves that field unchanged. A quest is added to
	/// questHolder.QuestList only when its accepted answer converts to true, meaning any nonzero
	/// value.
	/// </summary>
	public static void GetQuests(){
		if( mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog == null ){
			return;
		}
		for( int n = 0; n < mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog.Count; ++n ){
			int i = n; // each answer fills its own quest
			netGod.getQuest(username, password, 1, mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].id, (temp) =>{
				if( temp != -1 ){
					mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].completed = Convert.ToBoolean(temp);
				}
				netGod.getQuest(username, password, 2, mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].id, (temp1) =>{
					if( temp1 != -1 ){
						mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].currentStep = temp1;
					}
					netGod.getQuest(username, password, 0, mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].id, (temp2) =>{
						if( temp2 != -1 ){
							mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].questAccepted = Convert.ToBoolean(temp2);
							if( mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i].questAccepted ){
								questHolder.QuestList.Add(mainPlayer.GetComponent<RPGBox.Beings.Player>().QuestLog[i]);
							}
						}
					});
				});
			});
		}
		
	}
	
	/// <summary>
	/// Requests every stored stat as one int array and applies it in the callback. Layout read
	/// here: 0 gold, 1 level, 2 experience, 3 job, 4 perk points, then customization option k at
	/// 5+2k (selection) and 6+2k (texture) for k from 0 to 10, so the array must hold at least 27
	/// values.
	/// </summary>
	public static void getStats(){
		//access the database and set "myStats" to all the URL response data.
		netGod.getAllStats (username, password, (int[] myData) =>{
			int level=0;
			player.MyInventory.Gold = myData[0];
			level = myData[1];
			player.PerkPoints = myData[4];
			
			player.Job = (RPGBox.Beings.JOB)myData[3];
			animController.SetJob((int)player.Job);
			
			
			customizationIdentifier.myCustomizationOptions[0].SelectedCustomization = myData[5];
			customizationIdentifier.myCustomizationOptions[0].SelectedTexture = myData[6];
			customizationIdentifier.myCustomizationOptions[1].SelectedCustomization = myData[7];
			customizationIdentifier.myCustomizationOptions[1].SelectedTexture = myData[8];
			customizationIdentifier.myCustomizationOptions[2].SelectedCustomization = myData[9];
			customizationIdentifier.myCustomizationOptions[2].SelectedTexture = myData[10];
			customizationIdentifier.myCustomizationOptions[3].SelectedCustomization = myData[11];
			customizationIdentifier.myCustomizationOptions[3].SelectedTexture = myData[12];
			customizationIdentifier.myCustomizationOptions[4].SelectedCustomization = myData[13];
			customizationIdentifier.myCustomizationOptions[4].SelectedTexture = myData[14];
			customizationIdentifier.myCustomizationOptions[5].SelectedCustomization = myData[15];
			customizationIdentifier.myCustomizationOptions[5].SelectedTexture = myData[16];
			customizationIdentifier.myCustomizationOptions[6].SelectedCustomization = myData[17];
			customizationIdentifier.myCustomizationOptions[6].SelectedTexture = myData[18];
			customizationIdentifier.myCustomizationOptions[7].SelectedCustomization = myData[19];
			customizationIdentifier.myCustomizationOptions[7].SelectedTexture = myData[20];
			customizationIdentifier.myCustomizationOptions[8].SelectedCustomization = myData[21];
			customizationIdentifier.myCustomizationOptions[8].SelectedTexture = myData[22];
			customizationIdentifier.myCustomizationOptions[9].SelectedCustomization = myData[23];
			customizationIdentifier.myCustomizationOptions[9].SelectedTexture = myData[24];
			customizationIdentifier.myCustomizationOptions[10].SelectedCustomization = myData[25];
			customizationIdentifier.myCustomizationOptions[10].SelectedTexture = myData[26];
			
			// Runs only after all 11 options are filled, so the model is rebuilt from the loaded
			// values.
			customizationIdentifier.RestoreCustomization();
			
			// Level is reached by calling LevelUp level-1 times; a stored level of 5 gives 4
			// calls, and a level of 0 or 1 gives none.
			for( int i = 0; i < level - 1; ++i ){
				player.LevelUp();
			}
			// Written after the LevelUp calls, so whatever LevelUp does to Exp is replaced by the
			// stored value.
			player.Exp = myData[2];
			RetrievedStats = true;
		});
	}
	
	/// <summary>
	/// Writes gold to update id 0, the same position getStats reads it from.
	/// </summary>
	public static void saveGP(){
		netGod.updateStat(username, password, 0, mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold);
	}
	
	/// <summary>
	/// Writes level to id 1, experience to id 2 and perk points to id 20. getStats reads perk
	/// points from position 4, so update ids are not the same as positions in the array getAllStats
	/// returns.
	/// </summary>
	public static void saveLvl(){
		if( !RetrievedStats ){
			Debug.Log("Stats have not been retrieved. Cannot save.");
			return;
		}
		netGod.updateStat(username, password, 1, mainPlayer.GetComponent<RPGBox.Beings.Player>().Level);
		netGod.updateStat(username, password, 2, mainPlayer.GetComponent<RPGBox.Beings.Player>().Exp);
		netGod.updateStat(username, password, 20, mainPlayer.GetComponent<RPGBox.Beings.Player>().PerkPoints);
		
	}
	
	/// <summary>
	/// Sends job to id 3, gender to id 35, and the 11 customization pairs: option k goes to 21+2k
	/// and 22+2k for k up to 6, and to 22+2k and 23+2k from k = 7, skipping 35. For example option
	/// 8 goes to 38 and 39.
	/// </summary>
	public static void saveCustomizations(){
		// Reads options from mainPlayer's own CustomizationController, not from the static
		// customizationIdentifier that getStats fills.
		CustomizationController custControl = mainPlayer.GetComponent<CustomizationController>();
		
		netGod.updateStat(username, password, 3, (int)mainPlayer.GetComponent<RPGBox.Beings.Player>().Job);
		
		// Gender is reduced to 0 or 1: any value other than 0 is sent as 1.
		if( (int)(mainPlayer.GetComponent<RPGBox.Beings.Player>().Gender) == 0 ){
			netGod.updateStat(username, password, 35, 0);
		}else{
			netGod.updateStat(username, password, 35, 1);
		}
		
		netGod.updateStat(username, password, 21, custControl.myCustomizationOptions[0].SelectedCustomization);
		netGod.updateStat(username, password, 22, custControl.myCustomizationOptions[0].SelectedTexture);
		
		netGod.updateStat(username, password, 23, custControl.myCustomizationOptions[1].SelectedCustomization);
		netGod.updateStat(username, password, 24, custControl.myCustomizationOptions[1].SelectedTexture);
		
		netGod.updateStat(username, password, 25, custControl.myCustomizationOptions[2].SelectedCustomization);
		netGod.updateStat(username, password, 26, custControl.myCustomizationOptions[2].SelectedTexture);
		
		netGod.updateStat(username, password, 27, custControl.myCustomizationOptions[3].SelectedCustomization);
		netGod.updateStat(username, password, 28, custControl.myCustomizationOptions[3].SelectedTexture);
		
		netGod.updateStat(username, password, 29, custControl.myCustomizationOptions[4].SelectedCustomization);
		netGod.updateStat(username, password, 30, custControl.myCustomizationOptions[4].SelectedTexture);
		
		netGod.updateStat(username, password, 31, custControl.myCustomizationOptions[5].SelectedCustomization);
		netGod.updateStat(username, password, 32, custControl.myCustomizationOptions[5].SelectedTexture);
		
		netGod.updateStat(username, password, 33, custControl.myCustomizationOptions[6].SelectedCustomization);
		netGod.updateStat(username, password, 34, custControl.myCustomizationOptions[6].SelectedTexture);
		
		netGod.updateStat(username, password, 36, custControl.myCustomizationOptions[7].SelectedCustomization);
		netGod.updateStat(username, password, 37, custControl.myCustomizationOptions[7].SelectedTexture);
		
		netGod.updateStat(username, password, 38, custControl.myCustomizationOptions[8].SelectedCustomization);
		netGod.updateStat(username, password, 39, custControl.myCustomizationOptions[8].SelectedTexture);
		
		netGod.updateStat(username, password, 40, custControl.myCustomizationOptions[9].SelectedCustomization);
		netGod.updateStat(username, password, 41, custControl.myCustomizationOptions[9].SelectedTexture);
		
		netGod.updateStat(username, password, 42, custControl.myCustomizationOptions[10].SelectedCustomization);
		netGod.updateStat(username, password, 43, custControl.myCustomizationOptions[10].SelectedTexture);
		
			
	}
	
	/// <summary>
	/// Loads every stored inventory entry as a Vector6 and rebuilds items from ITEMLIST.AllItems
	/// templates. Fields read: x item index (-1 marks an empty entry, which is skipped), y amount,
	/// z a flag where 1 asks for equipping, w a flag choosing the path below, u blessing, v rarity.
	/// </summary>
	public static void getInventory(){
		netGod.getInventoryItemAll(username, password,(Vector6[] allInventoryItems) =>{
			RPGBox.Items.Item tempItem;
			int itemIndex;
			int amount;
			int blessing;
			int blessed;
			int attached;
			for( int i = 0; i < allInventoryItems.Length; ++i ){
				itemIndex = (int)allInventoryItems[i].x;
				amount = (int)allInventoryItems[i].y;
				blessing = (int)allInventoryItems[i].u;
				blessed = (int)allInventoryItems[i].v;
				if( itemIndex != -1 ){
					attached = (int)allInventoryItems[i].w;
					// On this path items go straight to the bag; only consumables keep their
					// stored amount, and every other type gets 1.
					if( attached == 0 ){
						tempItem = new RPGBox.Items.Item(RPGBox.Items.ITEMLIST.AllItems[ itemIndex ]);
						tempItem.blessing = blessing;
						tempItem.rarity = (RPGBox.Items.RARITY)blessed;
						if( tempItem.type == RPGBox.Items.ITEMTYPE.CONSUMABLE ){
						tempItem.amount = amount;
						}else{
							tempItem.amount = 1;
						}
						player.MyInventory.Add( tempItem );
					}else{
						// On this path weapons and armor get their stats calculated before being
						// placed.
						tempItem = new RPGBox.Items.Item(RPGBox.Items.ITEMLIST.AllItems[ itemIndex ]);
						tempItem.blessing = blessing;
						tempItem.rarity = (RPGBox.Items.RARITY)blessed;
						if( tempItem.type == RPGBox.Items.ITEMTYPE.WEAPON ){
							tempItem.CalculateWeaponStats();
						}else if( tempItem.type == RPGBox.Items.ITEMTYPE.ARMOR ){
							tempItem.CalculateArmorStats();	
						}
						// An entry with z = 1 is equipped only when its job matches the player's
						// current Job, and a weapon is also spawned on the model; otherwise it
						// falls back into the bag. Job comes from getStats, which GetDatabase
						// calls two seconds before this one.
						if( (int)allInventoryItems[i].z == 1 ){
							if( tempItem.job == mainPlayer.GetComponent<RPGBox.Beings.Player>().Job ){
								if( tempItem.type == RPGBox.Items.ITEMTYPE.WEAPON ){
									systemHolder.SpawnWeapon(tempItem, mainPlayer, false, true);
								}
								player.MyInventory.AddEquip( tempItem );
							}else{
								player.MyInventory.Add( tempItem );
							}
						}else{
							player.MyInventory.Add( tempItem );
						}
						
					}
				}
				
				
			}
			RetrievedInventory = true;
		});
	}
	
	public static void addItemToBank(int bankPos){
	}
	
	/// <summary>
	/// Sends every bag item with its list position as the slot number. The item id comes from
	/// looking its name up in ITEMLIST, so the name must match a template.
	/// </summary>
	public static void saveInventory(bool staggered = false){
		if( !RetrievedInventory ){
			Debug.Log("Inventory has not been retrieved. Cannot save.");
			return;
		}
		RPGBox.Storage.Inventory CurrentInventory;
		RPGBox.Items.Item CurrentItem;
		for( int i = 0; i < mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count; ++i ){
			CurrentInventory = mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory;
			CurrentItem = CurrentInventory.Items[i];
			// slotType becomes 1 for an item with isAttached set, and attached becomes 1 for any
			// weapon or armor whatever its state.
			int slotType = 0;
			int attached = 0;
			if( CurrentItem.isAttached ){
				slotType = 1;
			}
			if( CurrentItem.type == RPGBox.Items.ITEMTYPE.WEAPON || CurrentItem.type == RPGBox.Items.ITEMTYPE.ARMOR ){
				attached = 1;
			}
			
			netGod.addInventoryItem(username, password, RPGBox.Items.ITEMLIST.GetItemId(CurrentItem.name), CurrentItem.amount, slotType, i, attached,
				CurrentItem.blessing, (int)CurrentItem.rarity);
		}
	}
	
	/// <summary>
	/// Writes the bag as saveInventory does, then each equipment slot i from 0 to
	/// DefaultEquipmentSlots-1 at position -i-2. Slot 0 goes to -2 and slot 3 to -5, so equipment
	/// positions never overlap bag positions 0 and up, or -1.
	/// </summary>
	public static void SaveEquipment(){
		if( !RetrievedInventory ){
			Debug.Log("Equipment has not been retrieved. Cannot save.");
			return;
		}
		RPGBox.Storage.Inventory CurrentInventory;
		RPGBox.Items.Item CurrentItem;
		for( int i = 0; i < mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count; ++i ){
			CurrentInventory = mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory;
			CurrentItem = CurrentInventory.Items[i];
			int slotType = 0;
			int attached = 0;
			if( CurrentItem.isAttached ){
				slotType = 1;
			}
			if( CurrentItem.type == RPGBox.Items.ITEMTYPE.WEAPON || CurrentItem.type == RPGBox.Items.ITEMTYPE.ARMOR ){
				attached = 1;
			}
			
			netGod.addInventoryItem(username, password, RPGBox.Items.ITEMLIST.GetItemId(CurrentItem.name), CurrentItem.amount, slotType, i, attached,
				CurrentItem.blessing, (int)CurrentItem.rarity);
		}
		for( int i = 0; i < RPGBox.Storage.Inventory.DefaultEquipmentSlots; ++i ){
			RPGBox.Storage.Inventory CurrentInventory2;
			RPGBox.Items.Item CurrentItem2;
			CurrentInventory2 = mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory;
			CurrentItem2 = CurrentInventory2.FindEquip((RPGBox.Items.ATTACH_SLOT)i);
				int slotType = 1;
				int attached = 1;
				netGod.addInventoryItem(username, password, RPGBox.Items.ITEMLIST.GetItemId(CurrentItem2.name), CurrentItem2.amount, slotType,
					-i - 2, attached, CurrentItem2.blessing, (int)CurrentItem2.rarity);
			
		}
	}

	public static void setupBankFirst(){
	}
	
	public static void transferItemFromBankToInventory(int bankID){
	}
	
	/// <summary>
	/// Sends the same record as saveInventory, but for a single position; an index outside 0 to
	/// Count-1 returns without sending.
	/// </summary>
	public static void saveSpecificItem(int itemPos){
		if( !RetrievedInventory ){
			Debug.Log("Items have not been retrieved. Cannot save.");
			return;
		}
		if( itemPos >= mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Items.Count || itemPos < 0 ){
			return;
		}
		RPGBox.Storage.Inventory CurrentInventory;
		RPGBox.Items.Item CurrentItem;
		CurrentInventory = mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory;
			CurrentItem = CurrentInventory.Items[itemPos];
			int slotType = 0;
			int attached = 0;
			if( CurrentItem.isAttached ){
				slotType = 1;
			}
			if( CurrentItem.type == RPGBox.Items.ITEMTYPE.WEAPON || CurrentItem.type == RPGBox.Items.ITEMTYPE.ARMOR ){
				attached = 1;
			}
			netGod.addInventoryItem(username, password, RPGBox.Items.ITEMLIST.GetItemId(CurrentItem.name), CurrentItem.amount, slotType,
				itemPos, attached, CurrentItem.blessing, (int)CurrentItem.rarity);
	}
	
	//get mail function
	public static void GetMail(){
		int numMail = netGod.getNumMail(username, password);
		// Walks every slot of myMessages and requests sender (1), body (0) and subject (2) at that
		// index; a body of "-1" means nothing is stored there. A message is copied in only while a
		// free slot remains, is stamped with the local time it was fetched, is marked to show, and
		// raises NewMessage.
		for( int i = 0; i < GOD.flashMailHolder.myMessages.Length; ++i ){
			string tempSender = netGod.getMail(username, password, 1, i);
			string tempMessage = netGod.getMail(username, password, 0, i);
			string tempSubject = netGod.getMail(username, password, 2, i);
			if( tempMessage != "-1" && flashMailHolder.FindEmptySlot() != -1 ){
				int FreeMailSlot = flashMailHolder.FindEmptySlot();
				flashMailHolder.myMessages[FreeMailSlot] = new flashMail.mail(netGod.getMail(username, password, 0, i), tempSender, tempSubject, DateTime.Now );
				flashMailHolder.myMessages[FreeMailSlot].Show = true;
				flashMailHolder.NewMessage = true;
			}
		}
	}
	
	//used for deleting highlighted the mail OBJECT.
	public static void DeleteMail(flashMail.mail deleteMail){
		// The mail to delete is identified by subject and body only; the sender is not sent.
		netGod.deleteMail(username, password, deleteMail.Subject, deleteMail.Message);
	}
	
	//add a new mail OBJECT
	public static void AddMail(int mailNumber){
		// Sends the message held in that slot, passing the slot number along with it.
		netGod.addMail(username, password, flashMailHolder.myMessages[mailNumber].Sender, 
			flashMailHolder.myMessages[mailNumber].Subject, flashMailHolder.myMessages[mailNumber].Message, mailNumber);
	}
	
	//add a new mail OBJECT
	public static void AddMail(flashMail.mail theirMail){
		// Passes 0 where the other overload passes the slot number.
		netGod.addMail(username, password, theirMail.Sender, 
			theirMail.Subject, theirMail.Message, 0);
	}
	
	//really this function should be called once only, and each entry from the database
	//should be appended to the friends list.
	public static void GetMyFriends(){
		if (!netGod.online){
			return;
		}
		// Gets the friend count first, then requests each friend by index. Each name is appended
		// as its answer arrives, and null or empty names are dropped.
		netGod.getFriendNum(username, password, (int amount) =>{
			for (long i = 0; i < amount; ++i)
			{
				netGod.getFriend(username, password, (int)i, (string tempFriend) =>{
					if (!string.IsNullOrEmpty(tempFriend)) {
						FriendsHolder.AddFriendToList (tempFriend);
					} else {
						return;
					}
				});
			}
		});
	}
	/// <summary>
	/// Writes each friend's name at its list index; stored entries past the current count are not
	/// touched here.
	/// </summary>
	public static void SetMyFriends(){
		if (!netGod.online){
			return;
		}
		for (int i = 0; i < FriendsHolder.Friends.Count; ++i) {
			netGod.setFriend(username, password, i, FriendsHolder.Friends[i].Name);
		}
	}
	
	/// <summary>
	/// Requests the x, y and z keyword arrays (ids 0, 1 and 2). Each of warpHolder's lists is
	/// replaced only when the answer has more than one entry, so a null, empty or one-entry reply
	/// keeps the current keywords.
	/// </summary>
	public static void GetKeywords(){
		if( !netGod.online ){
			return;
		}
		string[] tempXWords = netGod.getWarpKeywords(username, password,0);
		string[] tempYWords = netGod.getWarpKeywords(username, password,1);
		string[] tempZWords = netGod.getWarpKeywords(username, password,2);
		if( tempXWords != null && tempXWords.Length > 1 ){
			warpHolder.xKeywords = tempXWords;
		}
		if( tempYWords != null && tempYWords.Length > 1 ){
			warpHolder.yKeywords = tempYWords;
		}
		if( tempZWords != null && tempZWords.Length > 1 ){
			warpHolder.zKeywords = tempZWords;
		}
	}
	
	/// <summary>
	/// Sends the gender request, then reads the answer through completeGetGender and converts it to
	/// an int.
	/// </summary>
	public static int GetGender(){
		netGod.getGender(username, password);
		return Convert.ToInt32(netGod.completeGetGender());
	}
}
