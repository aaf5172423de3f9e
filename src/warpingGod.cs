/*
 * Moves the player between scenes through warp gates chosen by a three-keyword combination.
 * Direction inputs change the selected index in each of the three keyword lists, and Update
 * matches that selection against each field's KeyCombination to set CurrentLocation.
 * InitializeWarp freezes the player, loads the target scene and broadcasts warpGroup.
 * OnLevelWasLoaded then records terrain bounds and has MovePlayer place and unfreeze the player.
 * CurrentLocation, LastRootTown and IsCurrentlyInRootTown carry the destination from the first
 * step to the second, and party members receiving the RPC get a prompt that AcceptWarpRequest
 * turns into the same warp.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AdvancedInspector.AdvancedInspectorAttribute(InspectDefaultItems = true)]
public class warpingGod : Photon.MonoBehaviour
{
    // Keyword Variables
    public int CurrentKeywordSelection = 0;
    /// <summary>
    /// Each component is an index into xKeywords, yKeywords and zKeywords, stored as a float and
    /// cast to int wherever an array is read.
    /// </summary>
    public Vector3 keywords = new Vector3(0, 0, 0);
    /// <summary>
    /// Grown one entry at a time by AddKeyword; the selection wraps over whatever length these
    /// arrays currently have.
    /// </summary>
    public string[] xKeywords = new string[1];
    public string[] yKeywords = new string[1];
    public string[] zKeywords = new string[1];

    // Warping Variables
    public static bool IsFinishedWarping = true;
    public bool IsCurrentlyInDungeon = false;
    public int CurrentLocation = 0;
    /// <summary>
    /// Static, so every instance shares this gate radius; Toggle, Update and warpGroup all compare
    /// against it.
    /// </summary>
    public static int ActivationDistance = 2;

    // Warp Field
    [System.Serializable]
    [AdvancedInspector.AdvancedInspectorAttribute(InspectDefaultItems = true)]
    public class WarpLocation
    {
        public string Name = string.Empty;
        public int SceneNumber;
        public int Level;
        public Vector3 SpawnPoint = new Vector3();
        public RPGBox.Quests.DEITIES FieldGod;
        /// <summary>
        /// Indexes 0, 1 and 2 are compared with the selected x, y and z keywords, and they are
        /// joined with spaces for the warp screen title.
        /// </summary>
        public string[] KeyCombination = new string[3];

        public RPGBox.Items.ELEMENTS Element;
        public bool IsPvP;
        public bool IsRootTown;
    }

    // Field Holder
    public WarpLocation[] Fields = new WarpLocation[1];

    // Root Towns
    public bool IsCurrentlyInRootTown = true;
    /// <summary>
    /// Index into RootTowns; InitializeWarp sets it on every root warp, and WarpOut, SpriteOcarina
    /// and MovePlayer read it back.
    /// </summary>
    private int lastRootTown = 0;
    public int LastRootTown
    {
        get { return lastRootTown; }
        set { lastRootTown = value; }
    }
    public WarpLocation[] RootTowns = new WarpLocation[2];

    // Current Field God
    public RPGBox.Quests.DEITIES FieldDeity;

    // Audio Clips & References
    public AudioClip warpIn;
    public AudioClip warpOut;
    public AudioClip duringWarp;

    // Terrain Borders
    private Vector2[] terrainBorders = new Vector2[2];
    /// <summary>
    /// Holds the minimum and maximum x/z corners of the active terrain once SetupTerrainLooping has
    /// run after a load.
    /// </summary>
    public Vector2[] TerrainBorders
    {
        get { return terrainBorders; }
        set { terrainBorders = value; }
    }

    #region Group Warping Variables
    /// <summary>
    /// Filled by warpGroup when a party member's warp is offered, and read later by
    /// AcceptWarpRequest.
    /// </summary>
    private bool WarpRequestRootTown = false;
    private int WarpRequestLocation = 0;
    #endregion

    #region Action Variables
    /// <summary>
    /// Invoked at the very start of InitializeWarp, before any warp state changes.
    /// </summary>
    public static System.Action StartWarping;
    #endregion

    // Init Function
    private void Start()
    {
        // The view observes this component with synchronization off, so it is used only to carry
        // the warpGroup RPC.
        gameObject.AddComponent<PhotonView>();
        photonView.observed = this;
        photonView.synchronization = ViewSynchronization.Off;

        // Input Holder
        GOD.InputHolder.Add("Warp Menu", new System.Action(Toggle), KeyState.Up);
        // Both handlers run on releasing the warp key: Toggle flips the menu when near a gate, and
        // WarpOut acts only outside a root town.
        GOD.InputHolder.Add("Warp Menu", new System.Action(WarpOut), KeyState.Up);
        GOD.InputHolder.Add("Up", new System.Action(Up), KeyState.Up);
        GOD.InputHolder.Add("Down", new System.Action(Down), KeyState.Up);
        GOD.InputHolder.Add("Left", new System.Action(Left), KeyState.Up);
        GOD.InputHolder.Add("Right", new System.Action(Right), KeyState.Up);
    }

    // Updates Current Location To Players Keyword Selection
    private void Update()
    {
        if (GOD.guiHolder.ShowWarp == true)
        {
            // Takes the first field whose three keywords equal the current selection. If none
            // match, the last iteration sets -1, which FieldWarp treats as no destination. An
            // empty Fields array leaves CurrentLocation unchanged.
            for (int I = 0; I < Fields.Length; I++)
            {
                if (Fields[I].KeyCombination[0] == xKeywords[(int)keywords.x] && Fields[I].KeyCombination[1] == yKeywords[(int)keywords.y] && Fields[I].KeyCombination[2] == zKeywords[(int)keywords.z])
                {
                    CurrentLocation = I;
                    break;
                }
                else if (I == Fields.Length - 1)
                {
                    CurrentLocation = -1;
                }
            }

			// Walking more than ActivationDistance away from the tagged gate closes the open menu
			// each frame.
			if(GOD.guiHolder.ShowWarp == true && Vector3.Distance(GOD.mainPlayer.transform.position, GameObject.FindWithTag("chaos").transform.position) > ActivationDistance)
			{
				GOD.guiHolder.ShowWarp = false;
			}
        }
    }

    /// <summary>
    /// Runs after Application.LoadLevel in InitializeWarp, so the spawn position and re-enabled
    /// controllers apply to the newly loaded scene; the message queue SpriteOcarina paused
    /// runs again.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        // MovePlayer must come after SetupTerrainLooping here, and it uses IsCurrentlyInRootTown
        // as set before the load to choose between the field spawn and the town spawn.
        PhotonNetwork.isMessageQueueRunning = true;
        SetupTerrainLooping();
        MovePlayer(IsCurrentlyInRootTown);
    }

    /// <summary>
    /// Adds a keyword to the appropiate key name array
    /// </summary>
    /// <param name="keywordType"> Enum type value </param>
    /// <param name="keyword"> Keyword to add if not already in array </param>
    public void AddKeyword(wKeyword keywordType, string keyword)
    {
        // The array is copied into a list, appended to and copied back, so a keyword is added at
        // most once per list.
        if (keywordType == wKeyword.x && !pbUtil.Contains(xKeywords, keyword))
        {
            List<string> tempKeywords = xKeywords.ToList();
            tempKeywords.Add(keyword);
            xKeywords = tempKeywords.ToArray();
        }
        else if (keywordType == wKeyword.y && !pbUtil.Contains(yKeywords, keyword))
        {
            List<string> tempKeywords = yKeywords.ToList();
            tempKeywords.Add(keyword);
            yKeywords = tempKeywords.ToArray();
        }
        else if (keywordType == wKeyword.z && !pbUtil.Contains(zKeywords, keyword))
        {
            List<string> tempKeywords = zKeywords.ToList();
            tempKeywords.Add(keyword);
            zKeywords = tempKeywords.ToArray();
        }

        // The notice is posted even when the keyword was already known and nothing was added.
        GOD.systemHolder.ApplyGlobalChatText("System", "You obtained the keyword - " + keyword, 0, transform.position, CurrentLocation);

        // When online, all three lists are sent as comma-joined strings together with the stored
        // credentials.
        if (!netGod.online) { return; }
        string XKeywords = string.Join(",", xKeywords);
        string YKeywords = string.Join(",", yKeywords);
        string ZKeywords = string.Join(",", zKeywords);

        netGod.addKeyword(GOD.username, GOD.password, XKeywords, YKeywords, ZKeywords);
    }

    // Option Select Functions
    public void Up()
    {
        if(GOD.guiHolder.ShowWarp == true)
        {
            // Only the list under the active column moves. Up steps the index down and wraps from
            // 0 to the last entry: with three x keywords, x goes 0 → 2.
            if (CurrentKeywordSelection == 0)
            {
                if (keywords.x > 0) { keywords.x--; }
                else { keywords.x = xKeywords.Length - 1; }
            }

            if (CurrentKeywordSelection == 1)
            {
                if (keywords.y > 0) { keywords.y--; }
                else { keywords.y = yKeywords.Length - 1; }
            }

            if (CurrentKeywordSelection == 2)
            {
                if (keywords.z > 0) { keywords.z--; }
                else { keywords.z = zKeywords.Length - 1; }
            }

            GOD.guiHolder.UpdateKeywords();
        }
    }
    public void Down()
    {
        if (GOD.guiHolder.ShowWarp == true)
        {
            if (CurrentKeywordSelection == 0)
            {
                // Down steps up and wraps past the end, so with three entries x goes 2 → 0.
                if (keywords.x < xKeywords.Length - 1) { keywords.x++; }
                else { keywords.x = 0; }
            }

            if (CurrentKeywordSelection == 1)
            {
                if (keywords.y < yKeywords.Length - 1) { keywords.y++; }
                else { keywords.y = 0; }
            }

            if (CurrentKeywordSelection == 2)
            {
                if (keywords.z < zKeywords.Length - 1) { keywords.z++; }
                else { keywords.z = 0; }
            }

            GOD.guiHolder.UpdateKeywords();
        }
    }
    public void Left()
    {
        if(GOD.guiHolder.ShowWarp == true)
        {
            // Cycles the active column 0 → 2 → 1 → 0, and Right cycles the other way.
            if (CurrentKeywordSelection != 0) { CurrentKeywordSelection--; }
            else if(CurrentKeywordSelection == 0) { CurrentKeywordSelection = 2; }
            GOD.guiHolder.SetCurrentKeyword(CurrentKeywordSelection);
        }
    }
    public void Right()
    {
        if (GOD.guiHolder.ShowWarp == true)
        {
            if (CurrentKeywordSelection != 2) { CurrentKeywordSelection++; }
            else if (CurrentKeywordSelection == 2) { CurrentKeywordSelection = 0; }
            GOD.guiHolder.SetCurrentKeyword(CurrentKeywordSelection);
        }
    }

    /// <summary>
    /// Gets current field selected
    /// </summary>
    /// <returns> Returns null if no field is found </returns>
    public WarpLocation GetField()
    {
        WarpLocation result = null;

        // Uses the same matching as Update and returns the first match, or null when the selection
        // names no field.
        for(int I = 0; I < Fields.Length; I++)
        {
            if (Fields[I].KeyCombination[0] == xKeywords[(int)keywords.x] && Fields[I].KeyCombination[1] == yKeywords[(int)keywords.y] && Fields[I].KeyCombination[2] == zKeywords[(int)keywords.z])
            {
                result = Fields[I];
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Warps out of current field
    /// </summary>
    void WarpOut()
    { 
        // Ignored while already in a root town or while the player is sitting; otherwise the
        // destination becomes the last town visited.
        if (InRootTown() != true && !GOD.mainPlayer.GetComponent<LocomotionController>().Sit)
        {
            CurrentLocation = LastRootTown;
            InitializeWarp(true);
        }
    }

    /// <summary>
    /// Warps to root town
    /// </summary>
    /// <param name="force"> Warps only if true </param>
    public void WarpOut(bool force)
    {
        // Skips the root-town and sitting checks of the parameterless overload.
        if(force)
        {
            CurrentLocation = LastRootTown;
            InitializeWarp(true);
        }
    }

    /// <summary>
    /// Initializes the warping sequence
    /// </summary>
    /// <param name="root"> Is the player in a root town </param>
    public void InitializeWarp(bool root)
    {
        // Callers must set CurrentLocation first, because it indexes Fields when root is false and
        // RootTowns when root is true.
        StartWarping();

        IsFinishedWarping = false;
		if(statHUD.hudOn){GOD.guiHolder.showChat = false;}

        if (!root)
        {
            GOD.guiHolder.warpLocationName = Fields[CurrentLocation].KeyCombination[0] + " " +
            Fields[CurrentLocation].KeyCombination[1] + " " +
                Fields[CurrentLocation].KeyCombination[2];
        }
        else
        {
            GOD.guiHolder.warpLocationName = RootTowns[CurrentLocation].KeyCombination[0] + " " +
            RootTowns[CurrentLocation].KeyCombination[1] + " " +
                RootTowns[CurrentLocation].KeyCombination[2];
        }

        GOD.guiHolder.beginWarp();
        GetComponent<AudioSource>().clip = duringWarp;
        GetComponent<AudioSource>().Play();

        CombatController.Target = null;

        // The character controller, locomotion and IK are switched off until MovePlayer turns them
        // back on after the new scene loads, so the player cannot move between the two.
        GOD.mainPlayer.GetComponent<CharacterController>().enabled = false;
        GOD.mainPlayer.GetComponent<LocomotionController>().enabled = false;
        GOD.mainPlayer.GetComponentInChildren<RootMotion.FinalIK.FullBodyBipedIK>().enabled = false;
        GOD.mainPlayer.GetComponentInChildren<RootMotion.FinalIK.GrounderFBBIK>().enabled = false;

        IsCurrentlyInDungeon = false;

        // Level
        if (root == false)
        {
            FieldDeity = Fields[CurrentLocation].FieldGod;
            IsCurrentlyInRootTown = false;

            // The scene switch does not happen until the end of the frame, so the PvP flag and RPC
            // below still run in the current scene.
            Application.LoadLevel(Fields[CurrentLocation].SceneNumber);

            if (Fields[CurrentLocation].IsPvP == true) { GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = true; }
            else { GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = false; }
        }
        else
        {
            FieldDeity = RootTowns[CurrentLocation].FieldGod;
            // Remembering the town here lets later WarpOut and SpriteOcarina calls return to it.
            LastRootTown = CurrentLocation;
            IsCurrentlyInRootTown = true;
            Application.LoadLevel(RootTowns[CurrentLocation].SceneNumber);
            GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = false;
        }
        GOD.guiHolder.ShowWarp = false;
		if(statHUD.hudOn){GOD.guiHolder.showChat = true;}

        // Party members are offered the same warp (warpGroup).
        photonView.RPC("warpGroup", PhotonTargets.All, GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name, root, CurrentLocation);
    }

    /// <summary>
    /// Moves the player to the spawn location
    /// </summary>
    /// <param name="root"> Is the player in a root town </param>
    void MovePlayer(bool root)
    {
        // The spawn point gets a random ±0.7 offset on x and z so players arriving together do
        // not stack; the town point also lifts 0.5 upward.
        Vector3 randomLocation = root ? Vector3.zero : Fields[CurrentLocation].SpawnPoint + new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0.0f, UnityEngine.Random.Range(-0.7f, 0.7f));
        // Computed on every call, but used only for root arrivals. For a town spawn of (10, 0,
        // 20), the player lands within x 9.3–10.7, y 0.5, z 19.3–20.7.
        Vector3 randomRootLocation = RootTowns[LastRootTown].SpawnPoint + new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0.5f, UnityEngine.Random.Range(-0.7f, 0.7f));

        if (!root) { GOD.mainPlayer.transform.position = randomLocation; }
        else { GOD.mainPlayer.transform.position = randomRootLocation; }

        GOD.mainPlayer.GetComponent<CharacterController>().enabled = true;
        GOD.mainPlayer.GetComponent<LocomotionController>().enabled = true;
        GOD.mainPlayer.GetComponentInChildren<RootMotion.FinalIK.FullBodyBipedIK>().enabled = true;
        GOD.mainPlayer.GetComponentInChildren<RootMotion.FinalIK.GrounderFBBIK>().enabled = true;

        GOD.guiHolder.endWarp();

        // Records the display name of the destination on the player, taken from Fields or from
        // RootTowns according to the town flag.
        if (IsCurrentlyInRootTown == false) { GOD.mainPlayer.GetComponent<PlayerController>().CurrentWarpLocation = Fields[CurrentLocation].Name; }
        else { GOD.mainPlayer.GetComponent<PlayerController>().CurrentWarpLocation = RootTowns[LastRootTown].Name; }

        GOD.mainPlayer.GetComponent<LocomotionController>().InteriorCenter();
        // Marks the end of the warp started in InitializeWarp, which had cleared this flag.
        IsFinishedWarping = true;
    }

    /// <summary>
    /// Toggles the display of the warp GUI
    /// </summary>
    public void Toggle()
    {
        // With no object tagged as a gate in the scene, the menu cannot be opened.
        if (GameObject.FindWithTag("chaos") == null) { return; }
        if (Vector3.Distance(GOD.mainPlayer.transform.position, GameObject.FindWithTag("chaos").transform.position) <= ActivationDistance)
        {
            GOD.guiHolder.ShowWarp = !GOD.guiHolder.ShowWarp;
        }

    }

    /// <summary>
    /// Sets up the terrain borders
    /// </summary>
    private void SetupTerrainLooping()
    {
        if (Terrain.activeTerrain == null) { return; }

        Vector3 terrainPosition = Terrain.activeTerrain.transform.position;
        Vector3 terrainSize = Terrain.activeTerrain.terrainData.size;

        // For a terrain at (-500, 0, -500) of size (1000, 600, 1000), the borders become (-500,
        // -500) and (500, 500).
        TerrainBorders[0] = new Vector2(terrainPosition.x, terrainPosition.z);
        TerrainBorders[1] = new Vector2(terrainPosition.x + terrainSize.x, terrainPosition.z + terrainSize.z);
    }

    /// <summary>
    /// Warps back to the last root town
    /// </summary>
    public void SpriteOcarina()
    {
        // Returns to the last root town without starting the StartWarping action and without the
        // group RPC.
        GOD.guiHolder.showChat = false;
        GOD.guiHolder.beginWarp();
        GetComponent<AudioSource>().clip = duringWarp;
        GetComponent<AudioSource>().Play();

        IsCurrentlyInDungeon = false;

        GOD.guiHolder.warpLocationName = RootTowns[LastRootTown].KeyCombination[0] + " " +
                RootTowns[LastRootTown].KeyCombination[1] + " " +
                RootTowns[LastRootTown].KeyCombination[2];

        // Set before the load so that OnLevelWasLoaded calls MovePlayer(true). MovePlayer then
        // replaces the 1.5-lift position set below with the randomized town spawn and re-enables
        // the controllers.
        IsCurrentlyInRootTown = true;
        // The message queue is paused to hold incoming Photon messages during the scene switch;
        // LoadLevel takes effect at the end of the frame and OnLevelWasLoaded resumes it.
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel(RootTowns[LastRootTown].SceneNumber);
        GOD.mainPlayer.transform.position = RootTowns[LastRootTown].SpawnPoint + new Vector3(0.0f, 1.5f, 0.0f);

        GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled = false;

        GOD.guiHolder.ShowWarp = false;
        GOD.guiHolder.endWarp();
    }

    #region Group Warping
    /// <summary>
    /// Accepts a group warping request
    /// </summary>
    public void AcceptWarpRequest()
    {
        // The keywords of the requested destination are learned first, so the prompt can be
        // accepted even for a place this player has never unlocked.
        WarpLocation requested = WarpRequestRootTown ? RootTowns[WarpRequestLocation] : Fields[WarpRequestLocation];

        if (!pbUtil.Contains(xKeywords, requested.KeyCombination[0]))
        {
            AddKeyword(wKeyword.x, requested.KeyCombination[0]);
        }

        if (!pbUtil.Contains(yKeywords, requested.KeyCombination[1]))
        {
            AddKeyword(wKeyword.y, requested.KeyCombination[1]);
        }

        if (!pbUtil.Contains(zKeywords, requested.KeyCombination[2]))
        {
            AddKeyword(wKeyword.z, requested.KeyCombination[2]);
        }

        CurrentLocation = WarpRequestLocation;
        // This warp broadcasts again. Members who already share this destination and town flag get
        // no new prompt, because warpGroup skips requests that match their current location.
        InitializeWarp(WarpRequestRootTown);

        GOD.guiHolder.CloseWarpRequest();
    }

    /// <summary>
    /// Warps to field location
    /// </summary>
    public void FieldWarp()
    {
        // The menu closes before the check, so an unmatched selection still dismisses it.
        GOD.guiHolder.ShowWarp = false;
        // No field has the selected keywords (CurrentLocation is -1): the gate only closes.
        if (CurrentLocation < 0) { return; }
        InitializeWarp(false);
    }

    /// <summary>
    /// Declines a group warping request
    /// </summary>
    public void DeclineWarpRequest()
    {
        // The stored request fields are left as they are, and the next warpGroup call overwrites
        // them.
        GOD.guiHolder.CloseWarpRequest();
    }
    #endregion

    public bool InRootTown()
    {
        return IsCurrentlyInRootTown;
    }

    public float DistanceToNearestGate()
    {
        if(GOD.mainPlayer == null)
        {
            // When no player is cached, the first object tagged Player is cached; if there is
            // none, the result is float.MaxValue.
            if (GameObject.FindWithTag("Player")) { GOD.mainPlayer = GameObject.FindWithTag("Player"); }
            else { return float.MaxValue; }
        }

        // Starts at 1000, so with no gates, or only gates farther than 1000 units away, the result
        // is 1000.
        float lowestDistance = 1000.0f;
        GameObject[] gates = GameObject.FindGameObjectsWithTag("chaos");

        foreach(GameObject gate in gates)
        {
            if(Vector3.Distance(GOD.mainPlayer.transform.position, gate.transform.position) < lowestDistance)
            {
                lowestDistance = Vector3.Distance(GOD.mainPlayer.transform.position, gate.transform.position);
            }
        }

        return lowestDistance;
    }

    [RPC]
    public void warpGroup(string partyMember, bool groupWarpRoot, int groupWarpLocation)
    {
        if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name == partyMember) { return; }

        WarpLocation[] groupWarpLocations = groupWarpRoot ? RootTowns : Fields;
        // The index is checked against the local arrays before any of them is read; an
        // out-of-range or null entry ends the call with no prompt.
        if (groupWarpLocations == null || groupWarpLocation < 0 || groupWarpLocation >= groupWarpLocations.Length) { return; }
        if (groupWarpLocations[groupWarpLocation] == null) { return; }

        // Only a sender in this player's party can start a prompt.
        if (GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().InParty == true &&
            GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().Contains(partyMember) == true)
        {
			// In a root town the receiver must be within ActivationDistance of a gate, while in a
			// field the prompt is always offered.
			if((IsCurrentlyInRootTown && DistanceToNearestGate() <= warpingGod.ActivationDistance) || (!IsCurrentlyInRootTown))
			{
	            // No prompt when the receiver is already at that destination. For example, a
	            // member warping to field 3 while this player is in field 3 gives no prompt.
	            if (groupWarpRoot != IsCurrentlyInRootTown || groupWarpLocation != CurrentLocation)
	            {
	                WarpRequestRootTown = groupWarpRoot;
	                WarpRequestLocation = groupWarpLocation;

	                string fieldOne = "";
	                string fieldTwo = "";
	                string fieldThree = "";

	                if (!groupWarpRoot)
	                {
	                    fieldOne = Fields[groupWarpLocation].KeyCombination[0];
	                    fieldTwo = Fields[groupWarpLocation].KeyCombination[1];
	                    fieldThree = Fields[groupWarpLocation].KeyCombination[2];
	                }
	                else
	                {
	                    fieldOne = RootTowns[groupWarpLocation].KeyCombination[0];
	                    fieldTwo = RootTowns[groupWarpLocation].KeyCombination[1];
	                    fieldThree = RootTowns[groupWarpLocation].KeyCombination[2];
	                }

	                string text = partyMember + " has warped to " + fieldOne + " " + fieldTwo + " " + fieldThree + ".";
	                // The chat message and the accept/decline dialog both show the destination's
	                // three keywords joined by spaces.
	                GOD.SendSystemMessage(text);

	                GOD.guiHolder.OpenWarpRequest(partyMember, fieldOne, fieldTwo, fieldThree);
	            }
			}
        }
    }
}
