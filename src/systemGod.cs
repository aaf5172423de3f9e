using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AdvancedInspector;
using RPGBox.Items;
using RPGBox.Magic;
using UnityEngine;

[Serializable]
[AdvancedInspector(InspectDefaultItems = true)]
public class systemGod : MonoBehaviour
{
  public string[] adminNames;
  public BaseValue MoneyBaseValue;
  public classItems[] ClassWeapons;
  [Inspect]
  public Item[] ItemList;
  public Spell[] SpellList;
  public IconInformation[] IconList;
  public List<GameObject> SpawnableItems;
  public List<GameObject> SpawnableMonsters;
  public List<GameObject> SpawnableMisc;
  /// <summary>
  /// Not serialized, so the map is never restored from the scene and only ever holds what the
  /// initializer and Awake put in it.
  /// </summary>
  [NonSerialized]
  public Dictionary<SPELL_TYPE, Action> spellEffects = new Dictionary<SPELL_TYPE, Action>
  {
    { SPELL_TYPE.AOE, AOESpell },
    { SPELL_TYPE.BLAST, BlastSpell },
    { SPELL_TYPE.CONVERGE, ConvergeSpell },
    { SPELL_TYPE.DROP, DropSpell },
    { SPELL_TYPE.HEAL, HealSpell },
    { SPELL_TYPE.RAISE, RaiseSpell },
    { SPELL_TYPE.TORNADO, TornadoSpell }
  };
  /// <summary>
  /// Each value is the "Cast Type" float handed to the Animator in CastSpell. RAISE reuses 0 (the
  /// AOE pose) and TORNADO reuses 1 (the BLAST pose).
  /// </summary>
  public Dictionary<SPELL_TYPE, int> spellAnimations = new Dictionary<SPELL_TYPE, int>()
  {
    { SPELL_TYPE.AOE, 0 },
    { SPELL_TYPE.BLAST, 1 },
    { SPELL_TYPE.CONVERGE, 2 },
    { SPELL_TYPE.DROP, 3 },
    { SPELL_TYPE.HEAL, 4 },
    { SPELL_TYPE.RAISE, 0 },
    { SPELL_TYPE.TORNADO, 1 },
  };
  /// <summary>
  /// Written by CastSpell just before a handler is invoked. Every handler reads the equipped
  /// weapon's spell at this index, so it must be set first.
  /// </summary>
  private static int activeSpell;
  public GameObject ChestPrefab;
  public GameObject TrapChestPrefab;
  public GameObject MonsterDamagePrefab;
  public GameObject OculusCameraParent;
  public AudioClip ocarinaSound;
  public AudioClip treasureOpen;
  public AudioClip itemGet;

  public void Awake()
  {
    // Only the first instance to wake fills the GOD holders. Any later copy leaves them untouched.
    if (GOD.systemHolder != null) return;

    ITEMLIST.AllItems = this.ItemList;
    Spell.spellList.AddRange(SpellList);
    GOD.ShopHolder = this.GetComponent<shopData>();
    GOD.warpHolder = this.GetComponent<warpingGod>();
    GOD.statHolder = GameObject.FindWithTag("statAlloc");
    GOD.inventoryHolder = GameObject.FindWithTag("invHolder");
    GOD.guiController = GameObject.FindWithTag("GUIController");
    GOD.guiHolder = GameObject.FindWithTag("GuiGod").GetComponent<centralGUI>();
    GOD.questHolder = this.GetComponent<questMonitor>();
    GOD.flashMailHolder = this.GetComponent<flashMail>();
    GOD.InputHolder = this.GetComponent<InputManager>();
    // systemHolder is the flag tested above, so any instance that wakes later is turned away by
    // the guard.
    GOD.systemHolder = this;
    GOD.guildHolder = this.GetComponent<guildGod>();
    GOD.FriendsHolder = this.GetComponent<friendslist>();
    GOD.netController = UnityEngine.Object.FindObjectOfType<NetworkController>();
    // Maps the same seven types to the same static handlers as the field initializer. CastSpell
    // throws on any SPELL_TYPE missing here.
    spellEffects[SPELL_TYPE.AOE] = AOESpell;
    spellEffects[SPELL_TYPE.BLAST] = BlastSpell;
    spellEffects[SPELL_TYPE.CONVERGE] = ConvergeSpell;
    spellEffects[SPELL_TYPE.DROP] = DropSpell;
    spellEffects[SPELL_TYPE.HEAL] = HealSpell;
    spellEffects[SPELL_TYPE.RAISE] = RaiseSpell;
    spellEffects[SPELL_TYPE.TORNADO] = TornadoSpell;
  }

  /// <summary>
  /// Runs after every Awake, so the InputManager on this object already exists when the keys are
  /// bound.
  /// </summary>
  public void Start()
  {
    GetComponent<InputManager>().Add("Debug", OutputDebugInformation, KeyState.Down);
    GetComponent<InputManager>().Add("Screenshot", TakeScreenshot, KeyState.Down);
  }

  /// <summary>
  /// The player object can appear after this one. The tag lookup repeats every frame until
  /// mainPlayer is set, then stops.
  /// </summary>
  public void Update() {
    if (GOD.mainPlayer == null && GameObject.FindWithTag("Player")) {
      GOD.mainPlayer = GameObject.FindWithTag("Player");
    }
  }

  /// <summary>
  /// Runs every frame; any match found disconnects this client.
  /// </summary>
  public void LateUpdate()
  {
    //checks for duplicate characters
    CheckForDuplicateCharacters();
  }

