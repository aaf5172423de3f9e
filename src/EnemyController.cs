using UnityEngine;
using System.Collections;
using RPGBox.Items;
using RPGBox.Beings;
using RPGBox.Party;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using System;
using System.Linq;
using Sfs2X.Entities;

/// <summary>
/// Serializable so AttackList entries can be edited in the Inspector; each entry pairs an animator
/// trigger with a sound name.
/// </summary>
[System.Serializable]
public struct Attack
{
    public string AnimatorTriggerName;
    public string SoundName;
}
/// <summary>
/// One networked AI monster. The server knows it by the MMOItem in id. DamageDealers decides who
/// gets EXP and loot in Die, and CombatTimer drives the idle removal in Update.
/// </summary>
public class EnemyController : MonoBehaviour
{
    /*
	 *	This is a core class that manager a single AI enemy. This enemy can be observed and keeps track of which players did damage to it (DamageDealers)
	 *	It is important that we keep this code organized appropriately, as all of our logic for our AI enemies is here.
	 *	This class contains stats, movement, collisions, and other things (Getters, Setters, etc..)
	 */

    #region Fields

    MMOItem id;
    /*
	 *	This variable is an MMOItem passed from the server that is used as a identification system for Network Monsters.
	 */

    public int FollowRange = 25;
    /*
	 *	Represents the range the monster will follow a player for.
	 */

    public int HitsToKill = -1;
    /*
	 *	If this value is set (Only when bHitKill = true) then the Monster will have to be
	 *	hit this many times to be killed.
	 */

    public int SpawnedGateID;
    /*
     * This variable is used to associate this Monster GameObject with the gate it spawned from. This is
     * required so that if a player is no longer in this Monsters "Territory" it will stop looking
     * for the player.
     */

    public int SpawnedField;
    /*
	 * Similar to above, this variable is what field index the monsters gate has. This variable tells the
	 * monster if it need to be looking for the player in its current field (Based on if the users current field)
	 * is the same as this variable.
	 */

    public bool SpawnInRoot;
    /*
	 * Similar to above, this variable tells the monster if it is in the current town.
	 */
 
    [System.NonSerialized]
    public GameObject SpawnedGate;
    /*
	 * Used to reference the gameObject of the monster spawn that this enemy spawned on.
	 * NOTE: This may not overwrite some of the variables above.
	 */

    bool IsPlaced;

    public Monster MonsterInformation;
    /*
	 *	This is the actual monster reference for this monster. This variable is populated
	 *	from the Monster component on this GameObject in Awake(). This allows us to change the enemy types in the world
	 *	very readily without having to build a bunch of new enemy prefabs for every enemy.
	 */

    public Vector3 SpawnLocation;
    /*
	 *	This is the location that this AI will spawn at.
	 *	This location is set in the SetupMovement() method of this class.
	 */

    public NavMeshAgent Agent;
    /*
	 *	Unity Specific class, we assign this agent FROM Unity at the start of the game/scene.
	 *	The agent is responsible for actually moving the monster around the environment
	 */

    public float DefaultStoppingDistance;
    /*
	 *	This represent how far away this monster will default stop approaching their Nearest
	 *	player. This value is applied to the Unity Agent controller. For example, setting
	 *	this value to 1.5f means that the agent will attempt to stop 1.5 meters away
	 *	from the player.
	 */
    
    float DefaultSpeed;
    /*
	 *	This is used to store our agent's speed, since we may modify it at runtime, we need to be
	 *	able to reset it to its default value. This variable stores the "Default" or "Base" speed.
	 */

    Vector3 DirectionToPlayer;
    Quaternion NewRotation = Quaternion.identity;
    /*
	 *	This is how we actually rotate the Monster.
	 *	We compute the new Quaternion in the "Rotate" function.
	 */

    float CurrentDamageTime = 0f;
    /*
	 *	This variable stores the time until which a monster will be red (In a damaged colored state).
	 */

    Color DamageColorStart = Color.white;
    Color DamageColorEnd = Color.red;
    /*
	 *	These variables are used to determine how a monster should
	 *	blend it's color from the default to red (or vice-versa).
	 *	
	 *	How these are used is our "DamageEffect" method, which checks how long a monster should
	 *	remain red, then when the time has ran out, sets the color to back to default.
	 */

    float DamageColorDuration = 0.5f;

    public Attack[] AttackList = { };
    /*
	 *	These are all the Attacks this enemy may use. Each attack has an Animator Trigger name (What the animator should when this Attack happens)
	 *	and the name of the sound that is played on an attack.
	 *	Nomination through the user interface.
	 */

