// Jobs F1–F20: fighting behind the gate — the field's monster gate, targeting, melee and spells,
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
    public class FightTests : IDisposable
    {
        public void Dispose()
        {
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>Enters the world as a berserker of <paramref name="level"/> with the sword in hand,
        /// then goes to the field (where fighting is allowed).</summary>
        static GameObject EnterField(string name, int level = 2)
        {
            var account = World.Server.Store.Create(name, "secret1");
            lock (World.Server.Store)
            {
                account.Stats[Account.Level] = level;
                account.Stats[Account.Job] = (int)JOB.BERSERKER;
                account.Inventory[-2] = new[] { 0, 1, 1, -2, 1, 0, 0 };
            }
            var player = World.EnterWorld(name);
            Assert.True(World.Until(() => Me.Level == level && Me.MyInventory.IsWeaponEquipped()
                && player.GetComponentInChildren<DamageCollision>() != null), "stats or sword never loaded");
            ToField();
            return GOD.mainPlayer;
        }

        static void ToField()
        {
            // TODO: the field level
            GOD.warpHolder.IsCurrentlyInRootTown = false;
            Scenes.MonsterGate(null, Scenes.GateId, GOD.mainPlayer.transform.position + new Vector3(20f, 0f, 0f), Prefabs.Goblin);
        }

        static GameObject Gate => monsterSpawn.FindGate(Scenes.GateId);

        /// <summary>Walks to the gate (within its spawn distance) and waits for the monster with its server stats.</summary>
        static EnemyController MeetMonster()
        {
            GOD.mainPlayer.transform.position = Gate.transform.position + new Vector3(4f, 0f, 0f);
            EnemyController enemy = null;
            Assert.True(World.Until(() => (enemy = UnityEngine.Object.FindObjectOfType<EnemyController>()) != null
                && enemy.MonsterInformation.MyStats.statList[STATS.MAX_HP] == 200), "no monster came");
            return enemy;
        }

        [Fact]
        public void Smoke()
        {
            EnterField("smoke");
            var enemy = MeetMonster();
            World.Run("key Mouse2");
            Assert.Equal(enemy.gameObject, CombatController.Target);
            int stamina = Me.MyStats.statList[STATS.STAMINA];
            World.Run("key Mouse0", "wait 0.2", "touch " + enemy.name + " Rusty Sword");
            Assert.True(World.Until(() => enemy.MonsterInformation.MyStats.statList[STATS.HP] < 200, 3), World.Output.ToString());
        }
    }
}
