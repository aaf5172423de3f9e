/*
 * Shows an admin-only draggable window listing spawnable items, monsters and misc objects. Update
 * toggles it on backquote release if the Player-tagged object's PlayerController reports IsAdmin.
 * OnGUI draws the window through GlobalRezWindow when shown. Each button spawns the named prefab
 * over the network just ahead of this object.
 */
using UnityEngine;

public class adminSpawnUI : MonoBehaviour {

	public Rect window = new Rect(188, 55, 500, 500);
	public bool showRezItemMenu;
	public Vector2 scrollPosition;
	public GameObject crown;

	
	void OnGUI(){
		if (showRezItemMenu) {
			// Window id 3: adminGod's window, opened by the same key, is id 2.
			window = GUI.Window(3, window, GlobalRezWindow, "Spawn Items");
		}
	}

	void Update(){
		if (Input.GetKeyUp("`")) {
			// Assumes a Player-tagged object with a PlayerController exists, since both lookups
			// are used directly.
			if (GameObject.FindWithTag("Player").GetComponent<PlayerController>().IsAdmin) {
				showRezItemMenu = !showRezItemMenu;
			}
		}
	}

	/// <summary>
	/// Builds the window contents each GUI pass; Unity calls it through GUI.Window with the window
	/// id.
	/// </summary>
	private void GlobalRezWindow (int id) {
		Vector3 spawnLoc = this.transform.localPosition;
		// Spawns one unit along z from this object's local position, using its local rotation.
		spawnLoc.z = spawnLoc.z+1;

		this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
		
		GUILayout.Space(3f);
		GUILayout.Label("Chest Spawns");
		GUILayout.Space(3f);
		for (int i = 0; i < GOD.systemHolder.SpawnableItems.Count; i++) {
		GUILayout.BeginHorizontal();
		
			if (GUILayout.Button(GOD.systemHolder.SpawnableItems[i].name)){
				// PhotonNetwork.Instantiate loads by prefab name, so the list entry's name must
				// match a networked prefab; group 0 is passed.
				PhotonNetwork.Instantiate(GOD.systemHolder.SpawnableItems[i].name, spawnLoc, this.transform.localRotation, 0);
			}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(3f);
		}
		
		GUILayout.Space(3f);
		GUILayout.Label("Monster Spawns");
		GUILayout.Space(3f);
		for (int i = 0; i < GOD.systemHolder.SpawnableMonsters.Count; i++) {
		GUILayout.BeginHorizontal();
		
			if (GUILayout.Button(GOD.systemHolder.SpawnableMonsters[i].name)){
				PhotonNetwork.Instantiate(GOD.systemHolder.SpawnableMonsters[i].name, spawnLoc, this.transform.localRotation, 0);
			}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(3f);
		}
		
		GUILayout.Space(3f);
		GUILayout.Label("Misc Spawns");
		GUILayout.Space(3f);
		for (int i = 0; i < GOD.systemHolder.SpawnableMisc.Count; i++) {
		GUILayout.BeginHorizontal();
		
			if (GUILayout.Button(GOD.systemHolder.SpawnableMisc[i].name)){
				PhotonNetwork.Instantiate(GOD.systemHolder.SpawnableMisc[i].name, spawnLoc, this.transform.localRotation, 0);
			}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(3f);
		}
		
		GUILayout.EndScrollView();
		
		// Called last so that the whole window area can be dragged.
		GUI.DragWindow ();
	}
	
}