    public int CoolDown = 4;
    /*
	 *	Attack Speed, Lower is faster.
	 *	Nominated through the user interface
	 */

    public float AttackForce;
    /*
	 * These determine how much force the monster attacks with.
	 */

    bool HasAttacked;
    /*
	 *  "HasAttacked" is not currently in use.
	 *	It was formerly used to determine if a monster had attacked and how much damage had been done to avoid
	 *	having the client compute it.
	 */

    float CombatTimer;
    /*
	 *	"CombatTimer" is used a timer variable. We use this variable to keep track of how long it has been
	 *	since the last combat. Ex. If there has been no combat for 600 seconds,
	 *	destroy GameObject and Tell the server.
	 */

    [System.NonSerialized]
    public STATUS_EFFECTS CurrentAffliction;

    // Special Weapon Data
    public bool IsSpecialWeaponRequired;
    public string[] SpecialWeaponName;
    public ATTACH_SLOT SpecialWeaponSlot = ATTACH_SLOT.RIGHT_HAND;

    // Specific Drop (Override) Data
    public bool SpecificDropItem;
    public string SpecificDropItemName = string.Empty;
    public int SpecificDropAmount = -1;
    /*
	 *	These are all variables for our "Special Weapon Required" check, we check if you have attacked with one
     *  of these special weapon types before and only allow you to do damage if you had.
	 */

    public Transform Center;
    /*
	 *	"Center" represents an object located in the body of the enemy. This is used as a reference point to the enemy.
	 */

    public GameObject NearestPlayer;
    /* 
	 *	This represents the player that this monster instance will target.
	 *	It is set in the Start() method.
	 */

    public ELEMENTS CurrentElement = ELEMENTS.FIRE;
    /*
	 *	This variable represents the element type that this monster represents.
	 */

    ArrayList DamageDealers = new ArrayList();
    /*
	 *	This array list is strickly related to what players have done damage to this monster.
	 *	This variable contains a list of user names, which represent players who have done damage to this monster.
	 *	Specifically, we then take this Array list and use it in our Die method for allocating EXP to
	 *	players who have done damage to this monster during the battle. It is also sent throughout the network.
	 */

    private Animator MyAnimator;
    /*
	 *	"MyAnimator" is an Animator component attached to this monster. This file requries
	 *	the use of animations to be created in the Mecanim system.
	 *	We use such things as "Dead", "Attack", "Damaged", "Rotate" and "Speed" parameters that are
	 *	created for this monster.
	 */

    #endregion

    #region Actions
    public Action DeathNotification;
    public Action AttackNotification;
    public Action DamageNotification;
	/*
	 * Action Delegates are used to notify other scripts when something changes.
	 * These notifications are used to decouple the current script from the receiving script.
	 * 
	 * For example: This script, instead of refrence stuff directly from other scripts - if there are major changes to the stuff, it would
	 * crash the entire game, but since this script is decoupled, we refrence Delegates instead. We can set this script up to when a players attacks this monster,
	 * to send a message to this monster alerting it that it was attacked. That is how these messages are used.
	 */
    #endregion

    #region NativeCode
    private void Awake()
    {
        // The monster survives scene loads; when the player is in another field, CheckIfActive
        // only disables its behaviour tree.
        DontDestroyOnLoad(gameObject);

        // Starts the idle clock at spawn. Left at 0, a monster created more than 600 seconds after
        // launch would pass the idle check in Update on its first frame and be removed.
        CombatTimer = Time.time;

        // These lookups must come before SetupMovement, which reads the agent's authored settings.
        MonsterInformation = GetComponent<Monster>();
        Agent = GetComponent<NavMeshAgent>();
        MyAnimator = GetComponent<Animator>();

        SetupMovement();
        
        // Makes the behaviour tree start over after each completed pass instead of stopping.
        GetComponent<BehaviorTree>().RestartWhenComplete = true;
    }

    void Start()
    {
        // When no main player exists yet, NearestPlayer keeps its Inspector value. Rotate and
        // UpdateMovement check it for null; Move does not.
        if (GOD.mainPlayer != null)
        {
            NearestPlayer = GOD.mainPlayer;
        }

        InvokeRepeating("GetNearestEnemy", 0, 1);
        DontDestroyOnLoad(gameObject);
        // Once a second, switches the behaviour tree on or off depending on whether the player is
        // in this monster's field.
        InvokeRepeating("CheckIfActive", 0, 1);
    }

