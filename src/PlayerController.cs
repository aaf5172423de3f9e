/*
 * Turns a spawned character into the player object or a clickable remote character, keeps its name
 * tag and guild and role information, and answers a few network events. ApplyPlayer sets the
 * "Player" tag, layers, components and cameras, then fires StartApplyingPlayerNotification; Start
 * then copies the name and guild from GOD. When ApplyPlayer gets isLocal false, GetDatabase loads
 * data through GOD in a timed sequence. The warp location, admin and moderator setters fire
 * NetworkUpdateNotification so listeners can react. Objects tagged People open a popup through
 * GOD.guiHolder when clicked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class PlayerController : Photon.MonoBehaviour
{
    #region Variable Declarations
    // Private declarations
    private int pID;
    private RPGBox.Beings.Player playerData;
    public string GuildRank;
    [SerializeField]
    private bool isAdmin;
    private bool isModerator;
    /// <summary>
    /// Start grants IsModerator when the player's name appears in this list; the comparison is
    /// exact and case-sensitive.
    /// </summary>
    private List<string> ModeratorList = new List<string>(){ "ModeratorOne", "ModeratorTwo", "ModeratorThree" }; // A list of all Game Moderators.
    private string currentWarpLocation = "Aqua Polis";
    public string GuildName = string.Empty;

    // Public declarations
    public TextMesh[] RemoteTags = new TextMesh[4];
    /// <summary>
    /// Update rewrites this object's TextMesh every frame, but only on the object tagged "Player".
    /// </summary>
    public GameObject TagHolder;
	public GameObject SpiritCamera;
    /// <summary>
    /// Hold the latest guild invite's sender and guild name for the dialog that openGuildRequest
    /// opens.
    /// </summary>
    public static string TempGuildSender, TempGuildName;
    public AttachmentSlots AttachmentPoints;
    public System.Action StartApplyingPlayerNotification;
    public System.Action NetworkUpdateNotification;
    public static GameObject SelectedPopupCharacter;
	public Sfs2X.Entities.SFSUser netId;
	/// <summary>
	/// Root of the People object clicked last; hover tracking only counts this root, so
	/// IsHoveringOverPlayer refers to the player whose popup was opened last.
	/// </summary>
	public static Transform LastClickedPlayer;
	public static bool IsHoveringOverPlayer;
    #endregion

    #region Variable Accessors
    /** Public Accessors Begin Here... **/
    public string CurrentWarpLocation
    {
        get { return currentWarpLocation; }
        set
        {
            currentWarpLocation = value;
            // Fires on every assignment, even when the new value equals the old one; the two
            // setters below do the same.
            if (NetworkUpdateNotification != null) { NetworkUpdateNotification.Invoke(); }
        }
    }
    public bool IsAdmin
    {
        get { return isAdmin; }
        set
        {
            isAdmin = value;
            if (NetworkUpdateNotification != null) { NetworkUpdateNotification.Invoke(); }
        }
    }
    public bool IsModerator
    {
        get { return isModerator; }
        set
        {
            isModerator = value;
            if (NetworkUpdateNotification != null) { NetworkUpdateNotification.Invoke(); }
        }
    }
    #endregion

    #region Unity Methods
	private void Awake () 
	{
		// For safety purposes, don't destroy the main object.
		DontDestroyOnLoad(this.gameObject);
		// Cached here, before Start, because Start, Update and GetName read it.
		playerData = this.GetComponent<RPGBox.Beings.Player>();
	}
    private void Start()
    {
        if (tag == "Player")
        {
            // First, setup Unity and player properties.
            // ApplyPlayer fired StartApplyingPlayerNotification before Start, so set up here.
            GOD.guiHolder.SetupDelegates();
            playerData.Name = GOD.username;
            if (!string.IsNullOrEmpty(GOD.guildHolder.Name))
            {
                GuildName = GOD.guildHolder.Name;
                // The guild's RankInformation is indexed by GetPlayerRank, so that rank must be a
                // valid index.
                GuildRank = GOD.guildHolder.RankInformation[GOD.guildHolder.GetPlayerRank()].Name;
            }

            // Next, force player to adhere to player name/access specifications. Also, apply any updates here.
            if (ModeratorList.Contains(playerData.Name) && !IsModerator) { IsModerator = true; }
            // Called after Name is set, so each child gets the player's name appended; a child
            // named "Head" with Name "Hero" becomes "Head Hero".
            SetChildNames();
        }
    }

    // Update is called once per frame
    private void Update() 
	{
        if (tag == "Player")
        {
            // Guild name, a newline, then name and level; with no guild the first line is empty.
            TagHolder.GetComponent<TextMesh>().text = GuildName + "\n" + playerData.Name + " - Lv" + playerData.Level;
        }
	}

	void OnMouseUpAsButton () 
	{
		// Opens the popup only for remote characters, and only while no combat target is set.
		if (this.tag == "People" && CombatController.Target == null)
		{
			SelectedPopupCharacter = this.gameObject;
			// Create a new popupList at the mouse position.
			var clickPosition = Input.mousePosition;
			// The GUI camera is looked up by tag on each click.
			var guiCamera = GameObject.FindWithTag("CameraGod").GetComponent<Camera>();
            GOD.guiHolder.OpenPopupList(clickPosition, guiCamera);
			LastClickedPlayer = this.transform.root;
		}
	}
	void OnMouseEnter () 
	{
		if (this.tag == "People" && CombatController.Target == null && LastClickedPlayer == this.transform.root)
		{
			IsHoveringOverPlayer = true;
		}
	}
	void OnMouseExit () 
	{
		// Unlike OnMouseEnter this does not check the combat target, so leaving the character
		// clears the flag even during combat.
		if (this.tag == "People" && LastClickedPlayer == this.transform.root)
		{
			IsHoveringOverPlayer = false;
		}
	}
	#endregion

	#region Source String Methods
	/// <summary>
	/// Maps an equipment slot to its attachment object. LEGS shares the Body point, and NONE or any
	/// unlisted slot gives null.
	/// </summary>
	public GameObject GetEquipLocation(RPGBox.Items.ATTACH_SLOT aSlot)
	{
		switch (aSlot)
		{
		    case RPGBox.Items.ATTACH_SLOT.ACCESSORY1:
			return AttachmentPoints.Accessory1;
		case RPGBox.Items.ATTACH_SLOT.ACCESSORY2:
			return AttachmentPoints.Accessory2;
		case RPGBox.Items.ATTACH_SLOT.BODY:
			return AttachmentPoints.Body;
		case RPGBox.Items.ATTACH_SLOT.HEAD:
			return AttachmentPoints.Head;
		case RPGBox.Items.ATTACH_SLOT.LEFT_FOOT:
			return AttachmentPoints.LeftFoot;
		case RPGBox.Items.ATTACH_SLOT.LEFT_HAND:
			return AttachmentPoints.LeftHand;
		case RPGBox.Items.ATTACH_SLOT.LEGS:
			return AttachmentPoints.Body;
		case RPGBox.Items.ATTACH_SLOT.RIGHT_FOOT:
			return AttachmentPoints.RightFoot;
		case RPGBox.Items.ATTACH_SLOT.RIGHT_HAND:
			return AttachmentPoints.RightHand;
		case RPGBox.Items.ATTACH_SLOT.NONE:
			return null;
		default:
			return null;
		}
	}
    /// <summary>
    /// GetComponentsInChildren includes this object itself, so its own name gets the suffix too,
    /// and each call appends it again.
    /// </summary>
    private void SetChildNames()
    {
        Transform[] children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            var obj = children[i].gameObject;
            obj.name += " " + GetComponent<RPGBox.Beings.Player>().Name;
        }
    }
    /// <summary>
    /// Writes only the first two RemoteTags. With wasAdmin true, "[GM]" replaces the guild line,
    /// and only the object tagged "Player" shows the level.
    /// </summary>
    public void SetName(bool wasAdmin = false)
    {
        if (!wasAdmin)
        {
            if (tag == "Player")
            {
                RemoteTags[0].text = this.GuildName + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name + " - Lv" + this.GetComponent<RPGBox.Beings.Player>().Level;
                RemoteTags[1].text = this.GuildName + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name + " - Lv" + this.GetComponent<RPGBox.Beings.Player>().Level;
            }
            else
            {
                RemoteTags[0].text = this.GuildName + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name;
                RemoteTags[1].text = this.GuildName + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name;
            }
        }
        else
        {
            if (tag == "Player")
            {
                RemoteTags[0].text = "[GM]" + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name + " - Lv" + this.GetComponent<RPGBox.Beings.Player>().Level;
                RemoteTags[1].text = "[GM]" + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name + " - Lv" + this.GetComponent<RPGBox.Beings.Player>().Level;
            }
            else
            {
                RemoteTags[0].text = "[GM]" + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name;
                RemoteTags[1].text = "[GM]" + "\n" + this.GetComponent<RPGBox.Beings.Player>().Name;
            }
        }
    }
    public string GetName()
    {
        return playerData.Name;
    }
	#endregion

	#region Builder Methods
	/// <summary>
	/// Order matters: layers and tag first (skipping children tagged "Dont"), then components,
	/// cameras, the spirit camera and attachment tags, so subscribers of the notification see a
	/// fully set-up object.
	/// </summary>
	public void ApplyPlayer(bool isLocal)
	{
		// First, set up creation/player layers of the object and its children.
		this.gameObject.layer = LayerMask.NameToLayer("Player");
		this.tag = "Player";
		var allChildren = GetComponentsInChildren<Transform>();
		for (int i = 0; i < allChildren.Length; i++)
		{
			if (allChildren[i].tag != "Dont")
			{
				allChildren[i].gameObject.layer = LayerMask.NameToLayer("Player");
			}
		}
		
		// Enable essential player components.
		EnableComponents();
		
		// Enable the player's cameras, except the creation camera.
        var allCameras = GetComponentsInChildren<Camera>();
        for (int i = 0; i < allCameras.Length; ++i)
        {
            if (allCameras[i].tag != "creationCamera")
            {
                allCameras[i].enabled = true;
            }
        }
        SetupSpiritCamera();

		// Next, assign any custom tags to delegate objects.
        SetupAttachmentPoints();

        // System actions
        if (StartApplyingPlayerNotification != null) { StartApplyingPlayerNotification.Invoke(); }

        if (!isLocal)
        {
            StartCoroutine(GetDatabase());
        }

	}
    /// <summary>
    /// Calls the GOD loaders two seconds apart: stats, inventory, friends, keywords. Nothing waits
    /// for the answers themselves; the gap gives getStats time to set Job before getInventory
    /// compares item jobs with it.
    /// </summary>
    public IEnumerator GetDatabase()
    {
        GOD.getStats();
        yield return new WaitForSeconds(2.0f);
        GOD.getInventory();
        yield return new WaitForSeconds(2.0f);
        GOD.GetMyFriends();
        yield return new WaitForSeconds(2.0f);
        GOD.GetKeywords();
    }
	/// <summary>
	/// Requires a LocomotionController on this object and an RPGCamera and a NetworkSyncAnimation
	/// below it.
	/// </summary>
	private void EnableComponents()
	{
		this.GetComponent<LocomotionController>().enabled = true;
		this.GetComponent<PlayerController>().enabled = true;
		this.GetComponentInChildren<RPGCamera>().enabled = true;
		this.GetComponentInChildren<NetworkSyncAnimation>().enabled = true;
	}
	private void SetupAttachmentPoints()
    {
        AttachmentPoints.LeftHand.tag = "leftHand";
        AttachmentPoints.RightHand.tag = "rightHand";
        AttachmentPoints.Head.tag = "Head";
	}

	/// <summary>
	/// Creates a copy of the SpiritCamera prefab at the player's position and rotation, parents it
	/// to the player and leaves its Camera disabled.
	/// </summary>
	private void SetupSpiritCamera()
	{
		var spiritCam = (GameObject)Instantiate(SpiritCamera, this.transform.position, this.transform.rotation);
		spiritCam.transform.parent = this.transform;
		spiritCam.GetComponent<Camera>().enabled = false;
	}
	#endregion

    /// <summary>
    /// True when GuildName is neither null nor empty.
    /// </summary>
    public bool IsInGuild()
    {
        if (string.IsNullOrEmpty(GuildName))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #region Network Methods
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Important: Only the master client needs to destroy lost objects due to a player leaving. This prevents multiple requests being sent
        if (PhotonNetwork.isMasterClient)
        {
            // Gets all objects with a PhotonView.  Note: this is not optimized but is slightly shorter code than finding all unique view ids
            PhotonView[] views = FindObjectsOfType(typeof(PhotonView)) as PhotonView[];
            for (int v = 0; v < views.Length; v++)
            {
                // If a View is owned by the given player
                if (views[v].owner == player)
                {
                    //Only destroy the objects if not the enemy.
                    if (views[v].gameObject.tag != "Enemy")
                    {
                        //Destroy the target object over the network
                        PhotonNetwork.Destroy(views[v].gameObject);
                    }
                }
            }
        }
    }
    #endregion

    #region Remote Procedures
    //this function kills one specific client.
    [RPC]
    public void killMe(int viewID) {
        // Every client receives the call; only the object whose viewID matches and is tagged
        // "Player" disconnects and loads scene 0.
        if (photonView.viewID == viewID && tag == "Player") {
            PhotonNetwork.Disconnect();
            Application.LoadLevel(0);
        }
    }
    [RPC]
    public void openGuildRequest(int viewID, string sender, string guildName)
    {
        // Same viewID and "Player" tag check as killMe; the invite is stored in the static fields
        // before the dialog opens.
        if (photonView.viewID == viewID && gameObject.tag == "Player")
        {
            TempGuildName = guildName;
            TempGuildSender = sender;
            guildUIController.showRequestDialog();
        }
    }
    #endregion
}
