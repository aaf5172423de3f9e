/*
 * Runs the player's side of combat: picking and cycling targets, starting light and heavy melee
 * swings that spend stamina, handling death and revival, and regenerating stats on a timer. Most
 * per-frame and lifecycle work runs only on the object tagged "Player", while Awake builds a
 * weapon trail for every instance. Start registers the notifications that Update, the attack
 * methods and trailOff later call, so they must be set before the first frame uses them. Target is
 * static, so all instances share one selection, and clearing it lets the camera pan again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RPGBox;
using RPGBox.Beings;

public partial class CombatController : MonoBehaviour {
	/// <summary>
	/// Light swings need at least this much stamina and spend exactly this much, but only when the
	/// swing actually fires.
	/// </summary>
	private const int WeakAttackStaminaCost = 15;
	/// <summary>
	/// Heavy swings gate on and spend this larger amount, so a player can afford a light swing but
	/// not a heavy one.
	/// </summary>
	private const int StrongAttackStaminaCost = 50;
	
	/// <summary>
	/// Melee reach in world units; Update adds 2 for the range notifications, so with 3 the notice
	/// fires at 5 units while AreEnemiesInAttackRange uses exactly 3.
	/// </summary>
	private int AttackDistance = 3;
	/// <summary>
	/// Next swing of the three-step chain; the chain-timeout checks reset it to 1 and each fired
	/// swing advances it.
	/// </summary>
	private int LastAttackAnimation = 0;
	private int LastSpellCasted = 0;
	private float SpellAttackDelay = 0.5f;
	/// <summary>
	/// Minimum seconds between swings; a press arriving sooner does nothing and costs no stamina.
	/// </summary>
	private float PhysicalAttackDelay = 0.9f;
	/// <summary>
	/// Idle seconds after which the chain restarts at swing 1; while an attack state is still
	/// playing, the current clip length is added.
	/// </summary>
	private float PhysicalAttackChainTimeout = 1.4f;
	private static GameObject target;
	/// <summary>
	/// Starts at -30 so the 30-second out-of-combat check in IncrementWait passes from the first
	/// tick; Revive puts it back to -30.
	/// </summary>
	public float TimeOfLastBattleAction = -30;
	public GameObject SlashParticleEffect;
	public GameObject SoulObject;
	public ParticleSystem SoulParticles;
	public Material WeaponTrailMaterial;

	/// <summary>
	/// Static, so shared by every instance; they are invoked directly, so each one must have a
	/// handler before the code that calls it runs.
	/// </summary>
	private static System.Action AttackStartNotification;
	private static System.Action AttackEndNotification;
	private static System.Action GuardNotification;
	private static System.Action DeathNotification;
	private static System.Action BattleStartNotification;
	private static System.Action BattleEndNotification;
	private static System.Action ReceiveDamageNotification;
	private static System.Action EnterAttackRangeNotification;
	private static System.Action LeaveAttackRangeNotification;
	private static System.Action LevelUpNotification;

	//The player settings for PVP
	public bool PvPEnabled = false;
	/// <summary>
	/// Static switch that makes both attack methods return early for every player when false.
	/// </summary>
	public static bool AllowCombat = true;

	//Timing
	private float TimeOfLastAttack = 0;
	/// <summary>
	/// With TimeOfLastAttack still 0 this equals seconds since startup, so the first press is
	/// judged against game time.
	/// </summary>
	public float TimeElapsedSinceLastAttack { get { return Time.time - TimeOfLastAttack; } } 
	public float TimeElapsedSinceLastBattleAction { get { return Time.time - TimeOfLastBattleAction; } } 

	//Battle system variables
	public static bool FreshAttack = false;
	/// <summary>
	/// Shared across all instances; Update turns camera panning off every frame a target exists,
	/// and assigning null here turns it back on.
	/// </summary>
	public static GameObject Target 
	{ 
		get
		{
			return target;
		}
		set
		{
			target = value;
			if (target == null) RPGCamera.CanPanCamera = true;
		}
	}
	
	public MeleeWeaponTrail _trail;

	/// <summary>
	/// Only the player instance clears the static death handler and removes its input callbacks, so
	/// destroying other instances leaves them in place.
	/// </summary>
	private void OnDestroy()
	{
		if (tag != "Player")
			return;

		DeathNotification = null;
		GOD.InputHolder.Remove("Target Enemy", selectNearestEnemyToggle);
        GOD.InputHolder.Remove("Cycle Left",getPreviousTarget);
        GOD.InputHolder.Remove("Cycle Right", getNextTarget);
		GOD.InputHolder.Remove("Primary Attack", PrimaryAttack);
		GOD.InputHolder.Remove("Primary Attack", ReactivateDeathWindow);
		GOD.InputHolder.Remove("Secondary Attack", SecondaryAttack);
	}

	void Awake()
	{
		SetupWeaponTrail();
	}

	void Start ()
	{
		if (tag == "Player")
		{
			// Calls IncrementWait one second after start, then every eight seconds.
			InvokeRepeating("IncrementWait",1.0f,8.0f);
			SetupNotifications();
			GetComponent<Player>().CalculateRequiredExp();
			GetComponent<Player>().MyStats.Recover();
		}
	}
	
	void Update ()
	{
		if (tag != "Player")
			return;

		Animator MyAnimator = GetComponentInChildren<Animator>();
		// Fires every frame while Exp stays at or above ReqExp, so it repeats until the handler
		// lowers Exp or raises ReqExp.
		if (GetComponent<Player>().Exp >= GetComponent<Player>().ReqExp) {
			LevelUpNotification();
		}

		// IsDead guards the transition, so DeathNotification fires once per death instead of every
		// frame at zero HP.
		if (GetComponent<Player>().MyStats.statList[STATS.HP] <= 0 && !GetComponent<Player>().IsDead)
		{
			GetComponent<Player>().IsDead = true;
			DeathNotification();
		}

		if (GetComponent<Player>().MyStats.statList[STATS.SP] < 0) {
			GetComponent<Player>().MyStats.statList[STATS.SP] = 0;
		}

		if (Target != null)
		{
			// Entering is announced only while idleSpeed reads 0 and leaving only while it reads
			// 1, using a 2-unit margin; with AttackDistance 3, a target 4.5 units away counts as
			// in range.
			if (Vector3.Distance(transform.position,Target.transform.position)	<= AttackDistance + 2 && MyAnimator.GetFloat("idleSpeed") == 0.0f) {
				// Parsed as (PvP and People) or not People: other players count only with PvP on,
				// anything else always counts.
				if (PvPEnabled && Target.tag == "People" || Target.tag != "People")
					EnterAttackRangeNotification();
			}
			else if (Vector3.Distance(transform.position,Target.transform.position) > AttackDistance + 2 && MyAnimator.GetFloat("idleSpeed") == 1.0f) {
				LeaveAttackRangeNotification();
			}
			RPGCamera.CanPanCamera = false;			
		}
		
		else if (Target == null && MyAnimator.GetFloat("idleSpeed") == 1.0f) {
			LeaveAttackRangeNotification();
		}
	}

	void LateUpdate()
	{
		if (tag != "Player")
			return;

		// Runs after Update, so the bar, the status-effect response and the dead-target switch all
		// see this frame's Target.
		setEnemyHealth();
		// Indexes the response table by the current affliction, so every value it can hold, NORMAL
		// included, needs an entry.
		StatusEffect.StatusEffectResponses[GetComponent<Player>().AfflictedWith]();
		SwitchFromDeadTarget();
	}

	/// <summary>
	/// Bound to the primary attack input, so pressing attack while dead reopens a closed death
	/// window.
	/// </summary>
	public void ReactivateDeathWindow()
	{
		if (GetComponent<Player>().IsDead && !GOD.guiHolder.deathWindow.activeSelf)
			GOD.guiHolder.ShowDeathUI();
	}

	public void OnAttackStart(System.Action attackAction)
	{
		AttackStartNotification += attackAction;
	}

	public void OnAttackEnd(System.Action attackAction)
	{
		AttackEndNotification += attackAction;
	}

	[RPC]
	public void DisplaySoul(int myID, params string[] names)
	{
		if (names.ContainsItem(GetComponent<Player>().Name))
			SoulObject.SetActive(true);	
	}
	
	[RPC]
	public void HideSoul(int myID)
	{
		SoulObject.SetActive(false);		
	}

	/// <summary>
	/// Greys the camera and adds fog, clears the target so panning returns, hides the tag holder's
	/// parent and shows the soul.
	/// </summary>
	public void Die()
	{
		GOD.guiHolder.ShowDeathUI();
		SetupDeathCamera();
		Target = null;
		GetComponent<PlayerController>().TagHolder.transform.parent.gameObject.SetActive(false);
		SetupSoul();
	}

	/// <summary>
	/// Reverses Die step by step, refills stats, and resets TimeOfLastBattleAction so full
	/// regeneration can resume on the next tick without a 30-second wait.
	/// </summary>
	public void Revive()
	{
		GOD.guiHolder.CloseDeathUI();
		GetComponent<PlayerController>().TagHolder.transform.parent.gameObject.SetActive(true);
		ResetDeathCamera();
		DisperseSoul();
		GOD.warpHolder.WarpOut(true);
		GetComponent<Player>().MyStats.Recover();
		Target = null;
		
		NetworkSyncAnimation.SetBool("Dead",false);
		GetComponent<Player>().IsDead = false;
		TimeOfLastBattleAction = -30;
	}

	public void cancelDeath()
	{
		GameObject theGod = GameObject.FindWithTag("GuiGod");
		theGod.GetComponent<centralGUI>().deathWindow.SetActive(false);
	}

	public void ActivateSpiritRealm()
	{
		// Fog thickens with distance from the soul: base 0.05 plus a tenth of the distance, so 20
		// units away gives 2.05.
		RenderSettings.fogDensity = 0.05f + Vector3.Distance(SoulObject.transform.position, transform.position) / 10;
	}

	void SetupDeathCamera()
	{
		GameObject.FindWithTag("MainCamera").GetComponent<GrayscaleEffect>().enabled = true;
		RenderSettings.fog = true;
		RenderSettings.fogDensity = 0.05f;
		RenderSettings.fogColor = Color.white;
	}

	void ResetDeathCamera()
	{
		GameObject.FindWithTag("MainCamera").GetComponent<GrayscaleEffect>().enabled = false;
		RenderSettings.fog = false;
	}

	void SetupSoul()
	{
		SoulObject.SetActive(true);
		SoulParticles.playbackSpeed = 0.3f;
	}

	void DisperseSoul()
	{
		SoulObject.SetActive(false);
	}
	
	public void setEnemyInformation()
	{
		// Looks up the widget by tag on each call rather than trusting the cached reference.
		GOD.guiHolder.enemyHealth = GameObject.FindWithTag("monsterHealth");
		if (Target != null)
		{
			GOD.guiHolder.enemyHealth.transform.parent.gameObject.GetComponent<UIPanel>().enabled = true;
			if (Target.GetComponent<EnemyController>() != null) {
				GOD.guiHolder.enemyHealth.GetComponent<UIFollowTarget>().target = Target.GetComponent<EnemyController>().Center;				
			}
			else {
				GOD.guiHolder.enemyHealth.GetComponent<UIFollowTarget>().target = Target.transform;
			}
			GOD.guiHolder.enemyHealth.GetComponent<UIFollowTarget>().enabled = true;
			
			if (Target.tag != "People")
			{
				// Any target not tagged "People" is read through its EnemyController.
				GOD.guiHolder.enemyHealth.GetComponent<UILabel>().text = Target.GetComponent<EnemyController>().name;
				if (GOD.guiHolder.enemyHealthBar == null)
				{
					// Finds the "Health" sprite once and caches it; if several match, the last one
					// wins.
					UISprite[] sprites = GOD.guiHolder.enemyHealth.GetComponentsInChildren<UISprite>();
					foreach (UISprite sprite in sprites)
					{
						if (sprite.name == "Health")
							GOD.guiHolder.enemyHealthBar = sprite;
					}
				}
				
				if (!GOD.guiHolder.enemyHealthBar.gameObject.activeSelf)
					GOD.guiHolder.enemyHealthBar.gameObject.SetActive(true);
			}
				
				
		}
	}
	
	public void setEnemyHealth()
	{

		// The bar is shown only for non-player targets within 100 units that have a cached bar.
		if (Target != null && Target.tag != "People" && GOD.guiHolder.enemyHealthBar != null && Vector3.Distance(transform.position,Target.transform.position) < 100) 
		{
			float MonsterCurrentHP = Target.GetComponent<EnemyController>().MonsterInformation.MyStats.statList[STATS.HP];
			float MonsterMaxHP = Target.GetComponent<EnemyController>().MonsterInformation.MyStats.statList[STATS.MAX_HP];
			GOD.guiHolder.enemyHealth.transform.parent.gameObject.GetComponent<UIPanel>().enabled = true;
			// Width scales with the HP fraction using float division; a full width of 200 at 30 of
			// 120 HP gives 50.
			GOD.guiHolder.enemyHealthBar.width = (int)(GOD.guiHolder.enemyHealthBarWidth * (MonsterCurrentHP / MonsterMaxHP));
		}
		else
		{
			// A player target, or one beyond 100 units, lands here and keeps the last width; the
			// panel is hidden only when there is no target.
			if (GOD.guiHolder.enemyHealth == null) GOD.guiHolder.enemyHealth = GameObject.FindWithTag("monsterHealth");
			if (GOD.guiHolder.enemyHealthBar == null) 
			{
				UISprite[] sprites = GOD.guiHolder.enemyHealth.GetComponentsInChildren<UISprite>();
				foreach (UISprite sprite in sprites)
				{
					if (sprite.name == "Health")
						GOD.guiHolder.enemyHealthBar = sprite;
				}
			}
			
			if (Target == null)
			{
				GOD.guiHolder.enemyHealth.transform.parent.gameObject.GetComponent<UIPanel>().enabled = false;
				GOD.guiHolder.enemyHealth.GetComponent<UIFollowTarget>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Moves outward: with a current target and PvP on, picks the nearest candidate farther than
	/// the current one but within 40; with current at 10 and others at 12, 15 and 50, it picks 12.
	/// </summary>
	public void getNextTarget()
	{
		float targetBound = 40; //max range to search for.


		List<GameObject> MonsterList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
		if (PvPEnabled || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			MonsterList.AddRange(GameObject.FindGameObjectsWithTag("People"));

		if (Target != null)
		{
			float distance = Vector3.Distance(Target.transform.position, transform.position);
			if (PvPEnabled)
			{
				for (int i = 0; i < MonsterList.Count; i++)
				{
					if (Vector3.Distance(MonsterList[i].transform.position, transform.position) < targetBound)
					{
						if (Vector3.Distance(MonsterList[i].transform.position, transform.position) > distance)
						{
							if (MonsterList[i].tag == "Enemy") {
								targetBound = Vector3.Distance(MonsterList[i].transform.position, transform.position);
								Target = MonsterList[i];
							}
							else if (MonsterList[i].tag == "People" && !MonsterList[i].GetComponent<Player>().IsDead) {
								targetBound = Vector3.Distance(MonsterList[i].transform.position, transform.position);
								Target = MonsterList[i];
							}
						}
					}
				}
			}
		}
		
		setEnemyInformation();
	}
	
	/// <summary>
	/// Moves inward: each accepted candidate raises minDist, so the result is the farthest
	/// candidate still nearer than the current target; with current at 10 and others at 4 and 7, it
	/// picks 7.
	/// </summary>
	public void getPreviousTarget()
	{
		float minDist = 0f;

		List<GameObject> MonsterList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
		if (PvPEnabled || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			MonsterList.AddRange(GameObject.FindGameObjectsWithTag("People"));
		
		if (Target != null)
		{
			float distance = Vector3.Distance(Target.transform.position, transform.position);
			if (PvPEnabled)
			{
				for (int i = 0; i < MonsterList.Count; i++)
				{
					if (Vector3.Distance(MonsterList[i].transform.position, transform.position) > minDist)
					{
						if (Vector3.Distance(MonsterList[i].transform.position, transform.position) < distance)
						{
							if (MonsterList[i].tag == "Enemy") {
								minDist = Vector3.Distance(MonsterList[i].transform.position, transform.position);
								Target = MonsterList[i];
							}
							else if (MonsterList[i].tag == "People" && !MonsterList[i].GetComponent<Player>().IsDead) {
								minDist = Vector3.Distance(MonsterList[i].transform.position, transform.position);
								Target = MonsterList[i];
							}
						}
					}
				}
			}
		}
		
		setEnemyInformation();
	}
	
	/// <summary>
	/// Clears an existing target; otherwise picks the nearest living candidate within 40, shrinking
	/// the bound on each match.
	/// </summary>
	public void selectNearestEnemyToggle()
	{
		float maximumDistanceforTarget = 40; //max range to search for.

		List<GameObject> MonsterList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
		if (PvPEnabled || GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			MonsterList.AddRange(GameObject.FindGameObjectsWithTag("People"));

		if (Target == null)
		{
			for (int i = 0; i < MonsterList.Count; i++)
			{
				if (Vector3.Distance(MonsterList[i].transform.position, transform.position) < maximumDistanceforTarget)
				{
					if (MonsterList[i].tag == "Enemy")
					{
						if (!MonsterList[i].GetComponent<EnemyController>().MonsterInformation.IsDead)
						{
							maximumDistanceforTarget = Vector3.Distance(MonsterList[i].transform.position, transform.position);
							Target = MonsterList[i];
						}
					}
					else if (MonsterList[i].tag == "People" && !MonsterList[i].GetComponent<Player>().IsDead) {
						maximumDistanceforTarget = Vector3.Distance(MonsterList[i].transform.position, transform.position);
						Target = MonsterList[i];
					}
				}
			}
		}
		else {
			Target = null;
		}
		
		setEnemyInformation();
	}
	
	/// <summary>
	/// Enemies are judged by their monster data, other players by the "Dead" bool on their body's
	/// animator; any other tag counts as alive.
	/// </summary>
	public bool targetDead()
	{
		if (Target == null) { return false; }
		
		if (Target.tag == "Enemy")
			return Target.GetComponentInChildren<EnemyController>().MonsterInformation.IsDead;
		
		if (Target.tag == "People")
			return Target.GetComponent<LocomotionController>().myBody.GetComponent<Animator>().GetBool("Dead");
		
		return false;
	}
	
	/// <summary>
	/// Tries the next target, then the previous one, and clears the selection if both still land on
	/// a dead target; without PvP neither call moves, so a dead target is cleared.
	/// </summary>
	private void SwitchFromDeadTarget()
	{
		bool found = targetDead();
		if (found)
		{
			getNextTarget();
			found = targetDead();
			if (found)
			{
				getPreviousTarget();
				found = targetDead();
			}
			if (found)
			{
				Target = null;
			}
		}
	}
	
	void PrimaryAttack()
	{
		if (centralGUI.isTyping)
			return;

		Animator MyAnimator = GetComponentInChildren<Animator>();

		AnimatorStateInfo attack = GetComponent<AnimationController>().GetAttackState();
		AnimatorStateInfo currentBaseState = GetComponent<AnimationController>().GetBaseState();
		AnimatorStateInfo currentOffhandState = GetComponent<AnimationController>().GetArmsState();

		// True when any of the three attack states plays on the base or arms layer.
		bool attacking = currentBaseState.IsName("Base Layer.atk1") || currentBaseState.IsName("Base Layer.atk2") ||
			currentBaseState.IsName("Base Layer.atk3") || currentOffhandState.IsName("Body.atk1") || 
			currentOffhandState.IsName("Body.atk2") || currentOffhandState.IsName("Body.atk3");

		bool notTakingDamage = !currentBaseState.IsName("Base Layer.takeDamage") && 
								!currentBaseState.IsName("Base Layer.potion") &&
								!currentBaseState.IsName("Base Layer.Sit");

		var player = GetComponent<Player>();
		// Returns without spending stamina when combat is off, while hurt, drinking or sitting,
		// when dead, short on stamina, unarmed, or in the root town unless admin.
		if (!AllowCombat || !notTakingDamage || player.IsDead || 
			player.MyStats.statList[STATS.STAMINA] < WeakAttackStaminaCost || 
			(GOD.warpHolder.InRootTown() && !GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			|| !player.MyInventory.IsWeaponEquipped())
			return;

		MyAnimator.speed = 1;

		// Chain reset example: with a 0.8 s clip, a press 2.0 s after the last swing during an
		// attack keeps the chain, while 2.3 s restarts at swing 1.
		if (attacking)
		{
			if (TimeElapsedSinceLastAttack > PhysicalAttackChainTimeout + attack.length)
			{
				LastAttackAnimation = 1;
			}
		}
		else if (TimeElapsedSinceLastAttack > PhysicalAttackChainTimeout)
		{
			LastAttackAnimation = 1;
		}
		
		// Rate limit; the trigger, notification, sound and stamina cost all happen only past this
		// check.
		if ( TimeElapsedSinceLastAttack >= PhysicalAttackDelay)
		{
			NetworkSyncAnimation.SetTrigger("Atk" + LastAttackAnimation);
			AttackStartNotification();
			
			GetComponent<LocomotionController>().AlignBody(true);
			DamageCollision.lastHit = string.Empty;
			GetComponent<SoundController>().PlayAttackSound(LastAttackAnimation);
			
			// Cycles 1, 2, 3, then back to 1.
			if (LastAttackAnimation != 3)
				LastAttackAnimation++;
			else
				LastAttackAnimation = 1;
			TimeOfLastAttack = Time.time;
			player.MyStats.statList[STATS.STAMINA] -= WeakAttackStaminaCost;
		}
	}
	
	void SecondaryAttack()
	{
		if (centralGUI.isTyping)
			return;

		Animator MyAnimator = GetComponentInChildren<Animator>();
		AnimatorStateInfo attack = GetComponent<AnimationController>().GetAttackState();
		AnimatorStateInfo currentBaseState = GetComponent<AnimationController>().GetBaseState();
		AnimatorStateInfo currentOffhandState = GetComponent<AnimationController>().GetArmsState();

		bool attacking = currentBaseState.IsName("Base Layer.atk1") || currentBaseState.IsName("Base Layer.atk2") ||
			currentBaseState.IsName("Base Layer.atk3") || currentOffhandState.IsName("Body.atk1") || 
				currentOffhandState.IsName("Body.atk2") || currentOffhandState.IsName("Body.atk3");
		
		bool notTakingDamage = !currentBaseState.IsName("Base Layer.takeDamage") && 
			!currentBaseState.IsName("Base Layer.potion") &&
				!currentBaseState.IsName("Base Layer.Sit");
		
		var player = GetComponent<Player>();
		if (!AllowCombat || !notTakingDamage || player.IsDead ||
			player.MyStats.statList[STATS.STAMINA] < StrongAttackStaminaCost ||
			(GOD.warpHolder.InRootTown() && !GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin)
			|| !player.MyInventory.IsWeaponEquipped())
			return;

		// Heavy swings play the animator at 0.6 speed; PrimaryAttack sets it back to 1.
		MyAnimator.speed = 0.6f;

		if (attacking)
		{
			if (TimeElapsedSinceLastAttack > PhysicalAttackChainTimeout + attack.length) {
				LastAttackAnimation = 1;
			}
		}
		else if ( TimeElapsedSinceLastAttack > PhysicalAttackChainTimeout ) {
			LastAttackAnimation = 1;
		}
		
		if ( TimeElapsedSinceLastAttack >= PhysicalAttackDelay)
		{
			NetworkSyncAnimation.SetTrigger("Atk" + LastAttackAnimation);
			AttackStartNotification();
			
			GetComponent<LocomotionController>().AlignBody(true);
			DamageCollision.lastHit = string.Empty;
			GetComponent<SoundController>().PlayAttackSound(LastAttackAnimation);
			
			// Unlike the light swing, it turns on every child DamageCollision box collider
			// directly.
			DamageCollision[] comps = GetComponentsInChildren<DamageCollision>();
			foreach (DamageCollision dc in comps)
				dc.GetComponent<BoxCollider>().enabled = true;
			
			if ( LastAttackAnimation != 3 )
				LastAttackAnimation += 1;
			else
				LastAttackAnimation = 1;
			TimeOfLastAttack = Time.time;
			player.MyStats.statList[STATS.STAMINA] -= StrongAttackStaminaCost;
		}
	}

	/// <summary>
	/// Returns true at the first candidate within AttackDistance; other players count only with PvP
	/// on, and dead candidates are not filtered.
	/// </summary>
	public bool AreEnemiesInAttackRange()
	{
		GameObject[] monsters = GameObject.FindGameObjectsWithTag ( "Enemy" );
		if (PvPEnabled)
			monsters = monsters.AddRange(GameObject.FindGameObjectsWithTag ( "People" ));

		for (int i = 0; i < monsters.Length; i++) 
		{
			if ( Vector3.Distance(monsters[i].transform.position, transform.position)  <= AttackDistance ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds an unparented trail object at the origin with identity transform, so the trail mesh
	/// is laid out in world space rather than following a parent.
	/// </summary>
	void SetupWeaponTrail()
	{
		_trail.Emit = false;
		
		//Creating game objects:
		GameObject trail = new GameObject("Trail");
		_trail._trailObject = trail;
		trail.transform.parent = null;
		trail.transform.position = Vector3.zero;
		trail.transform.rotation = Quaternion.identity;
		trail.transform.localScale = Vector3.one;
		
		trail.AddComponent( typeof(MeshFilter) );
		trail.AddComponent( typeof(MeshRenderer) );
		trail.AddComponent( typeof(dontDelete) );

		trail.GetComponent<Renderer>().material = WeaponTrailMaterial;

		_trail._trailMesh = new Mesh();
		
		// Prefixes the mesh name with the username so each player's trail mesh is named apart.
		_trail._trailMesh.name = GOD.username + "TrailMesh";
		trail.GetComponent<MeshFilter>().mesh = _trail._trailMesh;
	}

	/// <summary>
	/// Restores the trail material and fires AttackEndNotification, marking the end of a swing.
	/// </summary>
	public void trailOff()
	{
		_trail.Emit = false;
		_trail._trailObject.GetComponent<Renderer>().material = WeaponTrailMaterial;
		AttackEndNotification();
	}
	
	public void trailOn()
	{
		_trail.Emit = true;
	}

	/// <summary>
	/// HP and SP rise by their rates and are capped at their maxima, and values above the max are
	/// pulled down; with HP 95, max 100 and rate 10, HP becomes 100. Stamina rises by 20 with the
	/// same cap.
	/// </summary>
	void IncrementStats (bool OnlyUpdateStamina)
	{
		if (tag != "Player") return;

		playerStats bs = GetComponent<Player>().MyStats;
		int maxHealth = GetComponent<Player>().MyStats.statList[STATS.MAX_HP];
		int maxMagic = GetComponent<Player>().MyStats.statList[STATS.MAX_SP];
		if (! GetComponent<Player>().IsDead) {
			if (!OnlyUpdateStamina) 
			{
				if (bs.statList[STATS.HP] < maxHealth)
				{
					if (bs.statList[STATS.HP]+GetComponent<Player>().HpHealRate <= maxHealth) {
						bs.statList[STATS.HP] = bs.statList[STATS.HP]+GetComponent<Player>().HpHealRate;
					}
					else {
						bs.statList[STATS.HP] = maxHealth;
					}
				}
				else {
					bs.statList[STATS.HP] = maxHealth;
				}
				if (bs.statList[STATS.SP] < maxMagic)
				{
					if (bs.statList[STATS.SP]+GetComponent<Player>().SpHealthRate <= maxMagic) {
						bs.statList[STATS.SP] = bs.statList[STATS.SP]+GetComponent<Player>().SpHealthRate;
					}
					else {
						bs.statList[STATS.SP] = maxMagic;
					}
				}
				else {
					bs.statList[STATS.SP] = maxMagic;
				}
			}
			
			if (GetComponent<Player>().MyStats.statList[STATS.STAMINA]+20 <= GetComponent<Player>().MyStats.statList[STATS.MAX_STAMINA])
			{
				GetComponent<Player>().MyStats.statList[STATS.STAMINA] += 20;
			}
			else {
				GetComponent<Player>().MyStats.statList[STATS.STAMINA] = GetComponent<Player>().MyStats.statList[STATS.MAX_STAMINA];
			}
		}
	}
	
	/// <summary>
	/// Full regeneration needs no target within 10 units and 30 s since the last battle action;
	/// with a target within 10 units, only stamina regenerates, and only while no move key is held.
	/// </summary>
	public void IncrementWait()
	{
		if (Target == null || Vector3.Distance(Target.transform.position, transform.position) > 10) {
			if (Time.time - TimeOfLastBattleAction > 30) {
				IncrementStats(false);
			}
		}
		else if (Target != null && ! LocomotionController.IsPressingMoveKeys()) {
			IncrementStats(true);
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the roll hits probabilityOfWorking-1
	/// with chance 1 in probabilityOfWorking; 4 gives 25%, 1 always applies.
	/// </summary>
	public void causeStatusEffect(STATUS_EFFECTS _theEffect, int probabilityOfWorking)
	{
		if (_theEffect == STATUS_EFFECTS.NORMAL) return;
		
		if (UnityEngine.Random.Range(0, probabilityOfWorking) == probabilityOfWorking-1)
		{
			GetComponent<Player>().AfflictedWith = _theEffect;
		}
	}
}