    void Update()
    {                
        // Die destroys the NavMeshAgent, so from then on this returns early. The idle timer,
        // status effect and movement then no longer run.
        if (Agent == null || !Agent.isOnNavMesh)
        {
            return;
        }

        FindGate();
        
        // 10 * 60 = 600 seconds without an attack given or taken; Attack, AttackPlayer,
        // takeDamageNetwork and LocalTakeDamage reset CombatTimer. The server is told before the
        // local object goes. Destroy takes effect at the end of the frame, so the calls below
        // still run once.
        if (CombatTimer < Time.time - (10*60))
        {
        	GetComponent<BehaviorTree>().DisableBehavior();
        	GOD.netController.DestroyMonster(id);
        	Destroy(gameObject);
        }
        // The response table must hold an entry for every value CurrentAffliction can have,
        // including its default, or this lookup throws every frame.
        StatusEffect.StatusEffectResponses[CurrentAffliction]();
        UpdateBehaviorTree();
        UpdateMovement();
    }

    void FixedUpdate()
    {
        DamageEffect();
    }

    void OnTriggerEnter(Collider other)
    {
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Contact only hurts the player while base layer 0 is in a state named "Attack";
            // merely touching the player deals nothing.
            if (MyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                AttackPlayer();
            }
        }
    }

    public MMOItem getID()
    {
        return id;
    }

    public void setID(MMOItem id)
    {
        this.id = id;
    }
    #endregion

    #region Movement
    /// <summary>
    /// Precondition: NearestPlayer must be set, since this method does not check it.
    /// </summary>
    public void Move()
    {
        if (MyAnimator.GetBool("Dead"))
        {
            return;
        }
        // Restores the authored stopping distance and position updates in case other code changed
        // them.
        Agent.stoppingDistance = DefaultStoppingDistance;
        Agent.updatePosition = true;
        MyAnimator.SetBool("Rotate", false);

        Agent.SetDestination(NearestPlayer.transform.position);
    }

    public void Rotate()
    {
        if (MyAnimator.GetBool("Dead") || NearestPlayer == null)
            return;
        MyAnimator.SetBool("Rotate", true);
        // Copying the monster's own forward y keeps the turn close to horizontal instead of
        // tilting toward a player above or below.
        DirectionToPlayer = NearestPlayer.transform.position - transform.position;
        DirectionToPlayer.y = transform.forward.y;
        // Only computes the target rotation; UpdateMovement applies it with a slerp every frame.
        NewRotation = Quaternion.LookRotation(Vector3.RotateTowards(transform.forward, DirectionToPlayer, Agent.angularSpeed * Time.deltaTime, 0f));
    }

    void SetupMovement()
    {
        SpawnLocation = transform.position;
        Agent = GetComponent<NavMeshAgent>();

        Agent.updateRotation = false;
        DefaultStoppingDistance = Agent.stoppingDistance;
        Agent.updateRotation = true;
        Agent.updatePosition = true;

        // Kept so the speed changes made in UpdateMovement can be measured from the authored
        // value.
        DefaultSpeed = Agent.speed;
    }

    void UpdateMovement()
    {
        if (NearestPlayer != null && !MyAnimator.GetBool("Dead"))
        {
            //If within stopping distance, idle
            if (Vector3.Distance(transform.position, NearestPlayer.transform.position) <= DefaultStoppingDistance)
            {
                MyAnimator.SetFloat("Speed", 0);
            }
            else if (Vector3.Distance(transform.position, NearestPlayer.transform.position) > DefaultStoppingDistance)//Not within Stopping Distance
            {
                if (Vector3.Distance(transform.position, NearestPlayer.transform.position) <= FollowRange)//If within range follow
                {
                    if (NearestPlayer.GetComponent<LocomotionController>().IsRunning())
                    {
                        // Keeps pace with a running player: a DefaultSpeed of 3.5 becomes 8.5.
                        Agent.speed = DefaultSpeed + 5f;
                    }
                    else
                    {
                        Agent.speed = DefaultSpeed;
                    }
                    MyAnimator.SetFloat("Speed", 1);
                }
                else if (Agent.hasPath)//If outside range
                {
                    // Fixed return speed. It stays at 5 until the player is back within
                    // FollowRange, where the speed is set again.
                    Agent.speed = 5f;
                    Agent.SetDestination(SpawnLocation);
                    MyAnimator.SetFloat("Speed", 2);//return to spawn, run animation.
                }
            }
            // Closes 20% of the remaining angle each frame, so the turn rate follows the frame
            // rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, NewRotation, 0.2f);//Don't Edit
        }
    }
    #endregion

    #region Battle
    /// <summary>
    /// Level 1 yields the rank's base value; GRUNT at level 5 gives 100 + 50 * 4 = 300. Any rank
    /// not listed uses the last formula.
    /// </summary>
    public int calculateBaseSP(int monsterLevel, MONSTER_RANK monsterType)
    {
        if (monsterType == MONSTER_RANK.GRUNT)
        {
            return (100 + (50 * (monsterLevel - 1)));
        }
        else if (monsterType == MONSTER_RANK.ELITE)
        {
            return (125 + (75 * (monsterLevel - 1)));
        }
        else if (monsterType == MONSTER_RANK.BOSS)
        {
            return (200 + (150 * (monsterLevel - 1)));
        }
        else
        {
            return 2000 + (1500 * (monsterLevel - 1));
        }
    }
    /// <summary>
    /// Unlike calculateBaseSP, the level is not reduced by one: GRUNT at level 3 gives 600 + 1500 *
    /// 3 = 5100.
    /// </summary>
    public int calculateBaseHP(int monsterLevel, MONSTER_RANK monsterType)
    {
        if (monsterType == MONSTER_RANK.GRUNT)
        {
            return (600 + (1500 * monsterLevel));
        }
        else if (monsterType == MONSTER_RANK.ELITE)
        {
            return (1000 + (1750 * monsterLevel));
        }
        else if (monsterType == MONSTER_RANK.BOSS)
        {
            return (1800 + (2500 * monsterLevel));
        }
        else
        {
            return 18000 + (25000 * monsterLevel);
        }
    }
    public int calculateScaledHP(int monsterLevel, int playerLevel, MONSTER_RANK monsterType)
    {
        int monsterHP = calculateBaseHP(monsterLevel, monsterType);
        // The level-difference term is multiplied by 0, so as written this returns calculateBaseHP
        // unchanged.
        return (monsterHP * (1 + (0 * (int)Mathf.Ceil((Mathf.Abs((float)(playerLevel - monsterLevel) / 2))))));
    }
    /// <summary>
    /// Integer Random.Range excludes its upper bound: GRUNT at level 4 rolls 60 to 119, and level 0
    /// returns 0.
    /// </summary>
    public int calculateBaseDamage(int monsterLevel, MONSTER_RANK monsterType)
    {
        if (monsterType == MONSTER_RANK.GRUNT)
        {
            return UnityEngine.Random.Range((15 * monsterLevel), (30 * monsterLevel));
        }
        else if (monsterType == MONSTER_RANK.ELITE)
        {
            return UnityEngine.Random.Range((25 * monsterLevel), (60 * monsterLevel));
        }
        else if (monsterType == MONSTER_RANK.BOSS)
        {
            return UnityEngine.Random.Range((75 * monsterLevel), (100 * monsterLevel));
        }
        else
        {
            return UnityEngine.Random.Range((750 * monsterLevel), (1000 * monsterLevel));
        }
    }
    public int calculateScaledStat(int monsterLevel, int playerLevel, int baseStat)
    {

        // The term is multiplied by 0 as above, so this returns baseStat unchanged whatever the
        // player's level.
        return (baseStat * (1 + (0 * (int)Mathf.Ceil((Mathf.Abs((float)(playerLevel - monsterLevel) / 2))))));
    }
    public void causeStatusEffect(STATUS_EFFECTS _theEffect, int probabilityOfWorking)
    {
        if (_theEffect != STATUS_EFFECTS.NORMAL)
        {
            // Succeeds with probability 1 / probabilityOfWorking: 1 always applies, and 4 applies
            // a quarter of the time. A value of 0 never applies, because Range(0, 0) returns 0,
            // not -1. NORMAL is never set here.
            if (UnityEngine.Random.Range(0, probabilityOfWorking) == (probabilityOfWorking - 1))
            {
                CurrentAffliction = _theEffect;
            }
        }
    }
    private void UpdateBehaviorTree()
    {
        if (!(GOD.warpHolder.CurrentLocation.Equals(SpawnedField) == true && GOD.warpHolder.IsCurrentlyInRootTown.Equals(SpawnInRoot) == true))
            return;
        FindGate();
    }
    /// <summary>
    /// DeathNotification fires before IsDead is set, so listeners still see IsDead false. EXP,
    /// loot, kill count and gold go only to a player whose name is in DamageDealers.
    /// </summary>
    public void Die()
    {
        MyAnimator.SetBool("Dead", true);
        Destroy(GetComponent<NavMeshAgent>());
        GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Death, 0.5f);
		// Expects a Player-tagged object with a Player component to exist.
		GameObject player = GameObject.FindWithTag ("Player");
		if(DamageDealers.Contains(player.GetComponent<Player> ().Name))
		{
			player.GetComponent<Player>().AddExp(player.GetComponent<PartyController>().InParty, MonsterInformation.Level, MonsterInformation.Rank);
		}
		if (DeathNotification != null)
		{
			DeathNotification();
		}
        MonsterInformation.IsDead = true;
		if(DamageDealers.Contains(player.GetComponent<Player>().Name))
		{
			Drop();
			
			if (Being.BeingsKilled.ContainsKey(MonsterInformation.Name))
			{
				Being.BeingsKilled[MonsterInformation.Name]++;      //if exist
			}
			else
			{
				Being.BeingsKilled.Add(MonsterInformation.Name, 1); //if not add
			}
			// Added on top of the rank-based gold that Drop has already given.
			GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += MonsterInformation.MyInventory.Gold;
		}
		// The 7-second wait in BeginDeath leaves time for the death animation before the server is
		// asked to remove the monster.
		StartCoroutine (BeginDeath ());
    }

    public IEnumerator BeginDeath()
    {
        yield return new WaitForSeconds(7);
        GOD.netController.DestroyMonster(id);
    }

    public void BasicAttack()
    {
        // Does nothing once the target's HP is 0 or below. NearestPlayer must be set.
        if (NearestPlayer.GetComponent<Player>().MyStats.statList[STATS.HP] > 0)
        {
            StartCoroutine(Attack());
        }
    }

    public IEnumerator Attack()
    {
        // Integer range 0..2, so each of the three attack sounds has a one-in-three chance.
        int atkSound = UnityEngine.Random.Range(0, 3);
        if (atkSound == 0)
        {
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Attack1, 0.5f);
        }
        else if (atkSound == 1)
        {
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Attack2, 0.5f);
        }
        else
        {
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Attack3, 0.5f);
        }
        MyAnimator.SetTrigger("Attack");
        // A single-frame lunge of AttackForce * deltaTime along the monster's forward.
        transform.Translate(Vector3.forward * AttackForce * Time.deltaTime);

		if (AttackNotification != null)
		{
			AttackNotification();
		}
		// CombatTimer is refreshed only after the 2-second wait, so if the coroutine is stopped
		// first the idle clock is not reset.
		yield return new WaitForSeconds (2);
		CombatTimer = Time.time;
    }

    public void AttackPlayer()
    {
        NearestPlayer.GetComponentInChildren<Animator>().SetTrigger ("takeDamage");
        int damage = calculateScaledStat(MonsterInformation.Level, NearestPlayer.GetComponent<Player>().Level, calculateBaseDamage(MonsterInformation.Level, MonsterInformation.Rank));
        int hurtSound = UnityEngine.Random.Range(0, 3);
        if (hurtSound == 0)
        {
            NearestPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.Hurt1, 0.4f);
        }
        else if (hurtSound == 1)
        {
            NearestPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.Hurt2, 0.4f);
        }
        else
        {
            NearestPlayer.GetComponent<SoundController>().Play(PlayerSoundEffects.Hurt3, 0.4f);
        }
        GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().TakeDamage(damage, Int32.MaxValue, false);
		CombatTimer = Time.time;
    }
    #endregion

    #region PostBattle
    /// <summary>
    /// Gives rank-based gold, rolls an item level from the monster's level, then spawns a chest
    /// holding an item of that level.
    /// </summary>
    void Drop()
    {
        int dropRate = UnityEngine.Random.Range(0, 4);
        int dropType = UnityEngine.Random.Range(0, 3);
		float playerLevel = NearestPlayer.GetComponent<RPGBox.Beings.Player>().Level;
		float monsterLevel = MonsterInformation.Level;
		if (MonsterInformation.Rank == MONSTER_RANK.GRUNT)
		{
			// The upper bound is excluded, so a GRUNT pays 10 to 49 gold.
			GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += UnityEngine.Random.Range (10,50);
		}
		else if	(MonsterInformation.Rank == MONSTER_RANK.ELITE)
		{
			GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += UnityEngine.Random.Range (100,500);
		}
		else if (MonsterInformation.Rank == MONSTER_RANK.BOSS)
		{
            GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += UnityEngine.Random.Range(1000, 5000);
		}
		else
		{
			GOD.mainPlayer.GetComponent<RPGBox.Beings.Player>().MyInventory.Gold += UnityEngine.Random.Range (10000,50000);
		}        

     
		// One roll in three (dropType 2) can raise the item level by several steps; otherwise the
		// level moves by -1 to +2.
		if (dropType == 2)
		{
			float levelSkew = monsterLevel / playerLevel;
			int dropPercentile = 0;
			float monsterLevelDifference = 0;
			// Integer Range excludes its upper bound, so each band adds a fixed amount: 11, 9, 7,
			// 5, 3 or 1.
			if (playerLevel > monsterLevel + 10)
			{
				float maximumRange = 100 / levelSkew;
                // The bands stay at 0..61 while the range grows with the level gap. Monster level
                // 5 and player level 20 give a skew of 0.25, a maximumRange of 400 and Range(0,
                // 24400), so +1 is almost certain.
                dropPercentile = UnityEngine.Random.Range(0, (int)(maximumRange) * 61);
                if (dropPercentile <= 1)
				{
                    monsterLevelDifference = UnityEngine.Random.Range(11, 12);
				}
				else if(dropPercentile > 1 && dropPercentile <= 5)
				{
                    monsterLevelDifference = UnityEngine.Random.Range(9, 10);
				}
				else if(dropPercentile > 5 && dropPercentile <= 15)
				{
                    monsterLevelDifference = UnityEngine.Random.Range(7, 8);
				}
				else if(dropPercentile > 15 && dropPercentile <= 30)
				{
                    monsterLevelDifference = UnityEngine.Random.Range(5, 6);
				}
				else if(dropPercentile > 30 && dropPercentile <= 61)
				{
                    monsterLevelDifference = UnityEngine.Random.Range(3, 4);
				}
				else
				{
                    monsterLevelDifference = UnityEngine.Random.Range(1, 2);
				}
				monsterLevel = monsterLevel + (monsterLevelDifference);
			}
			else
			{
				// Percentile 0..99 gives +11 at 2%, +9 at 4%, +7 at 7%, +5 at 9%, +3 at 12% and +1
				// at 66%.
				dropPercentile = UnityEngine.Random.Range(0, 100);
				if (dropPercentile <= 1)
				{
					monsterLevelDifference = UnityEngine.Random.Range (11,12);
				}
				else if(dropPercentile > 1 && dropPercentile <= 5)
				{
					monsterLevelDifference = UnityEngine.Random.Range (9,10);
				}
				else if(dropPercentile > 5 && dropPercentile <= 12)
				{
					monsterLevelDifference = UnityEngine.Random.Range(7,8);
				}
				else if(dropPercentile > 12 && dropPercentile <= 21)
				{
					monsterLevelDifference = UnityEngine.Random.Range(5,6);
				}
				else if(dropPercentile > 21 && dropPercentile <= 33)
				{
					monsterLevelDifference = UnityEngine.Random.Range(3,4);
				}
				else
				{
					monsterLevelDifference = UnityEngine.Random.Range(1,2);
				}
				monsterLevel = monsterLevel + (monsterLevelDifference);
			}
		}
		else
		{
			float monsterLevelDifference = 0;
			// Level 1 stays at 1; level 2 becomes 2 or 3.
			if (monsterLevel == 1) {
				monsterLevelDifference = 0;
			} else if (monsterLevel == 2) {
				monsterLevelDifference = UnityEngine.Random.Range (0, 2);
			} else {
				// Range(L - 2, L + 2) yields L-2..L+1, so the difference is -1..2: level 5 becomes
				// 4 to 7.
				monsterLevelDifference = monsterLevel - UnityEngine.Random.Range ((int)monsterLevel - 2, (int)monsterLevel + 2);
			}
			monsterLevel = monsterLevel + (monsterLevelDifference);
		}

		List<int> ValidItemIndices = new List<int>();
		int index = 0;
		// ValidItemIndices keeps non-key items of exactly the rolled level. index ends on the last
		// non-key item at or below it and is used when none match exactly. If no item qualifies at
		// all, index stays 0.
		for (int i = 0; i < ITEMLIST.AllItems.Length; i++)
		{
			if (ITEMLIST.AllItems[i].level <= monsterLevel && ITEMLIST.AllItems[i].type != ITEMTYPE.KEY)
			{
				index = i;
				if (ITEMLIST.AllItems[i].level == monsterLevel)
				{
                    ValidItemIndices.Add(i);
				}
			}
		}
		GameObject chest;
		// The chest appears 0.2 units above the monster's position, facing the same way.
		chest = (GameObject)Instantiate(GOD.systemHolder.ChestPrefab, new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), transform.rotation);
		
		int randomChoice;

		if (SpecificDropItem == false)
		{
			if (ValidItemIndices.Count > 0)
			{
				randomChoice = UnityEngine.Random.Range(0, ValidItemIndices.Count);
				chest.GetComponent<treasure>().itemName = ITEMLIST.AllItems[ValidItemIndices[randomChoice]].name;
			}
			else
			{
				chest.GetComponent<treasure>().itemName = ITEMLIST.AllItems[index].name;
			}
            // An object named exactly "Reaper" always drops this item, overriding the roll.
            if (this.name == "Reaper")
            {
                chest.GetComponent<treasure>().itemName = "Sanguis Mors Tua";
            }
		}
		else
		{
            // Bypasses the level roll entirely. SpecificDropAmount is passed on as is, including
            // its default of -1.
            chest.GetComponent<treasure>().itemName = SpecificDropItemName;
            chest.GetComponent<treasure>().amount = SpecificDropAmount;
		}
    }//End drop
    #endregion

    #region Other
    public void GetNearestEnemy()
    {
        if (GOD.mainPlayer == null)
            return;

        if (!(GOD.warpHolder.CurrentLocation.Equals(SpawnedField) == true && GOD.warpHolder.IsCurrentlyInRootTown.Equals(SpawnInRoot) == true))
            return;
    }
    #endregion

    #region UserInterface
    public void DamageEffect()
    {
        if (CurrentDamageTime > Time.time)
        {
            // PingPong over DamageColorDuration swings from white to red and back once per second
            // (2 * 0.5 s). The phase follows Time.time, not the time of the hit.
            float lerp = Mathf.PingPong(Time.time, DamageColorDuration) / DamageColorDuration;
            for (int i = 0; i < GetComponentsInChildren<Renderer>().Length; i++)
            {
                GetComponentsInChildren<Renderer>()[i].material.color = Color.Lerp(DamageColorStart, DamageColorEnd, lerp);
            }
        }
        else
        {
            // Runs every FixedUpdate when not flashing, so any other colour set on these materials
            // is reset to white. Renderer.material gives each renderer its own material instance.
            for (int i = 0; i < GetComponentsInChildren<Renderer>().Length; i++)
            {
                GetComponentsInChildren<Renderer>()[i].material.color = Color.white;
            }
        }
    }//End Damage Effect
    #endregion

    #region ServerCommunications
    [RPC]
    void takeDamageNetwork(int damage, int myID/* The Monsters ID */)
    {
		int damageSound = UnityEngine.Random.Range(0, 3);
        if (damageSound == 0)
        {
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt1, 0.5f);
        }
		else if (damageSound == 1)
        {
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt2, 0.5f);
        }
		else
		{
            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt3, 0.5f);
        }
		// The flash lasts 0.6 s, slightly longer than one 0.5 s half-cycle.
		CurrentDamageTime = Time.time + DamageColorDuration + .1f;

		// HP may go below zero. Reaching 0 only invokes DeathNotification; Die is not called here.
		MonsterInformation.MyStats.statList[STATS.HP] -= damage;

		CombatTimer = Time.time;

		if (MonsterInformation.MyStats.statList[STATS.HP] <= 0)//We call the monster died method
		{
			DeathNotification ();
		}
    }

    public void LocalTakeDamage(int _damage, int forceAmount, ELEMENTS passElement)//Called from skills and stuffs
    {
        if (MyAnimator.GetBool("Dead"))
            return;

        int damage = _damage;

        // Without a listed weapon attached in SpecialWeaponSlot, the hit is dropped before any
        // sound, dealer entry or network message.
        if (IsSpecialWeaponRequired == true)
        {
            bool foundWeapon = false;
            if (GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip(SpecialWeaponSlot).isAttached)
            {
                for (int i = 0; i < SpecialWeaponName.Length; i++)
                {
                    if (GOD.mainPlayer.GetComponent<Player>().MyInventory.FindEquip(SpecialWeaponSlot).name == SpecialWeaponName[i])
                    {
                        foundWeapon = true;
                        break; // save time
                    }
                }
            }

            if (!foundWeapon)
                return;
        }
        if (HitsToKill != -1)
        {
            // Replaces the incoming damage with an integer share of MAX_HP: 1000 with HitsToKill 4
            // gives 250 per hit. HitsToKill must not be 0.
            damage = MonsterInformation.MyStats.statList[STATS.MAX_HP] / HitsToKill;
        }
		// Hurt sounds only play when the player is in the monster's field.
		if (GOD.warpHolder.CurrentLocation .Equals(SpawnedField) == true)
		{
			int damageSound = UnityEngine.Random.Range(0, 3);
	        if (damageSound == 0)
	        {
	            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt1, 0.5f);
	        }
			else if (damageSound == 1)
	        {
	            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt2, 0.5f);
	        }
			else
			{
	            GetComponent<SoundControllerEnemy>().Play(enemySoundEffect.Hurt3, 0.5f);
	        }
		}
        GameObject player = GameObject.FindWithTag("Player");
		// Each name is recorded once. Die checks this list for EXP and loot, and it is shared over
		// the network.
		if(!DamageDealers.Contains(player.GetComponent<Player> ().Name))
		{
			DamageDealers.Add(player.GetComponent<Player> ().Name);
		}

		MyAnimator.SetTrigger("Damaged");

		if (DamageNotification != null)
		{
			DamageNotification();
		}

		CombatTimer = Time.time;

        HasAttacked = true;

        GameObject monsterDamager;

		Vector3 damageLocation = new Vector3(transform.position.x,transform.position.y,transform.position.z);

		damageLocation.x += (UnityEngine.Random.Range(-0.3f,0.3f));
		
		// Doubling comes after the HitsToKill override, so an advantaged element also halves the
		// hits needed.
		if ((int)passElement - (int)CurrentElement == 1 || (int)passElement - (int)CurrentElement == 4)
		{
			damage = damage > int.MaxValue / 2 ? int.MaxValue : damage * 2; // doubled damage must not wrap around
		}

		monsterDamager = (GameObject)Instantiate(GOD.systemHolder.MonsterDamagePrefab, damageLocation, Quaternion.identity);

        // Shows the damage after doubling, the same value that is sent to the server.
        monsterDamager.GetComponent<TextMesh>().text = damage + "";

        if (NearestPlayer != null && GetComponent<NavMeshAgent>().hasPath)
        {
            // Pushes the monster 0.3 units along the player's facing, but only while it has a
            // path.
            GetComponent<NavMeshAgent>().Move(NearestPlayer.transform.forward * 0.3f);
        }

        CurrentDamageTime = (Time.time + DamageColorDuration + .1f);

        // HP is not changed here; only the amount and id are sent through netController.
        GOD.netController.MonsterTakeDamage(damage, id);
    }//End of Take Damage
    #endregion

    void CheckIfActive()
	{
        // Uses the same field and root-town test as UpdateBehaviorTree and GetNearestEnemy.
        if (!(GOD.warpHolder.CurrentLocation.Equals(SpawnedField) == true && GOD.warpHolder.IsCurrentlyInRootTown.Equals(SpawnInRoot) == true))
        {
            GetComponent<BehaviorTree>().DisableBehavior();
            return;
        }
        GetComponent<BehaviorTree>().EnableBehavior();
    }

    void FindGate()
    {
        // Searches when the reference is missing and repeats every Update until a gate is found.
        // Marking the gate Spawned stops monsterSpawn from sending another monster from it.
        if (SpawnedGate == null)
        {
            GameObject gate = monsterSpawn.FindGate(SpawnedGateID);
            if (gate != null)
            {
                SpawnedGate = gate;
                SpawnedGate.GetComponent<monsterSpawn>().Spawned = true;
                GetComponent<BehaviorTree>().EnableBehavior();
            }
            else
            {
                Debug.Log("Gate not found.");
            }
        }
    }

    // Write Serialized Data!
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read order must match: dealer count, each name, then HP. Reading only adds
        // names, never removes any, and overwrites HP.
        if (stream.isWriting)
        {
            stream.SendNext(DamageDealers.Count);
            for(int i = 0; i < DamageDealers.Count; ++i)
            {
                stream.SendNext((string)DamageDealers[i]);
            }

            stream.SendNext(MonsterInformation.MyStats.statList[STATS.HP]);
        }
        if (stream.isReading)
        {
            int dealerCount = (int)stream.ReceiveNext();
            for (int i = 0; i < dealerCount; ++i)
            {
                string dealerName = (string)stream.ReceiveNext();
                
                if (!DamageDealers.Contains(dealerName))
                {
                    DamageDealers.Add(dealerName);
                }
            }

            MonsterInformation.MyStats.statList[STATS.HP] = (int)stream.ReceiveNext();
        }
    }
}