  private static void BlastSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);
    // The spell is still cooling while less than coolDown seconds have passed since lastCastTime.
    // With coolDown 5 and lastCastTime 10, a call at 13 returns and a call at 15 passes.
    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    // The cooldown starts only once the cast is committed.
    spell.lastCastTime = Time.time;

    //Grabbing the necessary Transforms in order to cast the spell correctly and more easily
    Transform MainPlayer = GOD.mainPlayer.transform;
    Transform MCam = GameObject.FindWithTag("MainCamera").transform;

    //Setting the local variables needed before we instantiate.
    //SpawnPosition will be Vector3 that holds the position to spawn.
    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    Vector3 SpawnPosition = new Vector3(MainPlayer.position.x, MainPlayer.position.y, MainPlayer.position.z + 0.1f * MainPlayer.forward.z);
    // Only z is nudged: 0.1 × forward.z. The spawn point follows the facing only along world z.
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Fire Blast"), SpawnPosition, MainPlayer.rotation);

    //Disabling the gameobject from rotating, else it would stop following the trajectory and instead fall
    newSpell.GetComponent<Rigidbody>().freezeRotation = true;
  }

  private static void DropSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    // Checked before lastCastTime is set, so pressing with no target does not start the cooldown.
    if (CombatController.Target == null)
    {
      return;
    }

    // Written after both early returns. A cast that actually spawns is the only thing that
    // restarts the cooldown.
    spell.lastCastTime = Time.time;

    //Setting the local variables needed before we instantiate.
    //SpawnPosition will be Vector3 that holds the position to spawn.
    //MCam will be the camera the user is looking through.
    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    Vector3 SpawnPosition = new Vector3(CombatController.Target.transform.position.x, CombatController.Target.transform.position.y + 3, CombatController.Target.transform.position.z);
    Transform MCam = GameObject.FindWithTag("MainCamera").transform;
    // The prefab appears 3 units above the target, then is turned to face it.
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Light Blast 1"), SpawnPosition, MCam.rotation);

    //Disabling the gameobject from rotating, else it would stop following the trajectory and instead fall
    newSpell.GetComponent<Rigidbody>().freezeRotation = true;

    //Having the gameobject look at the monster
    newSpell.transform.LookAt(CombatController.Target.transform.position);
  }

  /// <summary>
  /// No target is needed; the effect spawns 6 units above the caster.
  /// </summary>
  private static void AOESpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    spell.lastCastTime = Time.time;

    //Setting the local variables needed before we instantiate.
    //MyTransform will be Transform used to hold a description of where the user is.
    Transform MyTransform = GOD.mainPlayer.transform;

    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Fire Rain AOE"), new Vector3(MyTransform.position.x, MyTransform.position.y + 6, MyTransform.position.z), GOD.mainPlayer.transform.rotation);
  }

  //This is the cast command when the user hits healing, everything is important for the instantiation of the healing animation
  private static void HealSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    spell.lastCastTime = Time.time;

    //MyTransform will be Transform used to hold a description of where the user is.
    Transform MyTransform = GOD.mainPlayer.transform;

    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Health Aura"), new Vector3(MyTransform.position.x, MyTransform.position.y + 6, MyTransform.position.z), GOD.mainPlayer.transform.rotation);
    // Parenting to the player keeps the aura moving with the caster.
    newSpell.transform.parent = GOD.mainPlayer.transform;
  }

  private static void RaiseSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    if (CombatController.Target == null)
    {
      return;
    }

    spell.lastCastTime = Time.time;

    //Setting the local variables needed before we instantiate.
    //SpawnPosition will be Vector3 that holds the position to spawn.
    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    Vector3 SpawnPosition = new Vector3(CombatController.Target.transform.position.x, CombatController.Target.transform.position.y - 3, CombatController.Target.transform.position.z);
    // Spawns 3 units below the target and is turned to face it.
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Light Blast"), SpawnPosition, GOD.mainPlayer.transform.rotation);

    //Having the gameobject look at the monster
    newSpell.transform.LookAt(CombatController.Target.transform.position);
  }

  private static void TornadoSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    //If the user doesn't have a target, the spell shouldn't do anything.
    if (CombatController.Target == null)
    {
      return;
    }

    spell.lastCastTime = Time.time;

    //Setting the local variables needed before we instantiate.
    //SpawnPosition will be Vector3 that holds the position to spawn.
    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    Vector3 SpawnPosition = new Vector3(GOD.mainPlayer.transform.position.x, GOD.mainPlayer.transform.position.y + 1, GOD.mainPlayer.transform.position.z);
    GameObject newSpell = (GameObject)Instantiate(Resources.Load("Dark Vortex"), SpawnPosition, Quaternion.identity);
    // The vortex is told its target here. It spawns 1 unit above the caster with no rotation.
    newSpell.GetComponent<die>().target = CombatController.Target;

    //Having the gameobject look at the monster
    newSpell.transform.LookAt(CombatController.Target.transform.position);
  }

  private static void ConvergeSpell()
  {
    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();
    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    //If the user doesn't have a target, the spell shouldn't do anything.
    if (CombatController.Target == null)
    {
      return;
    }

    spell.lastCastTime = Time.time;

    //Setting the local variables needed before we instantiate.
    //SpawnPosition will be Vector3 that holds the position to spawn.
    //newSpell will be the GameObject we hold until it is instantiated, afterwards it will hold nothing.
    GameObject[] newSpell = new GameObject[3];
    // A fixed offset of +2 y and +4 world z from the caster, whatever the caster is facing.
    Vector3 SpawnPosition = new Vector3(GOD.mainPlayer.transform.position.x, GOD.mainPlayer.transform.position.y + 2, GOD.mainPlayer.transform.position.z + 4);

    //fills up the spell gameobject array with three lightballs, rotates them around the enemy.
    for (int x = 0; x < newSpell.Length; x++)
    {
      // The turn about the target is the integer 360 / (x + 1): x = 0 gives 360 (a full turn, back
      // to the start), x = 1 gives 180, x = 2 gives 120.
      newSpell[x] = (GameObject)Instantiate(Resources.Load("Fire Blast 1"), SpawnPosition, Quaternion.identity);

      //Disabling the gameobject from rotating, else it would stop following the trajectory and instead fall
      newSpell[x].GetComponent<Rigidbody>().freezeRotation = true;

      //Rotate it around 360 degrees around the enemy on the y axis
      newSpell[x].transform.RotateAround(CombatController.Target.transform.position, Vector3.up, (360 / (x + 1)));

      newSpell[x].transform.LookAt(CombatController.Target.transform.position);
    }
  }

  //This is the main method which runs when the user casts a spell
  public void CastSpell()
  {
    // Sitting, being dead or standing in the root town blocks casting before any cost is taken.
    if (GOD.mainPlayer.GetComponent<LocomotionController>().Sit || GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().IsDead || GOD.warpHolder.IsCurrentlyInRootTown)
    {
      return;
    }

    // The last number key pressed picks the slot on the equipped weapon.
    activeSpell = numericKeyHelper.lastPressed;

    var equippedWeapon = GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.GetEquippedWeapon();

    // A slot past the weapon's spell count does nothing.
    if (activeSpell >= equippedWeapon.spells.Count)
    {
      return;
    }

    var spell = Spell.FindSpell(equippedWeapon.spells[activeSpell]);

    // Same test the handlers repeat. It keeps SP from being spent on a spell that is still
    // cooling.
    if (spell.coolDown > Time.time - spell.lastCastTime)
    {
      return;
    }

    //handles mana cost
    if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[RPGBox.Beings.STATS.SP] >= spell.cost)
    {
      // SP is taken here, before the handler runs. Handlers that need a target can still return
      // after this point.
      GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyStats.statList[RPGBox.Beings.STATS.SP] -= spell.cost;
    }
    else
    {
      return;
    }

    GOD.mainPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.CastMagic, 0.3f);

    //based on spell type, sets animation
    GOD.mainPlayer.GetComponentInChildren<Animator>().SetFloat("Cast Type", this.spellAnimations[spell.type]);

    //invokes the method
    spell.cast = this.spellEffects[spell.type];
    // The handler is looked up by type, so the spell's own cast delegate is overwritten on every
    // cast.
    spell.cast.Invoke();
  }

  //called whenever player equips WEAPON in INVENTORY
  public void SpawnWeapon(Item weap, GameObject player, bool setLeft = false, bool setRight = true)
  {
    // Stays 0 when no ClassWeapons entry matches the job, so the first class's models are used.
    int jIndex = 0;
    for (int j = 0; j < this.ClassWeapons.Length; j++)
    {
      if (weap.job == this.ClassWeapons[j].weaponClass)
      {
        jIndex = j;
        break;
      }
    }

    // modelID -1 means nothing to show. Armor with modelID 0 is also skipped. Nothing has been
    // instantiated yet at this point.
    if (weap.weaponData.modelID == -1 || (weap.type == ITEMTYPE.ARMOR && weap.weaponData.modelID == 0))
      return;

    // modelID indexes both weaponTypes and weaponTyTex of the chosen class. wTextureID indexes
    // that model's texture list.
    string name = this.ClassWeapons[jIndex].weaponTypes[weap.weaponData.modelID].name; //gets weapon name

    GameObject[] weapon = new GameObject[2];
    Texture2D[] wTexture = new Texture2D[2];
    Vector3[] scale = new Vector3[2];
    Transform[] location = new Transform[2];

    weapon[0] = (GameObject)Instantiate(this.ClassWeapons[jIndex].weaponTypes[weap.weaponData.modelID], Vector3.zero, new Quaternion(0, 0, 0, 0)); //spawns weapon gameobject
    wTexture[0] = this.ClassWeapons[jIndex].weaponTyTex[weap.weaponData.modelID].weaponTypeTextures[weap.weaponData.wTextureID]; //gets weapon textures
    scale[0] = this.ClassWeapons[jIndex].weaponTypes[weap.weaponData.modelID].transform.localScale; //gets scale of gameobject

    // Without an attachment point for the slot, the new object is destroyed and nothing else
    // happens.
    if (player.GetComponent<PlayerController>().GetEquipLocation(weap.equipmentSlot) != null)
    {
      location[0] = player.GetComponent<PlayerController>().GetEquipLocation(weap.equipmentSlot).transform; //determines item location set in the PC script
    }
    else
    {
      Destroy(weapon[0]);
      return;
    }

    // The second slot uses shieldID and sTextureID from the same class tables and always goes to
    // the left hand.
    if (weap.job == RPGBox.Beings.JOB.THIEF || weap.job == RPGBox.Beings.JOB.KNIGHT || setLeft) //if job is thief or knight, this places a shield in the left hand
    {
      weapon[1] = (GameObject)Instantiate(this.ClassWeapons[jIndex].weaponTypes[weap.weaponData.shieldID], Vector3.zero, new Quaternion(0, 0, 0, 0));
      wTexture[1] = this.ClassWeapons[jIndex].weaponTyTex[weap.weaponData.shieldID].weaponTypeTextures[weap.weaponData.sTextureID];
      scale[1] = this.ClassWeapons[jIndex].weaponTypes[weap.weaponData.shieldID].transform.localScale;
      location[1] = player.GetComponent<PlayerController>().AttachmentPoints.LeftHand.transform;
    }

    // Slot 1 stays null unless a shield was made, so only filled slots are set up.
    for (int i = 0; i < weapon.Length; i++)
    {
      if (weapon[i] != null)
      {
        weapon[i].name = weap.name;
        MeshRenderer[] renderers = weapon[i].GetComponentsInChildren<MeshRenderer>(); //searches for mesh renderer

        foreach (MeshRenderer meshRenderer in renderers)
        {
          meshRenderer.material.mainTexture = wTexture[i]; //sets material as weapon texture
        }

        // Local position and rotation are zeroed after parenting so the model sits exactly on the
        // attachment point. The prefab's own scale is reapplied.
        weapon[i].transform.parent = location[i]; //assigns parent as the location on the body
        weapon[i].transform.localPosition = Vector3.zero; //sets position
        weapon[i].transform.localEulerAngles = new Vector3(0, 0, 0); //sets rotation
        weapon[i].transform.localScale = new Vector3(scale[i].x, scale[i].y, scale[i].z); //sets scale
      }
    }

    // Runs after the generic placement and replaces it with a fixed pose for non-inverted thief
    // models.
    if (weap.job == RPGBox.Beings.JOB.THIEF) //if job is thief, this makes item the proper scale and size and places it on the model
    {
      if (!weap.weaponData.invertedModels)
      {
        weapon[0].transform.localEulerAngles = new Vector3(18.64593f, 188.1735f, 2.2152f);
        weapon[0].transform.localPosition = new Vector3(0.1143372f, -0.009125741f, -0.01699495f);
      }
    }

    // With both hand flags false, the main model is moved onto the head with unit scale, after any
    // thief pose was applied.
    if (!setLeft && !setRight) //if neither hand is set, this places the item on the head
    {
      weapon[0].transform.parent = player.GetComponent<PlayerController>().AttachmentPoints.Head.transform;
      weapon[0].transform.localEulerAngles = new Vector3(0, 0, 0); //sets rotation
      weapon[0].transform.localPosition = Vector3.zero;
      weapon[0].transform.localScale = new Vector3(1, 1, 1);
    }

    //network Instantiate - so others can see
    if (player == GOD.mainPlayer)
    {
      // Only the local player's equips are sent, so remote copies spawned here are not sent again.
      GOD.netController.EquipmentSpawn(weap.name);
    }
  }

  public void DespawnWeapon(Item weap)
  {
    //get a list of children (the weapon is a child gameObject)
    List<Transform> children = new List<Transform>(GOD.mainPlayer.GetComponentsInChildren<Transform>());
    for (int i = 0; i < children.Count; i++)
    {
      // Local weapon objects may carry " " plus the username after the item name; that suffix is
      // stripped before comparing. Every tagged match is destroyed, not just the first.
      if (children[i].name.Replace(" " + GOD.username, string.Empty) == weap.name && children[i].tag == "weapon")
      {
        Destroy(children[i].gameObject);
      }
    }

    //network Instantiate - so others can see
    GOD.netController.EquipmentDespawn(weap.name);
  }

  /// <summary>
  /// pass in weapon name as string and name and towns person object. 
  /// This allows for despawning of weapons, even if they are with other players.
  /// </summary>
  /// <param name="weap"></param>
  /// <param name="player"></param>
  public void DespawnWeapon(string weap, GameObject player)
  {
    //get a list of children (the weapon is a child gameObject)
    List<Transform> children = new List<Transform>(player.GetComponentsInChildren<Transform>());
    for (int i = 0; i < children.Count; i++)
    {
      // Exact name match; no username suffix is stripped for other players.
      if (children[i].name == weap && children[i].tag == "weapon")
      {
        Destroy(children[i].gameObject);
      }
    }
  }
  // Checks if there are multiple players with the same name in the current scene. this was put here to 
  // fix hUGE problem with photon.
  public void CheckForDuplicateCharacters()
  {
    //get list of all players in the scene
    GameObject[] players = GameObject.FindGameObjectsWithTag("People");

    //if there is more than one player in the scene 
    if (GameObject.FindGameObjectsWithTag("People").Length + GameObject.FindGameObjectsWithTag("Player").Length > 1)
    {

      //start Loop through all the player gameobjects and see if their name is the same as current player
      for (int i = 0; i < players.Length; i++)
      {
        // Another "People" object with the local username means the same character is in the scene
        // twice; this client disconnects.
        if (players[i].GetComponent<RPGBox.Beings.Player>().Name == GOD.username)
        {
          //disconnect from server
          PhotonNetwork.Disconnect();
        }
      }
    }
  }

  /// <param name="viewID"></param>
  public void localDestroy(int viewID)
  {
    // Runs the RPC body locally, without sending it over the network.
    sendDestroy(viewID);
  }

  /// <summary>
  /// Opens the donation page
  /// </summary>
  public void openDonation()
  {
    Application.OpenURL("www.studio.example/paypal/donate.php");
  }

  //Opens forums 
  public void openForums()
  {
    Application.OpenURL("http://forum.studio.example");
  }

  /// <summary>
  /// outputs debug information to chat window
  /// </summary>
  void OutputDebugInformation()
  {
    ApplyGlobalChatText("System", "Loc#: " + GOD.warpHolder.CurrentLocation + " X:   " + GOD.mainPlayer.transform.position.x + " Y:   "
                              + GOD.mainPlayer.transform.position.y + " Z:   " + GOD.mainPlayer.transform.position.z, 1, GOD.mainPlayer.transform.position, GOD.warpHolder.CurrentLocation);
  }

  void TakeScreenshot()
  {
    // Picks the first free index. With Screenshot0.png and Screenshot1.png present,
    // Screenshot2.png is written.
    for (int i = 0; i < Mathf.Infinity; i++)
    {
      if (!(File.Exists(Application.dataPath + "/Screenshot" + i + ".png")))
      {
        Application.CaptureScreenshot(Application.dataPath + "/Screenshot" + i + ".png");
        break;
      }
    }
  }


  /// <summary>
  /// Gets the item icon.  Matches by name, or by rarity/job and type, returns icon found
  /// </summary>
  /// <returns>The item icon.</returns>
  /// <param name="item">Item.</param>
  public Texture2D GetIcon(Item item)
  {
    //placeholder icons to return if we don't find anything in the list
    Texture2D placeholder = null;

    // An empty item gets null rather than a type icon.
    if (item.Empty())
    {
      return placeholder;
    }

    //walk Through the entire list's entires
    for (int i = 0; i < this.IconList.Length; i++)
    {
      // An exact name match wins at once, even if an earlier entry already set a fallback.
      if (this.IconList[i].IconName == item.name)
      {
        return this.IconList[i].Icon;
      }
      // A full rarity, type and job match also returns at once.
      if (this.IconList[i].IconRarity == item.rarity && this.IconList[i].IconItemType == item.type && this.IconList[i].IconJob == item.job)
      {
        return this.IconList[i].Icon;
      }

      //if there is an IconType Match
      if (this.IconList[i].IconItemType == item.type)
      {
        // All three fallback tests require a type match, so the fallback ends up as the last
        // type-matching entry in list order.
        placeholder = this.IconList[i].Icon;
      }

      //if there is an rarity Match
      if (this.IconList[i].IconItemType == item.type && this.IconList[i].IconRarity == item.rarity)
      {
        placeholder = this.IconList[i].Icon;
      }

      //if there is a job match
      if (this.IconList[i].IconItemType == item.type && this.IconList[i].IconJob == item.job)
      {
        placeholder = this.IconList[i].Icon;
      }
    }
    // Null when no entry shares the item's type.
    return placeholder;
  }


  /// <summary>
  /// reloads current level - use for things like leaving guld hall after changing classes
  /// </summary>
  public void ReloadLevel()
  {
    //disconnect from server
    GOD.netController.Disconnect();

    //disable menu window
    GOD.guiHolder.DisconnectWindow.SetActive(false);

    //Do SOFT reload
    GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();
    // Destroys everything, this object included. Destruction happens at the end of the frame, so
    // the scene load below is still reached.
    foreach (var item in gameObjects)
    {
      GameObject.Destroy(item);
    }

    // Build index 2 is loaded after the soft reset.
    UnityEngine.Application.LoadLevel(2);
  }

  /// <summary>
  /// Callable remotely as a Photon RPC and locally through localDestroy.
  /// </summary>
  [RPC]
  void sendDestroy(int viewID)
  {
    PhotonView[] views = FindObjectsOfType(typeof(PhotonView)) as PhotonView[]; //get a list of all the photonView Objects

    for (int i = 0; i < views.Length; i++) //walk through list
    {
      // Every view with that ID is destroyed; there is no break after the first.
      if (views[i].viewID == viewID) //if the viewID of the object is equal to the viewID we want to destroy (sent through RPC)
      {
        PhotonNetwork.Destroy(views[i].gameObject);
      }
    }
  }

  /// <summary>
  /// applies text to chat window
  /// </summary>
  /// <param name="sName">S name.</param>
  /// <param name="str">String.</param>
  /// <param name="mine">Mine.</param>
  /// <param name="pos">Position.</param>
  /// <param name="zone">Zone.</param>
  public void ApplyGlobalChatText(string sName, string str, int mine, Vector3 pos, int zone)
  {
    //if no text we don't do anythng
    if (str == string.Empty || string.IsNullOrEmpty(str))
      return;

    //set chat type 0 for local, 1 for global, 2 for party
    centralGUI.ChatEntry newEntry = new centralGUI.ChatEntry();

    //commands
    if (str[0] == '/')
    {
      // The prefix tests read up to the eighth character: they test a copy padded to that length, so a short "/x" does not throw.
      string cmd = str.PadRight(8);
      //chat: global
      if (cmd[1] == 'w' && cmd[2] == 'o' && cmd[3] == 'r' && cmd[4] == 'l' && cmd[5] == 'd')
      {
        // Commands match on leading letters only, so any text starting "/world" lands here. Branch
        // order matters for shared prefixes such as /kick and /kill.
        newEntry.type = 2;
        GOD.guiHolder.newMessage[1] = true;
      }

      //chat: party
      else if (cmd[1] == 'p' && cmd[2] == 'a' && cmd[3] == 'r' && cmd[4] == 't' && cmd[5] == 'y')
      {
        newEntry.type = 3;
        GOD.guiHolder.newMessage[2] = true;
      }

      //admin kicks player
      else if (cmd[1] == 'k' && cmd[2] == 'i' && cmd[3] == 'c' && cmd[4] == 'k')
      {
        // Admin commands set a type only for admins.
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 7;
        }
      }

      //admin kills their target
      else if (cmd[1] == 'k' && cmd[2] == 'i' && cmd[3] == 'l' && cmd[4] == 'l')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 8;
        }
      }

      //admin teleports player to location
      else if (cmd[1] == 't' && cmd[2]=='p')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          // Only two letters are tested, so any text beginning "/tp" is treated as a teleport.
          newEntry.type = 9;
        }
      }

      //admin spawns item
      else if (cmd[1] == 's' && cmd[2] == 'p' && cmd[3] == 'a' && cmd[4] == 'w' && cmd[5] == 'n')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 10;
        }
      }

      //admin sets the text of the nearest infonaut
      else if (cmd[1] == 'm' && cmd[2] == 'i' && cmd[3] == 'm' && cmd[4] == 'i' && cmd[5] == 'c')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 11;
        }
      }

      //admin creates item and assigns to inv
      else if (cmd[1] == 'a' && cmd[2] == 'd' && cmd[3] == 'd')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 12;
        }
      }

      //chat: guild
      else if (cmd[1] == 'g' && cmd[2] == 'u' && cmd[3] == 'i' && cmd[4] == 'l' && cmd[5] == 'd')
      {
        newEntry.type = 13;
        GOD.guiHolder.newMessage[3] = true;
      }

      //admin makes admin immortal
      else if (cmd[1] == 'i' && cmd[2] == 'n' && cmd[3] == 'v' && cmd[4] == 'u' && cmd[5] == 'l')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 14;
        }
      }

      //admin cam toggle
      else if (cmd[1] == 's' && cmd[2] == 'p' && cmd[3] == 'i' && cmd[4] == 'r' && cmd[5] == 'i' && cmd[6] == 't')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 15;
        }
      }

      //warp out to town
      else if (cmd[1] == 'u' && cmd[2] == 'n' && cmd[3] == 's' && cmd[4] == 't' && cmd[5] == 'u' && cmd[6] == 'c' && cmd[7] =='k' )
      {
        newEntry.type = 16;
      }

      //admin save server state
      else if (cmd[1] == 's' && cmd[2] == 'a' && cmd[3] == 'v' && cmd[4] == 'e')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 17;
        }
      }

      //admin toggle combat on server
      else if (cmd[1] == 'c' && cmd[2] == 'o' && cmd[3] == 'm' && cmd[4] == 'b' && cmd[5] == 'a' && cmd[6] == 't')
      {
        if (GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
        {
          newEntry.type = 18;
        }
      }

      //has to be a slash command, but can't be found
      else
      {
        // Any other slash text becomes type 1, which is handled below as a direct message "/name
        // text".
        newEntry.type = 1;
      }

    }

    //local chat
    else
    {
      // Local chat needs a spawned player; without one the message is dropped.
      if (GameObject.FindWithTag("Player") == null)
      {
        return;
      }

      //admin local chat
      if (GameObject.FindWithTag("Player").GetComponent<PlayerController>().IsAdmin)
      {
        newEntry.type = 5;
        GOD.guiHolder.newMessage[0] = true;
      }

      //normal local chat
      else
      {
        newEntry.type = 4;
        GOD.guiHolder.newMessage[0] = true;
      }
    }

    //commands run only where they were typed (mine 1); the copy every other player receives runs nothing there
    if (mine != 1 && newEntry.type >= 7 && newEntry.type != 13)
    {
      return;
    }

    //if our message was normal chat
    if (newEntry.type == 1)
    {
      //record the name of the sender
      newEntry.sender = sName;

      //find the first space... starting from the first letter
      int cutoff = 0;
      // Finds the first space after the leading slash. For "/bob hi" the cutoff is 4.
      for (int i = 0; i < str.Length; i++)
      {
        if (i > 0 && str[i] == ' ')
        {
          cutoff = i;
          break;
        }
      }
      if (cutoff > 0)
      {
        // Takes the characters between the slash and the space; for "/bob hi" that is "bob". With
        // no space, nothing is added.
        string nameOfReceiver = str.Substring(1, cutoff - 1);

        //if the current player is the one the text is addressed too, we want to record it as not mine.
        if (nameOfReceiver == GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name)
        {
          StringBuilder textCutter = new StringBuilder(str);
          // Removes up to the space but keeps it, so "/bob hi" is shown as " hi". Only the
          // addressee and the sender ever see it.
          textCutter.Remove(0, cutoff);
          str = textCutter.ToString();

          newEntry.text = str;
          newEntry.mine = false;
          centralGUI.entries.Add(newEntry);
          centralGUI.chatScrollPosition.y = 1000000f;

          GOD.guiHolder.sPanel.ResetPosition();
        }

        //if the current player matches the senders name, record it as mine
        else if (sName == GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name)
        {
          StringBuilder textCutter = new StringBuilder(str);
          textCutter.Remove(0, cutoff);
          str = textCutter.ToString();

          newEntry.text = str;
          newEntry.mine = true;
          centralGUI.entries.Add(newEntry);
          centralGUI.chatScrollPosition.y = 1000000f;

          GOD.guiHolder.sPanel.ResetPosition();
        }
      }
    }

    if (newEntry.type == 2) //if global
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // "/world " is 7 characters. Min keeps a bare "/world" (6 characters) from throwing and
      // leaves empty text.
      textCutter.Remove(0, Math.Min(7, textCutter.Length)); //removes the slash command type /world
      str = textCutter.ToString();

      newEntry.text = str; //records the text
      if (mine == 1) //places it in correct location
      {
        newEntry.mine = true;
      }
      else
      {
        newEntry.mine = false;
      }
      centralGUI.entries.Add(newEntry);
      // A very large value scrolls the chat to the bottom; the GUI scroll view limits it to the
      // real content height.
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 3) //if party
    {
      //Record the name of the sender
      newEntry.sender = sName;

      //if the sender is in the party, all the party members need to try and apply the text
      for (int i = 0; i < GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().GetCount(); i++)
      {
        
        // Shown only if the sender is a current party member. The break stops after the first
        // match.
        if (GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().Members[i].Name == sName)
        {
          StringBuilder textCutter = new StringBuilder(str);
          textCutter.Remove(0, Math.Min(7, textCutter.Length));
          str = textCutter.ToString();
          newEntry.text = str;
          if (sName == GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().Name)
          {
            newEntry.mine = true;
          }
          else
          {
            newEntry.mine = false;
          }
          centralGUI.entries.Add(newEntry);
          centralGUI.chatScrollPosition.y = 1000000f;

          GOD.guiHolder.sPanel.ResetPosition();
          break;
        }
      }

      //the entry needs to also be sent back to the sender (in cases where the sender is disconnected from the server after sending and having it recorded),
      //unless the loop above already added it for a sender still in the party
      if (mine == 1 && !centralGUI.entries.Contains(newEntry))
      {
        // Contains compares by reference. The same entry object is not added twice when the loop
        // above already added it.
        newEntry.sender = sName;
        StringBuilder textCutter = new StringBuilder(str);
        textCutter.Remove(0, Math.Min(7, textCutter.Length));
        str = textCutter.ToString();
        newEntry.text = str;
        newEntry.mine = true;
        centralGUI.entries.Add(newEntry);
        centralGUI.chatScrollPosition.y = 1000000f;

        GOD.guiHolder.sPanel.ResetPosition();
      }
    }
    else if (newEntry.type == 4 || newEntry.type == 5)
    {
      // Local chat is shown only within 1000 units of the sender's position and in the same
      // location number.
      if (Vector3.Distance(GOD.mainPlayer.transform.position, pos) < 1000 && zone == GetComponent<warpingGod>().CurrentLocation)
      {
        //set sender
        newEntry.sender = sName;
        //set text
        newEntry.text = str;
        //set is it mine

        if (mine == 1)
        {
          newEntry.mine = true;
        }
        else
        {
          newEntry.mine = false;
        }

        //add entry
        centralGUI.entries.Add(newEntry);
        centralGUI.chatScrollPosition.y = 1000000f;

        GOD.guiHolder.sPanel.ResetPosition();
      }
    }
    else if (newEntry.type == 7) //if any one sends a kick command
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // "/kick " is 6 characters, so the rest is taken as the player name.
      textCutter.Remove(0, 6); //removes the slash command type /kick 
      str = textCutter.ToString();
      newEntry.text = str;

      //if player exists
      if (GOD.FindPlayer(str))
      {
        // The target is looked up by name; an unknown name kicks no one but is still logged.
        GOD.netController.KickPlayer(GOD.FindPlayer(str).GetComponent<PlayerController>().netId);
      }


      Debug.Log("There is some kicking going on of " + str);
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 8) //if kill command
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // The remaining text is not used. The kill acts only on the current combat target.
      textCutter.Remove(0, 4); //removes the slash command type /kill 
      str = textCutter.ToString();

      string target = CombatController.Target != null ? CombatController.Target.tag : string.Empty;

      if (target == "People")
      {
        // int.MaxValue is passed as the damage values so any target's health is exceeded.
        GOD.netController.PlayerTakeDamage(CombatController.Target, int.MaxValue, int.MaxValue, false);
      }
      else if (target == "Enemy")
      {
        CombatController.Target.GetComponent<EnemyController>().LocalTakeDamage(int.MaxValue, 5, RPGBox.Items.ELEMENTS.DARKNESS);
      }

      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 9) //if teleport command
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // Strips "/tp " (4 characters).
      textCutter.Remove(0, 4); //removes the slash command type /tp 

      str = textCutter.ToString();
      newEntry.text = str;

      //need to break down the space delimited text;
      try
      {
        // Expects "name level x,y,z isRoot", e.g. "bob 3 10,0,5 false". A missing word or bad
        // number throws and ends in the catch below.
        string[] words = str.Split(' ');
        string target = words[0];
        string LevelTo = words[1];
        string xyzUnParsed = words[2];
        string[] xyz = xyzUnParsed.Split(',');
        Vector3 Pos = new Vector3(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]));
        string IsRootStr = words[3];
        bool isRoot = bool.Parse(IsRootStr);
        // Names compare case-insensitively. Matching the local user sends this client's own ID;
        // otherwise every matching "People" object is sent.
        if (target.ToLower() == GOD.username.ToLower()) {
          GOD.netController.SendPlayerTeleport(GOD.netController.GetPlayerId(), int.Parse(LevelTo), Pos, isRoot);
        } else 
        {
          // Here we need to find PeopleTarget
          GameObject[] players = GameObject.FindGameObjectsWithTag("People");
          for (int i=0; i < players.Length; ++i)
          {
            if ( players[i].GetComponent<RPGBox.Beings.Player>().Name.ToLower() == target.ToLower() )
            {
              GOD.netController.SendPlayerTeleport(players[i].GetComponent<PlayerController>().netId.Id, 
                int.Parse(LevelTo), Pos, isRoot);
            }
          }
        }
      }
      catch (Exception )
      {
        // Bad input is swallowed; the log line and the scroll reset below still run.
        Debug.Log("Why you borked it?");
      }

      Debug.Log("There is some teleporting going on of " + str);
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 10) //if spawn command
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // Strips "/spawn " (7 characters). What remains must be an integer index.
      textCutter.Remove(0, 7); //removes the slash command type /spawn 
      str = textCutter.ToString();
      newEntry.text = str;

      try
      {
        GameObject player = GameObject.FindWithTag("Player");
        Vector3 spot = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z + 1);
        var modelList = Resources.LoadAll<GameObject>("Spawn");
        int Index = -1;
        //根据物品id实例化物品
        if (int.TryParse(str, out Index))
        {
          // Non-numeric text is skipped silently. The spawn point is 1 unit along world z from the
          // player.
          GOD.netController.SendObjectSpawn(Index, spot, player.transform.rotation.eulerAngles);
          Debug.Log("There is spawning going on of " + str);
        }
      }
      catch (Exception e)
      {
        Debug.Log("There was an erro while spawning the item."+ e.ToString());
      }
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 11)
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // Strips "/mimic " (7 characters).
      textCutter.Remove(0, 7); //removes the slash command type /mimic 
      str = textCutter.ToString();
      newEntry.text = str;

      GameObject[] allInfo = GameObject.FindGameObjectsWithTag("Infonaut");
      // Starts from the first Infonaut and keeps whichever is strictly nearer to the player.
      GameObject rightInfo = allInfo[0];
      Transform player = GameObject.FindWithTag("Player").transform;
      for (int i = 0; i < allInfo.Length; i++)
      {
        if (Vector3.Distance(player.position, allInfo[i].transform.position) < Vector3.Distance(player.position, rightInfo.transform.position))
        {
          rightInfo = allInfo[i];
        }
      }
      // Replaces only the first line of that NPC's chat.
      rightInfo.GetComponent<npcChat>().instances[0] = str;
    }
    else if (newEntry.type == 12)
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // Strips "/add " (5 characters).
      textCutter.Remove(0, 5); //removes the slash command type /add 
      str = textCutter.ToString();
      newEntry.text = str;

      // Expects "item name, rarity", e.g. "Sword, 2". Spaces are removed only from the rarity
      // part, so the name keeps its inner spaces.
      string[] data = str.Split(',');
      string itemName = data[0];
      string itemRarity = data[1].Replace(" ", string.Empty);
      // Adds one item. The rarity text is parsed as an int and cast to RARITY.
      GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Add(itemName, 1, 0, (RARITY)int.Parse(itemRarity));


      Debug.Log(str + " has been successfully created.");
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 13) //if guild
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      textCutter.Remove(0, Math.Min(7, textCutter.Length)); //removes the slash command type /guild
      str = textCutter.ToString();
      newEntry.text = str;

      if (mine == 1) //places it in correct location
      {
        newEntry.mine = true;
        centralGUI.entries.Add(newEntry);
      }
      else //see if othe people online are in the same guild, and send message
      {
        newEntry.mine = false;
        // A received guild line is shown only if a "People" object with the sender's name has the
        // same GuildName as the local player.
        GameObject[] players = GameObject.FindGameObjectsWithTag("People");
        for (int i = 0; i < players.Length; i++)
        {
          if (players[i].GetComponent<RPGBox.Beings.Player>().Name == sName && 
            players[i].GetComponent<PlayerController>().GuildName == GOD.mainPlayer.GetComponent<PlayerController>().GuildName)
          {
            centralGUI.entries.Add(newEntry);
          }
        }
      }

      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 14) //if called /invul
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      textCutter.Remove(0, 6); //removes the slash command type /invul 
      str = textCutter.ToString();

      newEntry.text = str;

      // Toggles the flag. The message below is chosen by the new value, and "Death mode gone."
      // means invulnerable is now on.
      GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().IsInvulnerable = !GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().IsInvulnerable;
      if (GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().IsInvulnerable)
      {
        GOD.SendSystemMessage("Death mode gone.");
      }
      else
      {
        GOD.SendSystemMessage("You have reobtained the curse of death.");
      }
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 15) //if called /spirit
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      textCutter.Remove(0, 7); //removes the slash command type 
      str = textCutter.ToString();

      newEntry.text = str;

      Camera cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
      AdminCamera adminCam = cam.GetComponent<AdminCamera>();
      // The admin camera and the mouse orbit are always left in opposite states.
      adminCam.enabled = !adminCam.enabled;
      cam.GetComponent<ManualMouseOrbit>().enabled = !adminCam.enabled; // the orbit would pin the camera to the body
      // RPGCamera is flipped on its own. It stays opposite to the admin camera only if the two
      // started in opposite states.
      GOD.mainPlayer.GetComponentInChildren<RPGCamera>().enabled = !GOD.mainPlayer.GetComponentInChildren<RPGCamera>().enabled;
      if (adminCam.enabled)
      {
        ThirdPersonCamera.guiOn = true;
        LocomotionController.IsControllable = false;
        GOD.mainPlayer.GetComponent<CombatController>().enabled = false;
      }
      else
      {
        ThirdPersonCamera.guiOn = false;
        LocomotionController.IsControllable = true;
        GOD.mainPlayer.GetComponent<CombatController>().enabled = true;
      }
      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 16) //if called /unstuck
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // "/unstuck" is 8 characters; the flag passed to WarpOut sends the player out to town.
      textCutter.Remove(0, 8); //removes the slash command type 
      str = textCutter.ToString();

      newEntry.text = str;

      GOD.warpHolder.WarpOut(true);

      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 17) //if calles /save
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // "/save" is 5 characters; the remaining text is unused.
      textCutter.Remove(0, 5); //removes the slash command type 
      str = textCutter.ToString();

      newEntry.text = str;

      GOD.netController.SaveServerState();

      GOD.SendSystemMessage("You have saved the server state.");

      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
    else if (newEntry.type == 18) //if calles /combat
    {
      //Record the name of the sender
      newEntry.sender = sName;

      StringBuilder textCutter = new StringBuilder(str); //holds the command type
      // "/combat" is 7 characters. The toggle flips a static flag on the local client only.
      textCutter.Remove(0, 7); //removes the slash command type 
      str = textCutter.ToString();

      newEntry.text = str;

      CombatController.AllowCombat = !CombatController.AllowCombat;

      if (CombatController.AllowCombat) {
        GOD.SendSystemMessage("Combat enabled.");
      }
      else {
        GOD.SendSystemMessage("Combat disabled.");
      }

      centralGUI.chatScrollPosition.y = 1000000f;

      GOD.guiHolder.sPanel.ResetPosition();
    }
  }

}
