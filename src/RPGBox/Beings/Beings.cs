/*
 * Defines the character model: an abstract Being holding level, experience, stats, factions,
 * inventory and quest data, with Monster and Player subclasses, a dictionary-backed Stats type and
 * a status-effect lookup table. Most Being property setters push a sync through
 * GOD.netController.SynchronizePlayer when the object is tagged Player. Experience enters through
 * the Exp setter, which levels up and carries the surplus forward. Player.LevelUp then has
 * playerStats.levelUp recompute required experience and job-weighted stats. Player damage,
 * experience and gold rewards travel between clients as Photon RPCs that act only on the matching
 * Player view, and OnPhotonSerializeView streams the name and stat list.
 */
using UnityEngine;
using System;
using RPGBox.Storage;
using RPGBox.Factions;
using RPGBox.Perks;
using RPGBox.Quests;
using System.Collections.Generic;

namespace RPGBox.Beings{
	/// <summary>
	/// Base for all characters; the photonView that Player's RPCs use comes from
	/// Photon.MonoBehaviour.
	/// </summary>
	public abstract class Being: Photon.MonoBehaviour{
		public string Name = string.Empty;
		public string Description = string.Empty;
		/// <summary>
		/// Backing field for Level; writing it directly skips the Player sync that the property
		/// performs.
		/// </summary>
		[SerializeField] public int level = 1;
		[SerializeField] public int exp = 0;
		/// <summary>
		/// Experience needed to level up. The Exp setter compares against it through ReqExp, and
		/// Player recalculates it in Start and on each level up.
		/// </summary>
		public    int reqExp = 1000;
		public    int DropExp = 100;
		public    int weakStaminaCost = 15;
		public    int strongStaminaCost = 50;
		/// <summary>
		/// Passed by ref into playerStats.levelUp, which overwrites it with the job-weighted heal
		/// rate.
		/// </summary>
		public    int HpHealRate = 10;
		public    int SpHealthRate = 10;
		public    bool isDead = false;
		public	  Perks.perkTree Perks = new Perks.perkTree();
		public	  Factions.factionRelationship factionAlignments = new factionRelationship();
		public 	  bool IsNpc = false;
		public	  bool IsInvulnerable = false;
		public    conversation voice = new conversation();		
		[SerializeField] public Stats myStats = new Stats();
		[SerializeField] public STATUS_EFFECTS afflictedWith = STATUS_EFFECTS.NOTHING;
		[SerializeField] public GENDER gender;
		[SerializeField] public RACE race = RACE.HUMAN;
		[SerializeField] public JOB job = JOB.BERSERKER;
		public    int PerkPoints = 1;
		
		public    Items.ELEMENTS InnateElement;
		public    Storage.Inventory MyInventory = new Inventory();
		public    List<quest> QuestLog = new List<quest>();

		/// <summary>
		/// Static, so kill counts are shared by every being and keyed by Name.
		/// </summary>
		public static Dictionary<string,int> BeingsKilled = new Dictionary<string, int>(){
			{"CatBat", 0},
			{"Reaper", 0},
			{"Player", 0},
			{"Goblin", 0}
		};
		/// <summary>
		/// LevelUp goes through this setter, so each level gained triggers a sync on a
		/// Player-tagged object.
		/// </summary>
		public int Level
		{
			get{return level;}
			set
			{
				level = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();

				}
			}
		}
		
