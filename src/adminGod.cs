/*
 * Runs the admin spawning panel. On wake it wires the spawn buttons, fills the monster and item
 * drop-downs from the assigned prefab arrays, and builds numbered text lists that are shown one at
 * a time. For admins, backtick toggles a window that destroys every treasure-tagged object. A
 * monster spawn reads a delay in seconds, shows a countdown once a second, then network-spawns the
 * chosen prefab in front of the main player. Items, gold chests and boards spawn at once at the
 * same spot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RPGBox;
using RPGBox.Storage;
using RPGBox.Beings;

public class adminGod : Photon.MonoBehaviour 
{
	public Rect window = new Rect(188, 55, 500, 500);
	
	public bool showRezItemMenu = false;
	
	public Vector2 scrollPosition = new Vector2(0, 0);
	
	public GameObject[] spawnableItems;
	private string spawnableItemsString;
	public GameObject[] spawnableMonsters;
	private string spawnableMonstersString;
	public GameObject[] spawnableMisc;
	private string spawnableMiscString;
	
	public GUIStyle theGUI;
	public GUIStyle theLabelGUI;
	public GUIStyle theButtonGUI;
	
	//EventWindow
	public GameObject flagTitle;
	public GameObject eventWindow;
	
	
	//drop downs
	public UIPopupList monsterList;
	public UIPopupList itemList;
	
	/// <summary>
	/// 0 shows items, 1 monsters, 2 misc; any other value leaves the label untouched.
	/// </summary>
	private int showListType;
	
	public UILabel spawnableListText;
	
	public UIButton infoBoardButton, infoBoardButtonBlue, infoBoardButtonRed;
	public UIButton spawnItemButton;
	public UIButton spawnMonsterButton;
	
	public UILabel timerLabel;
	public UILabel monsterNumber;
	public UILabel itemNumber;
	public UILabel monsterTime;
	private float startTime;
	
	/// <summary>
	/// Countdown state that spawnMonsters sets and CountDown winds down.
	/// </summary>
	private int seconds;
	private int minute;
	private int hour;
	
	public GameObject eventBoard;
	
	//Alter Status Window
	public UILabel baseExp;
	public UILabel maxHP;
	public UILabel maxSP;
	public UILabel phyAtk;
	public UILabel magAtk;
	public UILabel phyDef;
	public UILabel phyEva;
	public UILabel phyAcc;
	public UILabel healRate;
	public UILabel expGrowthRate;
	
	public UILabel minDamage;
	public UILabel maxDamage;
	
	public GameObject alterStatHolder;
	
	void Awake()
	{	spawnMonsterButton.onClick.Add(new EventDelegate(beginMonsterSpawn));
		spawnItemButton.onClick.Add(new EventDelegate(spawnItems));
		infoBoardButton.onClick.Add(new EventDelegate(spawnInfoBoard));
		infoBoardButtonBlue.onClick.Add(new EventDelegate(spawnInfoBoardBlue));
		infoBoardButtonRed.onClick.Add(new EventDelegate(spawnInfoBoardRed));
		
		for( int i = 0; i < spawnableMonsters.Length; i++)
		{	monsterList.items.Add(spawnableMonsters[i].name);
			// Builds entries like "0. Name    "; starting from null, the first += just yields the
			// text.
			spawnableMonstersString += i + ". " + spawnableMonsters[i].name + "    ";
		}
		
		for( int i = 0; i < spawnableItems.Length; i++)
		{	itemList.items.Add(spawnableItems[i].name);
			spawnableItemsString += i + ". " + spawnableItems[i].name + "    ";
		}
		
		for( int i = 0; i < spawnableMisc.Length; i++)
		{	spawnableMiscString += i + ". " + spawnableMisc[i].name + "    ";
		}
			
		// showListType starts at 0, so the item list shows first.
		setSpawnableList();
	}
	
	void Update()
	{
		if(GOD.mainPlayer)
		{
			// GetKeyUp fires once per release, so each press flips the window once.
			if(Input.GetKeyUp("`") && GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			{	showRezItemMenu=!showRezItemMenu;
			}
		}
	}
	public void setSpawnableList()
	{
		if(showListType == 0)
		{
			spawnableListText.text = spawnableItemsString;
		}
		else if(showListType == 1)
		{
			spawnableListText.text = spawnableMonstersString;
		}
		else if( showListType == 2)
		{
			spawnableListText.text = spawnableMiscString;
		}
	}
	
	public void setListToItem()
	{	showListType = 0;
		setSpawnableList();
	}
	public void setListToMonsters()
	{	showListType = 1;
		setSpawnableList();
	}
	public void setListToMisc()
	{	showListType = 2;
		setSpawnableList();
	}
	
	/// <summary>
	/// Called every second by InvokeRepeating. It stops itself at 0:0:0 and borrows from minutes
	/// and hours only once the seconds (then the minutes) have run out.
	/// </summary>
	public void CountDown()
	{	
		if(   seconds <= 0 && hour <= 0 && minute <= 0)
		{
			CancelInvoke();
			timerLabel.text = "(0:0:0)";
			return;
		}
		
		if(seconds > 0)
		{	seconds -= 1;
		}
		else if( minute > 0)
		{	minute -= 1;
			// Borrowing a minute turns 0:5:0 into 0:4:59 in one tick, and 2:0:0 becomes 1:59:59
			// through the hour branch.
			seconds = 59;
		}
		else if( hour > 0)
		{	hour -= 1;
			minute = 59;
			seconds = 59;
		}
		timerLabel.text = "(" + hour +":"+ minute+ ":" + seconds +")";
	}
	
	void OnGUI()
	{	int scaleX = 800;
   		int scaleY = 600;

		// Scales drawing as if the screen were 800x600, so the window rect is in that virtual
		// space; on a 1600x1200 screen everything is drawn twice as large.
		Matrix4x4 mat = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3 (1.0f*Screen.width/ scaleX, 1.0f*Screen.height/scaleY, 1.0f));
		GUI.matrix = mat;	
		
		if(showRezItemMenu)
		{
			window = GUI.Window(2, window, GlobalRezWindow, "Spawn Items", theGUI);
		}	
	}
			
	void GlobalRezWindow(int id)
	{	Vector3 position = GameObject.FindWithTag("Player").transform.position;
		position.z+=1;
		scrollPosition = GUILayout.BeginScrollView (scrollPosition);
		if( GUILayout.Button("Reset Chests"))
		{
			foreach( GameObject t in GameObject.FindGameObjectsWithTag("treasure"))
			{
				GOD.Destroy(t);
			}
		}
		GUILayout.Space(3);
		GUILayout.EndScrollView ();
		
		// Called last so the whole window drags, after the button has had its chance at the click.
		GUI.DragWindow();
	}
	
	
	public void beginMonsterSpawn()
	{	StartCoroutine (spawnMonsters());
	}
	
	public IEnumerator spawnMonsters()
	{	startTime = Time.time;
		
		// monsterTime holds seconds. For 3725, hour = 1, minute = 2 and seconds = 5.
		minute = Convert.ToInt32(monsterTime.text) / 60 % 60;
		hour = Convert.ToInt32(monsterTime.text) / 3600;
		// The seconds left after whole hours and minutes, 0 to 59 for a non-negative total.
		seconds = (Convert.ToInt32(monsterTime.text) - (hour*60*60+ minute*60));
		timerLabel.text = "(" + hour +":"+ minute+ ":" + seconds +")";
		
		// Stops any earlier countdown before a new one that ticks at once and then every second.
		// An earlier coroutine still waits and spawns on its own.
		CancelInvoke();
		InvokeRepeating("CountDown", 0, 1);
		
		// The delay is fixed now, but the count below is parsed after the wait, so edits during
		// the wait change how many spawn.
		yield return new WaitForSeconds(Convert.ToInt32(monsterTime.text));
		
		Vector3 position = GOD.mainPlayer.transform.position;
		// Only the z of the player's forward is used, so the spot moves half a unit along world z
		// scaled by how much the player faces that way; facing along x gives the player's own
		// position.
		Vector3 spawnPosition = new Vector3(position.x,GOD.mainPlayer.transform.position.y, GOD.mainPlayer.transform.position.z+0.5f*GOD.mainPlayer.transform.forward.z);
		for( int i = 0; i < Convert.ToInt32(monsterNumber.text); i++)
		{
			// monsterList.value is the chosen prefab name, which Photon loads by name from a
			// Resources folder.
			PhotonNetwork.Instantiate(monsterList.value, spawnPosition, GOD.mainPlayer.transform.rotation, 0);
		}
	}
	
	public void spawnItems()
	{
		Vector3 position = GOD.mainPlayer.transform.position;
		Vector3 spawnPosition = new Vector3(position.x,GOD.mainPlayer.transform.position.y, GOD.mainPlayer.transform.position.z+0.5f*GOD.mainPlayer.transform.forward.z);
		
		// Gold spawns one chest from the "Chest Template" prefab holding the typed amount, instead
		// of many objects.
		if(itemList.value == "Gold")
		{
			GameObject go = PhotonNetwork.Instantiate("Chest Template", spawnPosition, GOD.mainPlayer.transform.rotation, 0);
			go.GetComponent<treasure>().gold = Convert.ToInt32(itemNumber.text);
		}
		else
		{
			// Non-numeric text makes Convert.ToInt32 throw a FormatException, so nothing spawns.
			for( int i = 0; i < Convert.ToInt32(itemNumber.text); i++)
			{
				PhotonNetwork.Instantiate(itemList.value, spawnPosition, GOD.mainPlayer.transform.rotation, 0);
			}
		}
	}
	
	public void spawnInfoBoard()
	{
		Vector3 position = GOD.mainPlayer.transform.position;
		Vector3 spawnPosition = new Vector3(position.x,GOD.mainPlayer.transform.position.y, GOD.mainPlayer.transform.position.z+0.5f*GOD.mainPlayer.transform.forward.z);
		
		PhotonNetwork.Instantiate(eventBoard.name, spawnPosition, GOD.mainPlayer.transform.rotation, 0);
	}
	
	public void spawnInfoBoardBlue()
	{
		Vector3 position = GOD.mainPlayer.transform.position;
		Vector3 spawnPosition = new Vector3(position.x,GOD.mainPlayer.transform.position.y, GOD.mainPlayer.transform.position.z+0.5f*GOD.mainPlayer.transform.forward.z);
		// The coloured boards are separate prefabs named by adding " Blue" or " Red" to the base
		// board's name.
		PhotonNetwork.Instantiate(eventBoard.name+" Blue", spawnPosition, GOD.mainPlayer.transform.rotation, 0);
	}
	
	public void spawnInfoBoardRed()
	{
		Vector3 position = GOD.mainPlayer.transform.position;
		Vector3 spawnPosition = new Vector3(position.x,GOD.mainPlayer.transform.position.y, GOD.mainPlayer.transform.position.z+0.5f*GOD.mainPlayer.transform.forward.z);
		PhotonNetwork.Instantiate(eventBoard.name+" Red", spawnPosition, GOD.mainPlayer.transform.rotation, 0);
	}
}
