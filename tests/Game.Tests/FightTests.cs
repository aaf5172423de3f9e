// Fighting behind the gate — the field's monster gate, targeting, melee and spells,
// the monster's damage, death and rewards, the player's death and revival, and the rules they rest on.
using System;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using RPGBox.Items;
using RPGBox.Magic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test makes its own account and peers, so names never clash between tests sharing one
    /// server.
    /// </summary>
    public class FightTests : IDisposable
    {
        public void Dispose()
        {
            // The server keeps a room's monsters while anyone is in it: this test's go, as a death sends them.
            if (GOD.netController != null && GOD.mainPlayer != null)
            {
                // Only monsters already registered with the server have an id to destroy. Others
                // are skipped, not sent with null.
                foreach (var e in UnityEngine.Object.FindObjectsOfType<EnemyController>())
                    if (e.getID() != null) GOD.netController.DestroyMonster(e.getID());
                // Up to 2 seconds for the destroy messages to come back and remove the local
                // objects before disconnecting.
                World.Until(() => UnityEngine.Object.FindObjectsOfType<EnemyController>().Length == 0, 2);
            }
            // The disconnect comes after the monster cleanup, which needs a live connection to
            // send its requests.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>Enters the world as a berserker of <paramref name="level"/> with the sword in hand,
        /// then goes to the field, where fighting is allowed.</summary>
        static GameObject EnterField(string name, int level = 2, int exp = 0, bool field = true)
        {
            var account = World.Server.Store.Create(name, "secret1");
            // The stat and inventory edits happen under a lock on the store object, so any code
            // locking the same object sees all of them or none.
            lock (World.Server.Store)
            {
                account.Stats[Account.Level] = level;
                account.Stats[Account.Exp] = exp;
                account.Stats[Account.Job] = (int)JOB.BERSERKER;
                account.Inventory[-2] = new[] { 0, 1, 1, -2, 1, 0, 0 };
            }
            var player = World.EnterWorld(name);
            // Level, equipped weapon and the sword's DamageCollision all arrive after the spawn,
            // and every swing test depends on them, so the test waits for all three.
            Assert.True(World.Until(() => Me.Level == level && Me.MyInventory.IsWeaponEquipped()
                && player.GetComponentInChildren<DamageCollision>() != null), "stats or sword never loaded");
            // field false leaves the player in the root town, where the tests show no swing is
            // allowed.
            if (field) ToField();
            return GOD.mainPlayer;
        }

        /// <summary>Warps to the field through the town's gate, with a new player's keywords.</summary>
        static void ToField()
        {
            ObjectTests.WarpThroughGate(Scenes.FieldLevel, 1, 1, 1);
            // The CharacterController is enabled again only once the warp has finished, so no
            // later step moves the player mid-warp.
            Assert.True(World.Until(() => GOD.mainPlayer.GetComponent<CharacterController>().enabled));
        }

        /// <summary>
        /// Looked up on each use, because the warp loads a new scene and with it a new gate object.
        /// </summary>
        static GameObject Gate => monsterSpawn.FindGate(Scenes.MonsterGateId);

        /// <summary>Walks to the gate (within its spawn distance) and waits for the monster with its server stats.</summary>
        static EnemyController MeetMonster()
        {
            // Four units along x puts the player within the gate's spawn distance, unlike the
            // field's spawn point.
            GOD.mainPlayer.transform.position = Gate.transform.position + new Vector3(4f, 0f, 0f);
            EnemyController enemy = null;
            // The enemy object can exist before its stats arrive, so the wait is for its MAX_HP of
            // 200, not just for the object.
            Assert.True(World.Until(() => (enemy = UnityEngine.Object.FindObjectOfType<EnemyController>()) != null
                && enemy.MonsterInformation.MyStats.statList[STATS.MAX_HP] == 200), "no monster came");
            return enemy;
        }

        /// <summary>
        /// Assertion messages treat a change in this value as the server's answer to a hit, so
        /// tests poll it rather than reading it once.
        /// </summary>
        static int ServerHp(EnemyController enemy) => enemy.MonsterInformation.MyStats.statList[STATS.HP];

        /// <summary>A swing of the sword (Mouse0) that touches the monster once the attack has started.</summary>
        static void Hit(EnemyController enemy)
        {
            // The touch comes 0.2 s after the key because a touch before any swing does nothing.
            // The trailing 0.9 s lets the swing end, so the next Hit starts a fresh one.
            World.Run("key Mouse0", "wait 0.2", "touch " + enemy.name + " Rusty Sword", "wait 0.9");
        }

        [Fact]
        public void WalkingToTheGateSpawnsOneMonsterForEveryoneThatChasesThePlayer()
        {
            EnterField("f6");
            using (var bob = new Peer("f6bob"))
            {
                // At the field's spawn point, 15 from the gate, nothing comes; within 10 of it, the monster does.
                World.Run("wait 1");
                Assert.Null(UnityEngine.Object.FindObjectOfType<EnemyController>());
                var enemy = MeetMonster();
                var id = enemy.getID().Id;
                // The monster's object name is "Goblin" plus the gate id. The kill count uses only
                // "Goblin".
                Assert.Equal("Goblin" + Scenes.MonsterGateId, enemy.name);
                Assert.Same(enemy.gameObject, Gate.GetComponent<monsterSpawn>().ActiveEnemy);
                // The monster is shared as an MMO item under the same id, so the second client
                // sees it after pumping its events.
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return ((MMORoom)bob.Sfs.LastJoinedRoom).GetMMOItem(id) != null; }));

                // Staying near the gate spawns no second one; the monster closes in on the player.
                World.Run("wait 1");
                Assert.Single(UnityEngine.Object.FindObjectsOfType<EnemyController>());
                // From 10 units away, after one second it is under 8, so it has moved toward the
                // player.
                GOD.mainPlayer.transform.position = enemy.transform.position + new Vector3(10f, 0f, 0f);
                World.Run("wait 1");
                Assert.True(Vector3.Distance(enemy.transform.position, GOD.mainPlayer.transform.position) < 8f);

                // Another field picked in the warp menu stills it; its own field picked again wakes it.
                int field = GOD.warpHolder.CurrentLocation;
                // CurrentLocation -1 stands for a location other than this field. The 1.2 s wait
                // lets the monster notice before the player moves.
                Commands.InFrame(() => GOD.warpHolder.CurrentLocation = -1);
                World.Run("wait 1.2");
                GOD.mainPlayer.transform.position = enemy.transform.position + new Vector3(0f, 0f, 10f);
                World.Run("wait 1");
                // Still more than 9 from a player placed 10 away, so it stayed still.
                Assert.True(Vector3.Distance(enemy.transform.position, GOD.mainPlayer.transform.position) > 9f);
                Commands.InFrame(() => GOD.warpHolder.CurrentLocation = field);
                World.Run("wait 2");
                // With the field's own location back, it closes to under 8 again within 2 seconds.
                Assert.True(Vector3.Distance(enemy.transform.position, GOD.mainPlayer.transform.position) < 8f);
            }
        }

        [Fact]
        public void TheTargetKeyPicksTheNearestLiveMonsterShowsItsHealthAndTheStance()
        {
            EnterField("f1");
            var enemy = MeetMonster();
            var cg = GOD.guiHolder;
            // At 30 units the monster is outside any fighting reach, yet Mouse2 still targets it
            // as the nearest live one.
            GOD.mainPlayer.transform.position = enemy.transform.position + new Vector3(30f, 0f, 0f);

            World.Run("key Mouse2");
            Assert.Equal(enemy.gameObject, CombatController.Target);
            Assert.Equal(enemy.name, cg.enemyHealth.GetComponent<UILabel>().text);
            Assert.True(cg.enemyHealth.transform.parent.GetComponent<UIPanel>().enabled);
            // The health label follows the monster's Center transform, not its root.
            Assert.Same(enemy.Center, cg.enemyHealth.GetComponent<UIFollowTarget>().target);

            // Within reach the player takes the battle stance; half the health halves the bar.
            GOD.mainPlayer.transform.position = enemy.transform.position + new Vector3(2f, 0f, 0f);
            // HP 100 of MAX_HP 200 must give a bar exactly half of enemyHealthBarWidth.
            enemy.MonsterInformation.MyStats.statList[STATS.HP] = 100;
            var anim = GOD.mainPlayer.GetComponentInChildren<Animator>();
            // idleSpeed 1 marks the battle stance, taken only within reach: 2 units here.
            Assert.True(World.Until(() => anim.GetFloat("idleSpeed") == 1f, 2));
            Assert.Equal(cg.enemyHealthBarWidth / 2, cg.enemyHealthBar.width);

            // Pressing the target key again with a target set clears it instead of picking anew.
            World.Run("key Mouse2");
            Assert.Null(CombatController.Target);
            Assert.True(World.Until(() => anim.GetFloat("idleSpeed") == 0f, 2));
            Assert.False(cg.enemyHealth.transform.parent.GetComponent<UIPanel>().enabled);
        }

        [Fact]
        public void ASwingThatTouchesTheMonsterHurtsItAndShowsAFadingNumber()
        {
            EnterField("f3");
            var enemy = MeetMonster();
            var trail = GOD.mainPlayer.GetComponent<CombatController>()._trail;
            // The trail mesh name carries the player's name, and its object is still alive after
            // the warp.
            Assert.True(trail._trailObject != null && trail._trailMesh.name == "f3TrailMesh");   // kept across the warp
            var stamina = Me.MyStats.statList[STATS.STAMINA];
            int attack = Me.MyStats.statList[STATS.PHYSICAL_ATTACK];

            // A touch before any swing does nothing; a swing costs stamina and plays the first attack.
            World.Run("touch " + enemy.name + " Rusty Sword", "wait 0.3");
            Assert.Equal(200, ServerHp(enemy));
            World.Run("key Mouse0");
            Assert.True(GOD.mainPlayer.GetComponent<AnimationController>().GetBaseState().IsName("Base Layer.atk1"));
            // A normal swing costs 15 stamina and starts in the atk1 state.
            Assert.Equal(stamina - 15, Me.MyStats.statList[STATS.STAMINA]);
            World.Run("wait 0.2", "touch " + enemy.name + " Rusty Sword");
            var sword = GOD.mainPlayer.GetComponentInChildren<DamageCollision>();
            // A second trigger message while the sword is still inside the monster must not count
            // as a second hit in the same swing.
            Commands.InFrame(() => sword.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>()));   // still inside: one hit a swing

            // The monster loses exactly the player's PHYSICAL_ATTACK: 200 - attack.
            Assert.True(World.Until(() => ServerHp(enemy) == 200 - attack, 3), "the hit never reached the server");
            var number = UnityEngine.Object.FindObjectsOfType<DamageSpawn>().Single();
            Assert.Equal(attack.ToString(), number.holder.GetComponent<TextMesh>().text);
            // Alpha is sampled now and again after a second. It must fall by more than 0.5, then
            // the number object is destroyed or hidden within 3 seconds.
            float alpha = number.holder.GetComponent<Renderer>().material.color.a;
            World.Run("wait 1");
            Assert.True(number.holder.GetComponent<Renderer>().material.color.a < alpha - 0.5f);
            Assert.True(World.Until(() => number == null || !number.gameObject.activeSelf, 3));

            // The heavy attack (LeftControl) costs 50 and plays slower; while combat is barred, none.
            CombatController.AllowCombat = false;
            try { World.Run("key LeftControl"); }
            finally { CombatController.AllowCombat = true; }
            // The barred heavy attack cost nothing: still only the first swing's 15.
            Assert.Equal(stamina - 15, Me.MyStats.statList[STATS.STAMINA]);
            World.Run("key LeftControl");
            // The heavy attack adds 50 to the earlier 15: stamina - 65.
            Assert.Equal(stamina - 65, Me.MyStats.statList[STATS.STAMINA]);
            // The Animator plays the heavy attack at 0.6 speed.
            Assert.Equal(0.6f, GOD.mainPlayer.GetComponentInChildren<Animator>().speed);
        }

        [Fact]
        public void NoSwingInTheRootTown()
        {
            EnterField("f3town", field: false);
            var stamina = Me.MyStats.statList[STATS.STAMINA];
            World.Run("key Mouse0", "key LeftControl");
            // Neither key costs stamina in the town, and no atk1 state starts.
            Assert.Equal(stamina, Me.MyStats.statList[STATS.STAMINA]);
            Assert.False(GOD.mainPlayer.GetComponent<AnimationController>().GetBaseState().IsName("Base Layer.atk1"));
        }

        [Fact]
        public void AnElementOneOrFourAheadDoublesTheDamageShownAndSent()
        {
            EnterField("f9");
            var enemy = MeetMonster();   // a fire monster

            // A monster that needs the sword in the left hand takes nothing from it in the right;
            // needing it in the right hand, it takes the hits below.
            enemy.IsSpecialWeaponRequired = true;
            enemy.SpecialWeaponName = new[] { "Rusty Sword" };
            enemy.SpecialWeaponSlot = ATTACH_SLOT.LEFT_HAND;
            Commands.InFrame(() => enemy.LocalTakeDamage(10, 0, ELEMENTS.WATER));
            World.Run("wait 0.5");
            // Half a second later HP is still 200: the wrong hand blocked the hit completely.
            Assert.Equal(200, ServerHp(enemy));
            enemy.SpecialWeaponSlot = ATTACH_SLOT.RIGHT_HAND;

            // Water doubles 10 to 20 (200 to 180), thunder stays 10 (to 170) and darkness doubles
            // to 20 (to 150), all against the same monster.
            Commands.InFrame(() => enemy.LocalTakeDamage(10, 0, ELEMENTS.WATER));
            Assert.True(World.Until(() => ServerHp(enemy) == 180, 3));
            Commands.InFrame(() => enemy.LocalTakeDamage(10, 0, ELEMENTS.THUNDER));
            Assert.True(World.Until(() => ServerHp(enemy) == 170, 3));
            Commands.InFrame(() => enemy.LocalTakeDamage(10, 0, ELEMENTS.DARKNESS));
            Assert.True(World.Until(() => ServerHp(enemy) == 150, 3));
            // The numbers shown are sorted as strings, so the order in which they spawned does not
            // matter.
            var shown = UnityEngine.Object.FindObjectsOfType<DamageSpawn>().Select(d => d.GetComponent<TextMesh>().text).OrderBy(t => t);
            Assert.Equal(new[] { "10", "20", "20" }, shown);

            // An admin's /kill deals the most there is as darkness: doubled, it stays the most there is.
            Commands.InFrame(() => enemy.LocalTakeDamage(int.MaxValue, 5, ELEMENTS.DARKNESS));
            Assert.True(World.Until(() => ServerHp(enemy) == 0, 3));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<DamageSpawn>(), d => d.GetComponent<TextMesh>().text == int.MaxValue + "");
        }

        [Fact]
        public void AKillPaysExpAndGoldDropsAChestLevelsUpAndTheMonsterGoesForEveryoneAndComesBack()
        {
            // Level 2 with 900 exp, so one grunt kill worth 236 crosses the 1000 needed.
            EnterField("f10", 2, 900);
            var account = World.Server.Store.Find("f10");
            // The saved exp is loaded after the spawn, so the test waits for it before the kill.
            Assert.True(World.Until(() => Me.Exp == 900));
            using (var bob = new Peer("f10bob"))
            {
                var enemy = MeetMonster();
                var id = enemy.getID().Id;
                int gold = Me.MyInventory.Gold;
                // TryGetValue leaves killed at 0 when no goblin has been counted yet.
                Being.BeingsKilled.TryGetValue("Goblin", out int killed);

                Hit(enemy);
                Hit(enemy);      // 2 x 110 of 200 HP
                Assert.True(World.Until(() => enemy.MonsterInformation.IsDead, 3), "the monster never died");
                Assert.True(enemy.GetComponent<Animator>().GetBool("Dead"));
                Assert.Equal(3, Me.Level);   // 900 + 236 passes 1000
                Assert.Equal(136, Me.Exp);   // the surplus past 1000 carries over
                // A level-up refills HP to its new maximum.
                Assert.Equal(Me.MyStats.statList[STATS.MAX_HP], Me.MyStats.statList[STATS.HP]);
                Assert.InRange(Me.MyInventory.Gold - gold, 10 + 50, 49 + 50);   // a grunt's roll and the goblin's own 50
                Assert.Equal(killed + 1, Being.BeingsKilled["Goblin"]);        // by the monster's name, not "Goblin0"
                var chest = UnityEngine.Object.FindObjectOfType<treasure>();
                // The chest holds a real item name from ITEMLIST.
                Assert.Contains(chest.itemName, ITEMLIST.AllItems.Select(i => i.name));
                Assert.Contains(chest.gameObject, GameObject.FindGameObjectsWithTag("treasure"));   // what Reset Chests clears
                // The new level reaches the server's account, not just the client.
                Assert.True(World.Until(() => account.GetStat(Account.Level) == 3), "the level was not saved");
                // 2250 is what level 3 requires. The GP label is checked against the gold after
                // the drop.
                Assert.True(World.Until(() => GOD.guiHolder.xpCounter.text == "136/2250 XP" && GOD.guiHolder.primaryHUD.values[0] == Me.MyInventory.Gold + " GP"));

                // 7 s after its death the monster is gone here and for the other client; the gate spawns anew.
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return enemy == null && ((MMORoom)bob.Sfs.LastJoinedRoom).GetMMOItem(id) == null; }, 9));
                // The gate spawns anew only once the old monster is gone. Eight more seconds are
                // allowed for that.
                Assert.True(World.Until(() => UnityEngine.Object.FindObjectOfType<EnemyController>() != null, 8), "the gate never spawned again");
            }
        }

        [Fact]
        public void TheDropRollsTheMonstersLevelAndPicksAnItemOfThatLevel()
        {
            EnterField("f10drop");
            var enemy = MeetMonster();
            var items = ITEMLIST.AllItems;
            var levels = items.Select(i => i.level).ToArray();
            // Drop is private, so reflection calls it directly, without killing the monster 60
            // times.
            var drop = typeof(EnemyController).GetMethod("Drop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var names = new System.Collections.Generic.List<string>();
            try
            {
                // A level 4 monster rolls a level of 3 to 6 (or, rarely, far above): only the sword is level 4.
                items[0].level = 4; items[1].level = 15; items[2].level = 1;
                enemy.MonsterInformation.Level = 4;
                Commands.InFrame(() =>
                {
                    // All 60 drops and the cleanup run in one frame. Destroying each chest keeps
                    // leftovers from later tests' FindObjectOfType<treasure>.
                    for (int i = 0; i < 60; i++) drop.Invoke(enemy, null);
                    foreach (var chest in UnityEngine.Object.FindObjectsOfType<treasure>())
                    {
                        names.Add(chest.itemName);
                        UnityEngine.Object.Destroy(chest.gameObject);
                    }
                });
            }
            finally { for (int i = 0; i < items.Length; i++) items[i].level = levels[i]; }
            // Each Drop call made exactly one chest.
            Assert.Equal(60, names.Count);
            Assert.Contains("Rusty Sword", names);
            Assert.Contains("Small Potion", names);   // no item of the rolled level: the last one at or below it
            Assert.InRange(names.Count(n => n == "Cloth Shirt"), 0, 4);   // 11 levels above: one roll in fifty of a third
        }

        [Fact]
        public void KillingASpawnedGoblinCompletesTheEldersHunt()
        {
            EnterField("f10quest", field: false);
            World.Run("wait 1");   // the saved quests have loaded
            // Removing the count makes the hunt start from no earlier kills of this run.
            Being.BeingsKilled.Remove("Goblin");
            // The first quest in the list is the elder's goblin hunt.
            var hunt = GOD.questHolder.QuestList[0];
            GOD.mainPlayer.transform.position = Scenes.ElderPoint;
            // E near ElderPoint talks to the elder and accepts the quest.
            World.Run("key E", "wait 0.3");
            Assert.True(hunt.questAccepted);

            ToField();
            var enemy = MeetMonster();
            Hit(enemy);
            Hit(enemy);
            Assert.True(World.Until(() => enemy.MonsterInformation.IsDead, 3), "the monster never died");
            // The kill counted under "Goblin" completes the hunt within 2 seconds.
            Assert.True(World.Until(() => hunt.completed, 2));
        }

        [Fact]
        public void AMonsterTenMinutesOutOfCombatGoesForEveryone()
        {
            EnterField("f11");
            using (var bob = new Peer("f11bob"))
            {
                var enemy = MeetMonster();
                var id = enemy.getID().Id;
                // CombatTimer is private: it holds the Time.time of the monster's last combat.
                var timer = typeof(EnemyController).GetField("CombatTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // 100 units from the gate the monster has no player to fight, so nothing resets
                // the timer set below.
                GOD.mainPlayer.transform.position = Gate.transform.position + new Vector3(100f, 0f, 0f);

                // Nine minutes without combat: it stays; over ten: it goes here and for the other client.
                Commands.InFrame(() => timer.SetValue(enemy, Time.time - 540f));
                World.Run("wait 0.3");
                Assert.True(enemy != null);
                // 601 s back is just over ten minutes.
                Commands.InFrame(() => timer.SetValue(enemy, Time.time - 601f));
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return enemy == null && ((MMORoom)bob.Sfs.LastJoinedRoom).GetMMOItem(id) == null; }, 3));
            }
        }

        [Fact]
        public void WithPvPOnCyclingStepsOutwardAndBackAmongMonstersAndPlayers()
        {
            EnterField("f1pvp");
            var enemy = MeetMonster();
            using (var bob = new Peer("f1pvpbob"))
            {
                var me = GOD.mainPlayer;
                GameObject copy = null;
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return (copy = GameObject.FindGameObjectsWithTag("People").FirstOrDefault(g => g.GetComponent<Player>().Name == "f1pvpbob")) != null; }));
                // Bob's copy stands 12 units from the player, farther than the monster met at the
                // gate.
                Commands.InFrame(() => copy.transform.position = me.transform.position + new Vector3(0f, 0f, 12f));
                me.GetComponent<CombatController>().PvPEnabled = true;

                World.Run("key Mouse2");
                Assert.Equal(enemy.gameObject, CombatController.Target);
                // With PvP on, players join the cycle, ordered by distance: E goes to the next one
                // farther out, Q to the next one nearer.
                World.Run("key E");        // Cycle Right: the next one out
                Assert.Equal(copy, CombatController.Target);
                World.Run("key Q");        // Cycle Left: the next one in
                Assert.Equal(enemy.gameObject, CombatController.Target);

                // Bob's copy targeted dies (its animator's Dead arrives): the target moves off it.
                World.Run("key E");
                Assert.Equal(copy, CombatController.Target);
                var list = new SFSArray();
                // The list follows the order of the animator's parameters: floats and ints 0, and
                // bools false except Dead, which is true.
                foreach (var p in copy.GetComponentInChildren<Animator>().parameters)
                {
                    if (p.type == AnimatorControllerParameterType.Float) list.AddFloat(0f);
                    else if (p.type == AnimatorControllerParameterType.Int) list.AddInt(0);
                    else list.AddBool(p.name == "Dead");
                }
                var state = new SFSObject();
                state.PutSFSArray("AnimationList", list);
                bob.Send("sendAnimation", state);
                // A dead player is dropped as target once its animation state arrives, within 3
                // seconds.
                Assert.True(World.Until(() => CombatController.Target != copy, 3));
            }
        }

        [Fact]
        public void AMonsterAfterAnotherPlayerHurtsOnlyTheLocalPlayerItTouches()
        {
            EnterField("f8b");
            var enemy = MeetMonster();
            using (var bob = new Peer("f8bbob"))
            {
                var me = GOD.mainPlayer;
                Player copy = null;
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return (copy = GameObject.FindGameObjectsWithTag("People").Select(g => g.GetComponent<Player>()).FirstOrDefault(p => p.Name == "f8bbob")) != null; }));
                // The copy stands one unit from the player, so both are near the monster.
                Commands.InFrame(() => copy.transform.position = me.transform.position + new Vector3(1f, 0f, 0f));
                // Bob's blow makes the monster turn on him (the server's "updateMonsterTarget").
                var blow = new SFSObject();
                blow.PutInt("id", enemy.getID().Id); blow.PutInt("damage", 0);
                // Damage 0 leaves the monster's HP alone but still counts as bob's blow.
                bob.Send("sendMonsterDamage", blow);
                Assert.True(World.Until(() => enemy.NearestPlayer == copy.gameObject, 3));
                int hp = Me.MyStats.statList[STATS.HP], copyHp = copy.MyStats.statList[STATS.HP];

                var anim = enemy.GetComponent<Animator>();
                Assert.True(World.Until(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"), 5), "the monster never attacked");
                // The attack touches the local player, not the copy it is chasing.
                Commands.Touch(enemy.name, me.name);
                Assert.True(Me.MyStats.statList[STATS.HP] < hp);
                // The copy's HP is unchanged: a touch hurts only the local player it hits,
                // whatever the monster's target.
                Assert.Equal(copyHp, copy.MyStats.statList[STATS.HP]);
            }
        }

        [Fact]
        public void TheMonstersBlowLandsOnlyWhenItTouchesThePlayerMidAttack()
        {
            EnterField("f8");
            var enemy = MeetMonster();
            var me = GOD.mainPlayer;
            int hp = Me.MyStats.statList[STATS.HP];
            var anim = enemy.GetComponent<Animator>();

            Assert.True(World.Until(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"), 5), "the monster never attacked");
            // The touch lands while the Attack state plays.
            Commands.Touch(enemy.name, me.name);
            Assert.InRange(hp - Me.MyStats.statList[STATS.HP], 30, 59);   // a level 2 grunt: 15..30 a level
            // Being hit starts the battle music.
            Assert.True(me.GetComponent<SoundController>().IsPlayingBattleMusic());

            hp = Me.MyStats.statList[STATS.HP];
            // Once back in Idle, the same touch does nothing.
            Assert.True(World.Until(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 3));
            Commands.Touch(enemy.name, me.name);
            Assert.Equal(hp, Me.MyStats.statList[STATS.HP]);

            // The swing's woosh is one of the three Woosh sounds.
            var sounds = me.GetComponent<SoundController>();
            var wooshes = new[] { PlayerSoundEffects.Woosh1, PlayerSoundEffects.Woosh2, PlayerSoundEffects.Woosh3 }.Select(w => sounds.SoundEffects[w]).ToArray();
            // Sources already playing are set aside, so Single below finds the one the woosh
            // started.
            var before = me.GetComponents<AudioSource>().Where(a => a.isPlaying).ToArray();
            Commands.InFrame(() => sounds.PlayWooshSound());
            var started = me.GetComponents<AudioSource>().Where(a => a.isPlaying).Except(before).Single();
            Assert.Contains(started.clip, wooshes);
        }

        [Fact]
        public void DeathOpensTheWindowAndReviveGoesHomeHealed()
        {
            EnterField("f13");
            var cg = GOD.guiHolder;
            var camera = GameObject.FindWithTag("MainCamera");
            Me.MyStats.statList[STATS.HP] = 0;
            // HP 0 alone, with no damage call, is enough to open the death window within 2
            // seconds.
            Assert.True(World.Until(() => cg.deathWindow.activeSelf, 2));
            Assert.True(Me.IsDead);
            Assert.True(camera.GetComponent<GrayscaleEffect>().enabled);
            Assert.True(GOD.mainPlayer.GetComponentInChildren<Animator>().GetBool("Dead"));
            // The revive button is listed on the screen, so the click below can find it.
            Assert.Contains("button ReviveButton", Commands.Screen());

            World.Run("click ReviveButton", "wait 0.5");
            Assert.False(cg.deathWindow.activeSelf);
            Assert.False(Me.IsDead);
            Assert.Equal(Me.MyStats.statList[STATS.MAX_HP], Me.MyStats.statList[STATS.HP]);
            // Revive goes to the root town, whose scene is TownLevel, with HP at its maximum.
            Assert.True(GOD.warpHolder.InRootTown());
            Assert.Equal(Scenes.TownLevel, Application.loadedLevel);
        }

        [Fact]
        public void RegenerationAddsHealRatesAndStaminaUpToTheMaximum()
        {
            EnterField("f13r");
            var combat = GOD.mainPlayer.GetComponent<CombatController>();
            var s = Me.MyStats.statList;
            // HP and SP start low, and stamina is 10 below its maximum of 150.
            s[STATS.HP] = 10; s[STATS.SP] = 10; s[STATS.MAX_STAMINA] = 150; s[STATS.STAMINA] = 140;

            // In battle (an action just now) nothing regenerates; 30 s later HP, SP and stamina do.
            combat.TimeOfLastBattleAction = Time.time;
            combat.IncrementWait();
            Assert.Equal((10, 10, 140), (s[STATS.HP], s[STATS.SP], s[STATS.STAMINA]));
            combat.TimeOfLastBattleAction = Time.time - 31;
            // 31 seconds since the last action is past the 30 s limit. HP and SP each gain one
            // heal rate, and stamina stops at MAX_STAMINA 150.
            combat.IncrementWait();
            Assert.Equal((10 + Me.HpHealRate, 10 + Me.SpHealthRate, 150), (s[STATS.HP], s[STATS.SP], s[STATS.STAMINA]));
        }

        [Fact]
        public void ADigitCastsTheWeaponsSpellOnceACooldownAndItsProjectileHurtsTheMonster()
        {
            EnterField("f16");
            var enemy = MeetMonster();
            // Another spell first in the list: the cost is the cast spell's, not the list's first.
            var other = new Spell { name = "Costly", cost = 1000 };
            // lastCastTime -100 puts Fire Blast's cooldown long past, so the first press casts.
            Spell.FindSpell("Fire Blast").lastCastTime = -100f;
            // The spell list is shared, so the extra entry is removed in finally.
            Spell.spellList.Insert(0, other);
            try
            {
                int sp = Me.MyStats.statList[STATS.SP];
                World.Run("key Alpha1");
                // Fire Blast costs 10 SP, not the 1000 of the spell inserted first.
                Assert.Equal(sp - 10, Me.MyStats.statList[STATS.SP]);
                var cast = GOD.mainPlayer.GetComponent<SoundController>().SoundEffects[PlayerSoundEffects.CastMagic];
                Assert.Contains(GOD.mainPlayer.GetComponents<AudioSource>(), a => a.clip == cast && a.isPlaying);   // not stopped at once
                // Exactly one projectile, of the standard spell type.
                var blast = GameObject.FindObjectsOfType<die>().Single();
                Assert.Equal(SPELL_TYPE.STANDARD, blast.spellType);

                World.Run("key Alpha1");      // within the 1 s cooldown: nothing, nothing paid
                Assert.Equal(sp - 10, Me.MyStats.statList[STATS.SP]);
                Assert.Single(GameObject.FindObjectsOfType<die>());

                var impact = new AudioClip { name = "Impact" };
                blast.GetComponent<AudioSource>().clip = impact;
                Commands.Touch(blast.name, enemy.name);
                Assert.True(World.Until(() => ServerHp(enemy) == 180, 3));
                // The projectile is destroyed or hidden within a second of the hit.
                Assert.True(World.Until(() => blast == null || !blast.gameObject.activeSelf, 1));
                // The impact clip still plays on an active object after the projectile is gone, so
                // it plays elsewhere than on the projectile.
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip == impact && a.isPlaying && a.gameObject.activeInHierarchy);

                World.Run("wait 1", "key Alpha1");
                // After the 1 s cooldown the second cast costs another 10: sp - 20 in all.
                Assert.Equal(sp - 20, Me.MyStats.statList[STATS.SP]);

                // An area hits all inside it in a step (the caster stands in it too), then none until its next tick.
                GameObject rain = null;
                int hp = ServerHp(enemy);
                Commands.InFrame(() => rain = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Fire Rain AOE"), enemy.transform.position, Quaternion.identity));
                // The caster's collider goes in first. Only the monster's HP drops, by 20.
                Commands.InFrame(() => { rain.SendMessage("OnTriggerStay", GOD.mainPlayer.GetComponent<Collider>()); rain.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>()); });
                Assert.True(World.Until(() => ServerHp(enemy) == hp - 20, 3));
                // A second trigger message before the area's next tick adds no damage.
                Commands.InFrame(() => rain.SendMessage("OnTriggerStay", enemy.GetComponent<Collider>()));
                World.Run("wait 0.3");
                Assert.Equal(hp - 20, ServerHp(enemy));
            }
            finally { Spell.spellList.Remove(other); }
        }

        [Fact]
        public void AnotherPlayersDamageReachesOnlyTheOneNamed()
        {
            EnterField("f18");
            using (var bob = new Peer("f18bob"))
            {
                // Bob's room must list f18 before its user id can be read.
                Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return bob.Sfs.LastJoinedRoom.GetUserByName("f18") != null; }));
                int myId = bob.Sfs.LastJoinedRoom.GetUserByName("f18").Id;
                int hp = Me.MyStats.statList[STATS.HP];
                GOD.mainPlayer.GetComponent<CombatController>().TimeOfLastBattleAction = Time.time;   // no regeneration meanwhile
                var hit = new SFSObject();
                // Accuracy int.MaxValue is always above the evasion roll, so the hit lands.
                hit.PutInt("damage", 30); hit.PutInt("accuracy", int.MaxValue); hit.PutBool("isMagic", false); hit.PutInt("targetId", myId);
                bob.Send("sendPlayerDamage", hit);
                Assert.True(World.Until(() => Me.MyStats.statList[STATS.HP] == hp - 30, 3));

                var miss = new SFSObject();
                miss.PutInt("damage", 30); miss.PutInt("accuracy", int.MaxValue); miss.PutBool("isMagic", false); miss.PutInt("targetId", bob.Id);
                bob.Send("sendPlayerDamage", miss);
                // Aimed at bob, the damage goes out to him as playerTakeDamage with the same 30,
                // while the local HP stays.
                Assert.Equal(miss.GetInt("damage"), bob.WaitFor("playerTakeDamage").GetInt("damage"));
                Assert.Equal(hp - 30, Me.MyStats.statList[STATS.HP]);
            }
        }

        [Fact]
        public void ARemotePlayersLevelUpChangesOnlyItsOwnStats()
        {
            EnterField("f14");
            using (var bob = new Peer("f14bob"))
            {
                Player copy = null;
                Assert.True(World.Until(() => (copy = GameObject.FindGameObjectsWithTag("People").Select(g => g.GetComponent<Player>()).FirstOrDefault(p => p.Name == "f14bob")) != null));
                int myMaxHp = Me.MyStats.statList[STATS.MAX_HP], myReq = Me.ReqExp;
                // Exp set to ReqExp is exactly enough to level the copy once, from its spawn level
                // to 2.
                copy.Job = JOB.KNIGHT;
                copy.Exp = copy.ReqExp;
                Assert.Equal(2, copy.Level);
                // Only the copy's stats changed: the local player's MAX_HP and ReqExp are as read
                // before.
                Assert.Equal(60, copy.MyStats.statList[STATS.MAX_HP]);   // knight level 2: 6 x 10
                Assert.Equal((myMaxHp, myReq), (Me.MyStats.statList[STATS.MAX_HP], Me.ReqExp));
            }
        }

        [Fact]
        public void Rules_PhysicalDamageLandsUnlessInvulnerableAndStopsAtZero()
        {
            EnterField("rules1");
            var s = Me.MyStats.statList;
            int hp = s[STATS.HP];
            Me.TakeDamage(30, int.MaxValue, false);
            // Accuracy int.MaxValue makes the 30 land in full.
            Assert.Equal(hp - 30, s[STATS.HP]);
            Me.MakeInvincible();
            Me.TakeDamage(30, int.MaxValue, false);
            // While invulnerable, HP is unchanged.
            Assert.Equal(hp - 30, s[STATS.HP]);
            // Invulnerability is revoked so the later steps land.
            Me.RevokeInvicibility();
            // A dodge (no hit roll above the evasion roll) takes off what evasion beats accuracy by, never adds.
            s[STATS.PHYSICAL_EVASION] = 1;
            Me.TakeDamage(20, 1, false);
            // Evasion 1 and accuracy 1 leave nothing to take off, so all 20 lands: hp - 30 - 20.
            Assert.Equal(hp - 50, s[STATS.HP]);
            Me.TakeDamage(100000, int.MaxValue, false);
            // 100000 damage leaves HP at 0, not below it.
            Assert.Equal(0, s[STATS.HP]);
        }

        [Fact]
        public void Rules_MagicDamageAboveMagicDefenseHurtsDoubleOnAHitAndNeverHealsOnADodge()
        {
            EnterField("rules3");
            var s = Me.MyStats.statList;
            // Evasion 1 sets up the dodge step below.
            s[STATS.MAGIC_DEFENSE] = 5; s[STATS.MAGIC_EVASION] = 1;
            s[STATS.HP] = 200;
            Me.TakeDamage(5, int.MaxValue, true);      // not above the defense: nothing
            Assert.Equal(200, s[STATS.HP]);
            Me.TakeDamage(20, int.MaxValue, true);     // a hit: 2 x 20 - 5
            Assert.Equal(165, s[STATS.HP]);
            Me.TakeDamage(20, 1, true);                // a dodge (accuracy 1 never beats the roll): 20 - 5
            // After the hit, the dodge takes 15 off: 165 - 15 = 150.
            Assert.Equal(150, s[STATS.HP]);

            // An affliction: its response runs each frame, as does no affliction's (value 0).
            GOD.mainPlayer.GetComponent<CombatController>().causeStatusEffect(STATUS_EFFECTS.BURN, 1);
            World.Run("wait 0.1");
            Assert.Equal(STATUS_EFFECTS.BURN, Me.AfflictedWith);
            // Exceptions caught by EngineLoop are checked for CombatController.Update, which runs
            // the affliction's response each frame.
            Assert.DoesNotContain(EngineLoop.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("CombatController.Update"));
        }

        [Fact]
        public void Rules_ExpForAKillGrowsWithTheMonstersLevelAndRankAndHalvesInAParty()
        {
            EnterField("rules2");
            // The large ReqExp keeps the exp below from causing a level-up, which would reset Exp.
            Me.ReqExp = 1000000;
            Me.Exp = 0;
            Me.AddExp(false, 2, MONSTER_RANK.GRUNT);     // level 2 player: 250 * 4 * 1 / 6 + 70
            // With integer division, 250 * 4 * 1 / 6 is 1000 / 6 = 166, and 166 + 70 = 236.
            Assert.Equal(236, Me.Exp);
            Me.AddExp(true, 2, MONSTER_RANK.ELITE);      // 250 * 4 * 2 / 6 + 70, halved
            // 2000 / 6 = 333, plus 70 is 403, halved with integer division is 201.
            Assert.Equal(236 + 201, Me.Exp);

            Me.Level = 5;                                 // near the monster's level: 250 * rank * (5/3 + 1/15)
            Me.Exp = 0;
            Me.AddExp(false, 5, MONSTER_RANK.GRUNT);
            // 250 * (5/3 + 1/15) = 250 * 1.7333 = 433.3, kept as 433.
            Assert.Equal(433, Me.Exp);
        }
    }
}