		public int Exp
		{
			get{return exp;}
			set
			{
				// Example with ReqExp 1000 and 1200 assigned: 200 is kept and LevelUp runs, and
				// its Exp = 0 lands in the else branch. Then Exp = 200 re-enters the setter
				// against the new ReqExp, so a large gain can chain several level ups.
				if(value >= ReqExp){// LEVEL UP HERE 
					value -= ReqExp; // the surplus carries into the new level
					LevelUp();
					Exp = value;
				}else{
					exp = value;
				}
				// Runs after every assignment, including each nested one during a level up, so one
				// gain can save and sync a Player several times.
				if(this.gameObject.tag == "Player"){
					GOD.saveLvl();
					GOD.netController.SynchronizePlayer();
					
				}
			}
		}

		
		public int ReqExp
		{
			get{return reqExp;}
			set
			{reqExp = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}


		public bool IsDead
		{
			get{return isDead;}
			set
			{isDead = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}

		public int WeakStaminaCost
		{
			get{return weakStaminaCost;}
			set
			{weakStaminaCost = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}

		public int StrongStaminaCost
		{
			get{return strongStaminaCost;}
			set
			{strongStaminaCost = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}

		public Stats MyStats
		{
			get{return myStats;}
			set
			{myStats = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
			}
		
			/// <summary>
			/// Unlike the other setters here, this one stores the value without a Player sync.
			/// </summary>
			public STATUS_EFFECTS AfflictedWith
		{
			get{return afflictedWith;}
			set
			{afflictedWith = value;}
		}

		public GENDER Gender
		{
			get{return gender;}
			set
			{gender = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}

		public RACE Race
		{
			get{return race;}
			set
			{
				race = value;
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}

		public JOB Job
		{
			get{return job;}
			set
			{job = value; 
				if(this.gameObject.tag == "Player"){
					GOD.netController.SynchronizePlayer();
					
				}}
		}


		/// <summary>
		/// Level is raised before Exp is reset, so an override that calls base first already sees
		/// the new level.
		/// </summary>
		public virtual void LevelUp(){

			Level = Level+1;
			Exp = 0;
		}
		
		public void Die()
		{
			// Name must already be a key in BeingsKilled, because the indexer's read throws
			// KeyNotFoundException for a missing key.
			BeingsKilled[Name]++;
		}

		public virtual void Sleep(){
		}

		public virtual void Attack(){
		}

		public virtual void Attack(Being t){
		}

		public virtual void Attack(Items.Item t){
		}

		/// <summary>
		/// The base does nothing; Player overrides it with the evasion and defense rules.
		/// </summary>
		public virtual void TakeDamage(int damage, int accuracy, bool isMagic){
		}

		public virtual void AddExp(bool inParty, int level, MONSTER_RANK rank){
		}
	}

	/// <summary>
	/// Serializable wrapper around a STATS-to-int dictionary. Every constructor fills the same 21
	/// keys, which later code reads and writes without checking.
	/// </summary>
	[System.Serializable]
	[AdvancedInspector.AdvancedInspector]
	public class Stats{

		[AdvancedInspector.Inspect]
		public StatDictionary statList;

		/// <summary>
		/// Defaults are 100 for the HP, SP and stamina pairs and 0 for every other stat.
		/// </summary>
		public Stats(){

			statList  = new StatDictionary();
			statList.Add(STATS.MAX_HP, 100);
			statList.Add(STATS.HP, 100);
			statList.Add(STATS.MAX_SP, 100);
			statList.Add(STATS.SP, 100);
			statList.Add(STATS.MAX_STAMINA, 100);
			statList.Add(STATS.STAMINA, 100);
			statList.Add(STATS.DEXTERITY, 0);
			statList.Add(STATS.PHYSICAL_ATTACK, 0);
			statList.Add(STATS.PHYSICAL_DEFENSE, 0);
			statList.Add(STATS.PHYSICAL_ACCURACY, 0);
			statList.Add(STATS.PHYSICAL_EVASION, 0);
			statList.Add(STATS.MAGIC_ATTACK, 0);
			statList.Add(STATS.MAGIC_DEFENSE, 0);
			statList.Add(STATS.MAGIC_ACCURACY, 0);
			statList.Add(STATS.MAGIC_EVASION, 0);
			statList.Add(STATS.FIRE_AFFINITY, 0);
			statList.Add(STATS.WATER_AFFINITY, 0);
			statList.Add(STATS.THUNDER_AFFINITY, 0);
			statList.Add(STATS.WOOD_AFFINITY, 0);
			statList.Add(STATS.DARKNESS_AFFINITY, 0);
			statList.Add(STATS.EARTH_AFFINITY, 0);
		
			
		}

		/// <summary>
		/// The list that results holds the given HP and SP values, with stamina at 100 and every
		/// other stat at 0.
		/// </summary>
		public Stats(int hp, int maxHp, int sp, int maxSp){
			
			statList  = new StatDictionary();
			statList.Add(STATS.MAX_HP, 100);
			statList.Add(STATS.HP, 100);
			statList.Add(STATS.MAX_SP, 100);
			statList.Add(STATS.SP, 100);
			statList.Add(STATS.MAX_STAMINA, 100);
			statList.Add(STATS.STAMINA, 100);
			statList.Add(STATS.DEXTERITY, 0);
			statList.Add(STATS.PHYSICAL_ATTACK, 0);
			statList.Add(STATS.PHYSICAL_DEFENSE, 0);
			statList.Add(STATS.PHYSICAL_ACCURACY, 0);
			statList.Add(STATS.PHYSICAL_EVASION, 0);
			statList.Add(STATS.MAGIC_ATTACK, 0);
			statList.Add(STATS.MAGIC_DEFENSE, 0);
			statList.Add(STATS.MAGIC_ACCURACY, 0);
			statList.Add(STATS.MAGIC_EVASION, 0);
			statList.Add(STATS.FIRE_AFFINITY, 0);
			statList.Add(STATS.WATER_AFFINITY, 0);
			statList.Add(STATS.THUNDER_AFFINITY, 0);
			statList.Add(STATS.WOOD_AFFINITY, 0);
			statList.Add(STATS.DARKNESS_AFFINITY, 0);
			statList.Add(STATS.EARTH_AFFINITY, 0);

			// Eg: Monster HP Stat is Here
			statList  = new StatDictionary();
			statList.Add(STATS.MAX_HP, maxHp);
			statList.Add(STATS.HP, hp);
			statList.Add(STATS.MAX_SP, maxSp);
			statList.Add(STATS.SP, sp);
			statList.Add(STATS.MAX_STAMINA, 100);
			statList.Add(STATS.STAMINA, 100);
			statList.Add(STATS.DEXTERITY, 0);
			statList.Add(STATS.PHYSICAL_ATTACK, 0);
			statList.Add(STATS.PHYSICAL_DEFENSE, 0);
			statList.Add(STATS.PHYSICAL_ACCURACY, 0);
			statList.Add(STATS.PHYSICAL_EVASION, 0);
			statList.Add(STATS.MAGIC_ATTACK, 0);
			statList.Add(STATS.MAGIC_DEFENSE, 0);
			statList.Add(STATS.MAGIC_ACCURACY, 0);
			statList.Add(STATS.MAGIC_EVASION, 0);
			statList.Add(STATS.FIRE_AFFINITY, 0);
			statList.Add(STATS.WATER_AFFINITY, 0);
			statList.Add(STATS.THUNDER_AFFINITY, 0);
			statList.Add(STATS.WOOD_AFFINITY, 0);
			statList.Add(STATS.DARKNESS_AFFINITY, 0);
			statList.Add(STATS.EARTH_AFFINITY, 0);
			
			
		}
		/// <summary>
		/// Starts from the defaults and then overwrites one stat. For example, (STATS.DEXTERITY, 5)
		/// gives 5 dexterity with everything else at its default.
		/// </summary>
		public Stats(STATS _stat, int _amount) : this(){
			statList[_stat] = _amount;
		}


		/// <summary>
		/// Gives the generic UDictionary a concrete, [Serializable] type to use for the stat list.
		/// </summary>
		[Serializable]
		public class StatDictionary : AdvancedInspector.UDictionary<STATS, int> { 
			public StatDictionary() : base() { }
		}
	}
	
	public class StatusEffect{
		/// <summary>
		/// Maps each status effect to its handler, so callers look up an effect and invoke the
		/// Action.
		/// </summary>
		public static Dictionary<STATUS_EFFECTS, Action> StatusEffectResponses = new Dictionary<STATUS_EFFECTS, System.Action>(){
			{STATUS_EFFECTS.NOTHING, Nothing},
			{STATUS_EFFECTS.BERSERK, Berserk},
			{STATUS_EFFECTS.BLIND, Blind},
			{STATUS_EFFECTS.BURN, Burn},
			{STATUS_EFFECTS.CHARM, Charm},
			{STATUS_EFFECTS.CONFUSED, Confusion},
			{STATUS_EFFECTS.CURSE, Curse},
			{STATUS_EFFECTS.DECOVER, Decover},
			{STATUS_EFFECTS.FEAR, Fear},
			{STATUS_EFFECTS.FROZEN, Frozen},
			{STATUS_EFFECTS.IMMORTAL, Immortal},
			{STATUS_EFFECTS.INSTANT_DEATH, InstantDeath},
			{STATUS_EFFECTS.OBLITERATION, Obliteration},
			{STATUS_EFFECTS.PARALYSIS, Paralysis},
			{STATUS_EFFECTS.PETRIFIED, Petrified},
			{STATUS_EFFECTS.POISON, Poison},
			{STATUS_EFFECTS.SILENCE, Silence},
			{STATUS_EFFECTS.SLEEP, Sleep},
			{STATUS_EFFECTS.SLOW, Slow},
			{STATUS_EFFECTS.STOP, Stop},
			{STATUS_EFFECTS.TRANSFORM, Transform},
			{STATUS_EFFECTS.ZOMBIFIED, Zombified}
		};

		private static void Nothing(){

		}
		
		private static void Berserk(){
			
		}
		
		private static void Blind(){
			
		}
		
		private static void Burn(){
			
		}
		
		private static void Charm(){
			
		}

		private static void Confusion(){
			
		}
		
		private static void Curse(){
			
		}

		private static void Decover(){
			
		}

		private static void Fear(){
			
		}

		private static void Frozen(){
			
		}

		private static void Immortal(){
			
		}

		private static void InstantDeath(){
			
		}

		private static void Obliteration(){
			
		}

		private static void Paralysis(){
			
		}

		private static void Petrified(){
			
		}

		private static void Poison(){
			
		}

		private static void Silence(){
			
		}

		private static void Sleep(){
			
		}

		private static void Slow(){
			
		}

		private static void Stop(){
			
		}

		private static void Transform(){
			
		}

		private static void Zombified(){
			
		}
	}
	
	/// <summary>
	/// The constructor sets faction ratings on the -1 to +1 scale: fully against Human, fully for
	/// Monster and negative toward the rest.
	/// </summary>
	public class Monster : Being{
		public MONSTER_RANK Rank;
		public Monster(){
			factionAlignments.Human.rating = -1.0;
			factionAlignments.Elf.rating = -0.8;
			factionAlignments.Monster.rating = 1.0;
			factionAlignments.GOD.rating = -0.5;
			factionAlignments.Beast.rating = -0.7;
		}

		/// <summary>
		/// Chains to this() so the faction ratings are set before the given identity and stats.
		/// Race and Job go through the syncing setters.
		/// </summary>
		public Monster(string name, string description, playerStats pStats, int mHealth, int mMP, RACE race, JOB job):this(){
			this.Name = name;
			this.Description = description;
			this.MyStats = pStats;
			this.Race = race;
			this.Job = job;	
		}
		public override void LevelUp(){
			base.LevelUp();
		}
		public override void Sleep(){}
		public override void Attack(){}
		public override void Attack (Being t){}
		public override void Attack (Items.Item t){}
	}

	/// <summary>
	/// The networked character: it overrides combat and levelling and exposes Photon RPCs that act
	/// only on the matching view.
	/// </summary>
	public class Player : Being{
		/// <summary>
		/// Hides Being.MyStats. Code in Player uses this playerStats instance, while code typed as
		/// Being sees the base myStats field.
		/// </summary>
		public playerStats MyStats = new playerStats();
		public Player(){
		}

		/// <summary>
		/// Unity calls this once before the first frame. CalculateRequiredExp reads MyStats' growth
		/// settings, and Recover fills HP, SP and stamina to their maxima.
		/// </summary>
		public void Start(){
			factionAlignments.Human.rating = 1.0;
			factionAlignments.Elf.rating = 0.8;
			factionAlignments.Monster.rating = -1.0;
			factionAlignments.GOD.rating = 0.0;
			factionAlignments.Beast.rating = 0.7;

			CalculateRequiredExp();
			MyStats.Recover();
		}

		/// <summary>
		/// Assigns identity and stats on an existing component. MyStats here is Player's
		/// playerStats field, and Race and Job use the syncing setters.
		/// </summary>
		public void Set(string name, string description, playerStats pStats, int mHealth, int mMP, RACE race, JOB job){
			this.Name = name;
			this.Description = description;
			this.MyStats = pStats;
			this.Race = race;
			this.Job = job;	
		}
		/// <summary>
		/// base.LevelUp runs first, so Level is already incremented when levelUp recomputes ReqExp
		/// and stats; HpHealRate is overwritten through ref.
		/// </summary>
		public override void LevelUp(){
			base.LevelUp();
			MyStats.levelUp(Level, ref HpHealRate);
		}
		public override void Sleep(){}
		public override void Attack(){}
		public override void Attack (Being t){}
		public override void Attack (Items.Item t){}

		public override void TakeDamage(int damage, int accuracy, bool isMagic){
			if(!IsInvulnerable){
				if(!isMagic){
					// A physical hit rolls [0, accuracy) against [0, evasion), and a higher attack
					// roll deals full damage. Otherwise damage drops by the evasion roll's margin
					// over accuracy: damage 30, accuracy 10 and evasion roll 25 remove 30-15 = 15
					// HP.
					int critical = UnityEngine.Random.Range(0, accuracy);
					int ability = UnityEngine.Random.Range(0, MyStats.statList[STATS.PHYSICAL_EVASION]);
					if(critical > ability){
						// HP is floored at 0 in every damaging branch.
						if(MyStats.statList[STATS.HP] - damage > 0){
							MyStats.statList[STATS.HP] = MyStats.statList[STATS.HP]-(damage);
						}else{
							MyStats.statList[STATS.HP] = 0;
						}
					}else{
						if(MyStats.statList[STATS.HP] - (damage-Math.Max(0, ability-accuracy)) > 0){
							MyStats.statList[STATS.HP] = MyStats.statList[STATS.HP]-(damage-Math.Max(0, ability-accuracy));
						}else{
							MyStats.statList[STATS.HP] = 0;
						}
					}
				}else{
					// Magic hurts only when damage exceeds magic defense; otherwise HP keeps its
					// value.
					if(MyStats.statList[STATS.MAGIC_DEFENSE] < damage){
						int critical = UnityEngine.Random.Range(0, accuracy);
						int ability = UnityEngine.Random.Range(0, MyStats.statList[STATS.MAGIC_EVASION]);
						if(critical > ability){
							// A winning roll doubles damage before subtracting defense, so damage
							// 20 against defense 5 takes 35 HP.
							if(MyStats.statList[STATS.HP] - ((damage*2)-MyStats.statList[STATS.MAGIC_DEFENSE]) > 0){
								MyStats.statList[STATS.HP] = MyStats.statList[STATS.HP]-((damage*2)-MyStats.statList[STATS.MAGIC_DEFENSE]);
							}else{
								MyStats.statList[STATS.HP] = 0;
							}
						}else{
							// A losing roll subtracts both the evasion margin and magic defense
							// from the undoubled damage.
							if(MyStats.statList[STATS.HP] - (damage-Math.Max(0, ability-accuracy)-MyStats.statList[STATS.MAGIC_DEFENSE]) > 0){
								MyStats.statList[STATS.HP] = MyStats.statList[STATS.HP]-(damage-Math.Max(0, ability-accuracy)-MyStats.statList[STATS.MAGIC_DEFENSE]);
							}else{
								MyStats.statList[STATS.HP] = 0;
							}
						}
					}else{
						MyStats.statList[STATS.HP] = MyStats.statList[STATS.HP];
					}
					
				}
			}

		}

		public override void AddExp(bool inParty, int level, MONSTER_RANK rank){
			// Exp = BaseExp * TargetLevel^2 * MonsterRank / (3 * PlayerLevel)
			// The lower your Player level, the higher amount of Exp you will gain as a bonus
			int expGain = MyStats.baseExp * (int)Mathf.Pow(level, 2.0f) * ((int)rank+1) / (3 * Level);
			// Within three levels of the target and above level 3, this formula replaces the first
			// one. Level 9 against 10 with rank value 1 gives (int)(500*(3+1/27)) = 1518.
			if(Level >= level - 3 && Level <= level +3 && Level > 3){
				expGain = (int)(MyStats.baseExp * ((int)rank+1) * (Level/3f + 1f/(3 * Level)));
			}
			// The bonus of 70 is added on top of whichever formula applied.
			if(Level <= 3){
				expGain += 70;
			}
			// In a party the gain is halved with integer division, so 3333 becomes 1666; the Exp
			// setter handles any level ups.
			if(!inParty){
				Exp += expGain;
			}else{
				Exp += expGain/2;
			}
		}

		/// <summary>
		/// For example, Level 3 with the default growth rate 2 and baseExp 250 gives 9*250 = 2250.
		/// </summary>
		public void CalculateRequiredExp(){
			ReqExp = (int)Mathf.Pow(Level, MyStats.expGrowthRate) * MyStats.baseExp;
		}

		public void MakeInvincible(){
			IsInvulnerable = true;
		}
		public void RevokeInvicibility(){
			IsInvulnerable = false;
		}

		/// <summary>
		/// Damage scales with the whole units dropped below height: MAX_HP 100, height 12 and y 9.5
		/// give 20*2 = 40, and a drop under one unit gives 0. Int32.MaxValue accuracy spreads the
		/// hit roll over the full int range, so it rarely loses to evasion.
		/// </summary>
		public void TakeFallDamage(float height){
			Vector3 myPos = transform.position;
			if(myPos.y < height){
				TakeDamage((MyStats.statList[STATS.MAX_HP]/5)*(int)(height-transform.position.y), Int32.MaxValue, false);
			}
		}
		/// <summary>
		/// Photon calls this to stream state, so writer and reader must handle the same values in
		/// the same order. Stats are indexed by casting i to STATS, which requires the enum values
		/// to run from 0 to Count-1.
		/// </summary>
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
			if(stream.isWriting){
				stream.SendNext(Name);
				for(int i=0; i< this.GetComponent<Player>().MyStats.statList.Count; i++){
					stream.SendNext(this.GetComponent<Player>().MyStats.statList[(STATS)i]);
				}
			}else{
				string netName =  (string)stream.ReceiveNext();
				for(int i=0; i< this.GetComponent<Player>().MyStats.statList.Count; i++){
					this.GetComponent<Player>().MyStats.statList[(STATS)i] =  (int)stream.ReceiveNext();
				}
				if(netName != this.GetComponent<Player>().Name){
					this.GetComponent<Player>().Name = netName;
				}
			}
		}

		public void SendTakeDamage(int damage, string myName, int push, int curEffect, int probability, int accuracy){
			// Reaches this view's copies on every other client, and the view id lets
			// NetworkTakeDamage confirm the target.
			photonView.RPC("NetworkTakeDamage", PhotonTargets.Others, new object[]{damage, photonView.viewID, myName, push, curEffect, probability, accuracy});
		}

		[RPC]
		void NetworkTakeDamage(int amount, int myID, string senderName, int push, int curEffect, int probability, int accuracy){
			// Acts only on the copy whose view id matches and whose object is tagged Player.
			if(myID == photonView.viewID && tag == "Player"){
				this.GetComponent<CombatController>().causeStatusEffect((STATUS_EFFECTS)curEffect, probability);
				// Defense reduction comes first. The lethality check uses the reduced value, and
				// TakeDamage then applies evasion to it as well.
				int finalDamage = MyStats.calculateDamageAfterDefense(amount);
				if(MyStats.statList[STATS.HP] - finalDamage <= 0){
					// On a lethal hit while IsDead is false, the killer found by sender name is
					// asked to broadcast a gold reward scaled by this player's Level.
					if(!IsDead){
						GameObject killer = GOD.FindPlayer(senderName);
						if(killer != null){
							killer.GetComponent<Player>().SendStats(senderName, Level);
						}
						MyStats.statList[STATS.HP] = 0;
					}
				}else{
						// A non-lethal hit pushes the player backward along its facing by push.
						GetComponent<CharacterController>().SimpleMove(-transform.forward *push);
						TakeDamage(finalDamage, accuracy, false);
				}
			}
		}

		public void SendExp(int amount){
			photonView.RPC("NetworkSendExp", PhotonTargets.Others, new object[]{photonView.viewID, amount});
		}

		[RPC]
		void NetworkSendExp(int myID, int amount){
			if(photonView.viewID == myID  && tag == "Player"){
				Exp+= amount;

			}
		}

		public void SendStats(string senderName, int lvl){
			photonView.RPC("NetworkSendStats", PhotonTargets.Others, new object[] {senderName, lvl});
		}

		[RPC]
		void NetworkSendStats(string senderName, int targetsLevel){
			// Every client receives this, but only the Player whose Name equals senderName gains
			// gold: a random amount from 50 up to, but not including, targetsLevel*1000.
			if(senderName == Name && tag == "Player"){
				MyInventory.Gold+=UnityEngine.Random.Range(50, targetsLevel*1000);
			}
		}

		[RPC]
		public void HealMe(int amount, int myID){
			// Adds amount to current HP on the matching Player view.
			if(myID == photonView.viewID && tag == "Player"){
				MyStats.statList[STATS.HP]+=amount;
			}
		}

	}
	/// <summary>
	/// A Player's stat block, with experience-curve settings and job-weighted stat growth on level
	/// up.
	/// </summary>
	public class playerStats : Stats, iCanLevel{
		
		
		/// <summary>
		/// Per-level multiplier for stat growth, so calculateNetStatGain returns level*5.
		/// </summary>
		private double pConstantValue = 5.00f;
		
		public int expGrowthRate = 2;
		public int baseExp = 250;
		
		public playerStats() : base(){			
		}
	
		
		/// <summary>
		/// Requires a Player in the scene whose MyStats is this instance, because Array.Find
		/// returns null when none matches. It sets ReqExp (level 4 gives 16*250 = 4000), adds a
		/// perk point, assigns job-weighted stats, refills, then raises each affinity by 1.
		/// </summary>
		public void levelUp(int level, ref int healRate){
			Player player = Array.Find(UnityEngine.Object.FindObjectsOfType<Player>(), p => p.MyStats == this);
			player.ReqExp = (int)Mathf.Pow(level, expGrowthRate) * baseExp;
			player.PerkPoints+=1;
			//		0		1		2		3		4		5		6		7		8		9		10		11
			//  0	mSP		mHP		maeva	maacc	mdef	matt	pheva	phacc	pdef	pAtt	HpRate
			if(player.Job == JOB.KNIGHT){
				
				// Each weight is multiplied by Level*5 and the product replaces the stat. A Knight
				// at level 4 gets MAX_SP 5*20 = 100, MAX_HP 6*20 = 120 and heal rate 4*20 = 80.
				allocateStats(player.Level, 
				              5, 
				              6, 
				              1, 
				              9, 
				              7, 
				              8, 
				              2, 
				              3, 
				              11, 
				              10, 
				              4, 
				              ref healRate);
				
			}else if(player.Job == JOB.WAVEMASTER){
				allocateStats(player.Level,
				              9,
				              6,
				              7,
				              8,
				              10,
				              11,
				              2,
				              3,
				              1,
				              4,
				              5,
				              ref healRate);
				
			}else if(player.Job == JOB.LANCER){
				allocateStats(player.Level,
				              2,
				              5,
				              9,
				              7,
				              1,
				              4,
				              11,
				              10,
				              6,
				              8,
				              3,
				              ref healRate);
				
			}else if(player.Job == JOB.BLADEMASTER){
				allocateStats(player.Level,
				              10,
				              11,
				              4,
				              1,
				              3,
				              6,
				              7,
				              2,
				              5,
				              8,
				              9,
				              ref healRate);
				
			}else if(player.Job == JOB.BERSERKER){
				allocateStats(player.Level,
				              7,
				              8,
				              2,
				              6,
				              3,
				              1,
				              4,
				              9,
				              10,
				              11,
				              5,
				              ref healRate);
				
			}else if(player.Job == JOB.RUNECASTER){
				allocateStats(player.Level,
				              11,
				              5,
				              7,
				              8,
				              6,
				              10,
				              4,
				              2,
				              3,
				              1,
				              9,
				              ref healRate);
				
			}else if(player.Job == JOB.THIEF){
				allocateStats(player.Level,
				              3,
				              8,
				              6,
				              4,
				              5,
				              7,
				              11,
				              9,
				              1,
				              10,
				              2,
				              ref healRate);
				
			}
			// Refills after the new maxima are set, so current HP, SP and stamina match them. A
			// job with no branch keeps its stats but is still refilled.
			Recover();
			
			// Stat gains that should happen regardless of job
			statList[STATS.DARKNESS_AFFINITY]+=1;
			statList[STATS.EARTH_AFFINITY]+=1;
			statList[STATS.FIRE_AFFINITY]+=1;
			statList[STATS.THUNDER_AFFINITY]+=1;
			statList[STATS.WATER_AFFINITY]+=1;
			statList[STATS.WOOD_AFFINITY]+=1;
		}
		private void allocateStats(int level, 
		                           int mSP, 
		                           int mHP, 
		                           int maEvasion, 
		                           int maAccuracy, 
		                           int maDefense, 
		                           int maAttack, 
		                           int phEvasion, 
		                           int phAccuracy, 
		                           int phDefense, 
		                           int phAttack, 
		                           int hRate,
		                           ref int healRate
		                           ){
			// Values are assigned rather than added, so each level's stats come only from the
			// weights and the current level.
			statList[STATS.MAX_SP] = calculateGain(mSP, calculateNetStatGain(level));
			statList[STATS.MAX_HP] = calculateGain(mHP, calculateNetStatGain(level));
			statList[STATS.MAGIC_EVASION] = calculateGain(maEvasion, calculateNetStatGain(level));
			statList[STATS.MAGIC_ACCURACY] = calculateGain(maAccuracy, calculateNetStatGain(level));
			statList[STATS.MAGIC_DEFENSE] = calculateGain(maDefense, calculateNetStatGain(level));
			statList[STATS.MAGIC_ATTACK] = calculateGain(maAttack, calculateNetStatGain(level));
			statList[STATS.PHYSICAL_EVASION] = calculateGain(phEvasion, calculateNetStatGain(level));
			statList[STATS.PHYSICAL_ACCURACY] = calculateGain(phAccuracy, calculateNetStatGain(level));
			statList[STATS.PHYSICAL_DEFENSE] = calculateGain(phDefense, calculateNetStatGain(level));
			statList[STATS.PHYSICAL_ATTACK] = calculateGain(phAttack, calculateNetStatGain(level));
			healRate = calculateGain(hRate, calculateNetStatGain(level));
		}
		private double calculateNetStatGain(int level){
			return level * pConstantValue;
		}
		private int calculateGain(int position, double netStatGain){
			return (int)(position * netStatGain);
		}
		
		public int calculateDamageAfterDefense(int initialDamage){
			// Range(1, 1000) yields 1 to 999, so one roll in 999 ignores defense entirely.
			int canBeBreached = UnityEngine.Random.Range(1, 1000);
			if(canBeBreached == 1){return initialDamage;}
			// Otherwise damage is divided by a random value from 2 up to, but excluding,
			// PHYSICAL_DEFENSE, and then 1 is added: 100 damage with a divisor of 4 gives 26.
			return initialDamage/UnityEngine.Random.Range(2, statList[STATS.PHYSICAL_DEFENSE])+1;
		}
		
		public void Recover(){
			// Sets current HP, SP and stamina to their maxima.
			statList[STATS.HP]=statList[STATS.MAX_HP];
			statList[STATS.SP]=statList[STATS.MAX_SP];
			statList[STATS.STAMINA]=statList[STATS.MAX_STAMINA];
		}
	}
}
