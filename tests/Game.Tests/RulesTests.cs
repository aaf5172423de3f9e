// The game's rules through the classes as the program joins them: login answers, the bag, equipping,
// levelling, and trading with a second player (a SmartFox client of the test's own).
using System;
using System.Collections.Generic;
using System.Linq;
using RPGBox.Beings;
using RPGBox.Items;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test enters under a name of its own, so stats saved by one test land on an account no
    /// other test reads.
    /// </summary>
    public class RulesTests
    {
        /// <summary>Enters the world with the account's stats seeded, once GOD.getStats has applied them (each test its
        /// own gold: a load the previous test asked for may still land on this player).</summary>
        static Player Enter(string name, int gold, JOB job = JOB.KNIGHT)
        {
            // The stats are seeded before entering so the login loads them.
            var account = World.Server.Store.Create(name, "secret1");
            account.Stats[Account.Gold] = gold;
            account.Stats[Account.Job] = (int)job;
            var player = World.EnterWorld(name).GetComponent<Player>();
            // Both gold and job must match before the player is returned.
            Assert.True(World.Until(() => player.MyInventory.Gold == gold && player.Job == job), "stats never loaded");
            return player;
        }

        [Fact]
        public void LoginAnswerIsOneMinusOneOrFailure()
        {
            // " 1 " gives 1, so spaces are trimmed; "-1" gives -1; "2" gives 0, as any other
            // answer is a failure.
            var answers = new[] { " 1 ", "-1", "2" };
            Assert.Equal(new[] { 1, -1, 0 }, answers.Select(netGod.completeLogin));
        }

        [Fact]
        public void BagStacksFindsAndRemoves()
        {
            var inv = Enter("bagger", 10).MyInventory;
            Assert.True(inv.Add("Small Potion", 3));
            Assert.True(inv.Add(ITEMLIST.GetItem("Small Potion")));      // stacks by one
            // Swords do not stack: two adds give two entries, as checked below.
            Assert.True(inv.Add("Rusty Sword", 1) && inv.Add("Rusty Sword", 1));
            // An unknown name is refused, not added.
            Assert.False(inv.Add("No Such Thing", 1));
            int potion = inv.FindPos("Small Potion");
            Assert.Equal(4, inv.Items[potion].amount);
            Assert.Equal(2, inv.Items.Count(i => i.name == "Rusty Sword"));

            // Removing 3 of 4 leaves 1.
            Assert.True(inv.Remove(potion, 3));
            Assert.Equal(1, inv.Items[potion].amount);
            // Removing more than is left still succeeds and empties the slot.
            Assert.True(inv.Remove(potion, 5));
            Assert.True(inv.Items[potion].Empty());
            Assert.Equal(-1, inv.FindPos("Small Potion"));

            Assert.True(inv.Add("Cloth Shirt", 1));
            inv.Equip(inv.FindPos("Cloth Shirt"));
            // Equipped items are reported at -(slot + 2), so slot 0 maps to -2 and never to -1,
            // the not-found answer.
            Assert.Equal(-((int)ATTACH_SLOT.BODY + 2), inv.FindPos("Cloth Shirt"));
            // Find still finds the swords in the bag after the shirt is equipped.
            Assert.Equal("Rusty Sword", inv.Find("Rusty Sword").name);
        }

        [Fact]
        public void EquipAddsTheItemsStatsAndDequipTakesThemBack()
        {
            var player = Enter("wielder", 20);
            var inv = player.MyInventory;
            var stats = player.MyStats.statList;
            int attack = stats[STATS.PHYSICAL_ATTACK];
            inv.Add("Rusty Sword", 1);
            int pos = inv.FindPos("Rusty Sword");
            // The bonus is read from the item's own weapon stats.
            int bonus = inv.Items[pos].WeaponStats.statList[STATS.PHYSICAL_ATTACK];

            inv.Equip(pos);
            Assert.Equal(attack + bonus, stats[STATS.PHYSICAL_ATTACK]);
            // Equipping empties the bag slot the sword came from.
            Assert.True(inv.Items[pos].Empty());
            Assert.True(inv.IsWeaponEquipped());

            // Dequip takes a slot, not a bag position, and puts the sword back in the bag.
            inv.Dequip((int)ATTACH_SLOT.RIGHT_HAND);
            Assert.Equal(attack, stats[STATS.PHYSICAL_ATTACK]);
            Assert.False(inv.IsWeaponEquipped());
            Assert.True(inv.FindPos("Rusty Sword") >= 0);
        }

        [Fact]
        public void ExpUpToReqExpLevelsUpByJob()
        {
            var player = Enter("climber", 30, JOB.KNIGHT);
            var account = World.Server.Store.Find("climber");
            int perks = player.PerkPoints, fire = player.MyStats.statList[STATS.FIRE_AFFINITY];
            Assert.Equal(250, player.ReqExp);                               // 1^2 * 250

            // Each change posts its saves at once, each on a thread of its own: the next waits until they have landed.
            void Gain(int exp, int saved) { player.Exp += exp; Assert.True(World.Until(() => account.GetStat(Account.Exp) == saved)); World.Run("wait 0.3"); }
            Gain(100, 100);
            Gain(100, 200);
            Assert.Equal((1, 200), (player.Level, player.Exp));             // short of 250: no level

            // 200 + 50 reaches 250: level 2, exp 0, and ReqExp 2^2 * 250 = 1000.
            player.Exp += 50;
            Assert.Equal((2, 0, 1000), (player.Level, player.Exp, player.ReqExp));
            Assert.Equal(perks + 1, player.PerkPoints);
            var s = player.MyStats.statList;                                // knight: level * 5 * weight
            Assert.Equal((60, 50, 100, 110), (s[STATS.MAX_HP], s[STATS.MAX_SP], s[STATS.PHYSICAL_ATTACK], s[STATS.PHYSICAL_DEFENSE]));
            // HP is refilled to the new max of 60, and fire affinity gains 1.
            Assert.Equal((60, fire + 1), (s[STATS.HP], s[STATS.FIRE_AFFINITY]));
            Assert.True(World.Until(() => account.GetStat(Account.Level) == 2), "the level was not saved");

            World.Run("wait 0.3");
            player.Exp += 1100;                                             // 100 past the 1000: kept
            // 0 + 1100 - 1000 leaves 100, and ReqExp becomes 3^2 * 250 = 2250.
            Assert.Equal((3, 100, 2250), (player.Level, player.Exp, player.ReqExp));
        }
    }

    /// <summary>Trading with a second player: "bob..." is a SmartFox client of the test, whose
    /// copy in the game is a remote player with its own TradeController.</summary>
    public class TradeTests
    {
        /// <summary>
        /// A separate helper from the shared Peer: it keeps only command names and waits after each
        /// login step.
        /// </summary>
        sealed class Peer : IDisposable
        {
            public readonly SmartFox Sfs = new SmartFox();
            public readonly List<string> Received = new List<string>();
            readonly string name;

            public Peer(string name)
            {
                this.name = name;
                Sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => Received.Add((string)e.Params["cmd"]));
                Sfs.Connect("127.0.0.1", World.Server.SfsPort);
                // Each step waits for its own result before the next is sent.
                Assert.True(Until(() => Sfs.IsConnected));
                Sfs.Send(new LoginRequest(name, "", "BasicExamples"));
                Assert.True(Until(() => Sfs.MySelf != null));
                Sfs.Send(new JoinRoomRequest("UnityMMODemo"));
                // The wait also needs the game to have made a copy of the peer.
                Assert.True(Until(() => Sfs.LastJoinedRoom != null && GOD.FindPlayer(name) != null), "the peer never appeared");
            }

            /// <summary>
            /// Looked up each time, so a replaced copy is still found.
            /// </summary>
            public GameObject Body => GOD.FindPlayer(name);

            /// <summary>
            /// Pumps the peer's events while waiting, or its messages would not arrive.
            /// </summary>
            public bool Until(Func<bool> condition) => World.Until(() => { Sfs.ProcessEvents(); return condition(); });

            public void Send(string cmd, SFSObject p) => Sfs.Send(new ExtensionRequest(cmd, p, Sfs.LastJoinedRoom));

            /// <summary>The peer's offer as its NetworkController.UpdateTrade sends it.</summary>
            public void Offer(string to, string item, int amount, int gp) => Send("sendTradeState", SocialTests.Offer(to, gp, false, item, amount));

            public void Dispose() => Sfs.Disconnect();
        }

        /// <summary>
        /// Only RequesterName as a string and gp as an int are written; any other key is ignored,
        /// e.g. Named(x, "gp", 50) gives PlayerName x and gp 50.
        /// </summary>
        static SFSObject Named(string player, string key = null, object value = null)
        {
            var p = new SFSObject();
            p.PutUtfString("PlayerName", player);
            if (key == "RequesterName") p.PutUtfString(key, (string)value);
            if (key == "gp") p.PutInt(key, (int)value);
            return p;
        }

        /// <summary>Enters as name with gold and potions, the peer asks to trade, the player accepts.</summary>
        static (Player, TradeController, Peer) OpenTrade(string name, string peerName)
        {
            var account = World.Server.Store.Create(name, "secret1");
            account.Stats[Account.Gold] = 500;
            var player = World.EnterWorld(name).GetComponent<Player>();
            Assert.True(World.Until(() => player.MyInventory.Gold == 500));
            // Five potions give the player something to offer.
            player.MyInventory.Add("Small Potion", 5);
            var peer = new Peer(peerName);
            var tc = player.GetComponent<TradeController>();

            // The request names the player as target and the peer as requester.
            peer.Send("sendRequestTrade", Named(name, "RequesterName", peerName));
            // The request has landed once the controller's target is the peer's copy.
            Assert.True(peer.Until(() => tc.TradeTarget == peer.Body), "the request never came");
            // The request window's accept button (the scene has no trade window to click in).
            GameHost.Commands.InFrame(() => EventDelegate.Execute(GOD.guiHolder.tradeRequestAcceptButton.onClick));
            // The trade is open only when this side is on and the peer heard the acceptance.
            Assert.True(peer.Until(() => tc.On && peer.Received.Contains("acceptRequestTrade")), "the trade never opened");
            return (player, tc, peer);
        }

        [Fact]
        public void AcceptedOffersExchangeItemsAndGold()
        {
            var (player, tc, peer) = OpenTrade("ann", "bob");
            using (peer)
            {
                var inv = player.MyInventory;
                int potion = inv.FindPos("Small Potion");
                // The same position twice offers two potions.
                tc.AddOrRemoveInventoryItem(potion, true);
                tc.AddOrRemoveInventoryItem(potion, true);
                // The gold check below, 500 - 100 + 50, shows this offers 100.
                tc.AddGp();
                peer.Offer("ann", "Rusty Sword", 1, 50);
                var theirs = peer.Body.GetComponent<TradeController>();
                // Waits until the peer's copy shows its offer of a sword and 50 gold.
                Assert.True(peer.Until(() => theirs.tradeItems[0].Name == "Rusty Sword" && theirs.GpSending == 50));

                // This side accepts first; the peer must hear acceptTrade.
                tc.ExecuteTrade();
                Assert.True(peer.Until(() => peer.Received.Contains("acceptTrade")));
                // The peer's acceptance carries its 50 gold.
                peer.Send("sendAcceptTrade", Named("ann", "gp", 50));
                // "ann" sorts before "bob", so this side does its half and tells the peer.
                Assert.True(peer.Until(() => peer.Received.Contains("executeTrade")), "the exchange never ran");

                Assert.False(tc.On);
                // 5 potions less the 2 offered leave 3.
                Assert.Equal(3, inv.Items[potion].amount);
                Assert.True(inv.FindPos("Rusty Sword") >= 0);
                Assert.Equal(500 - 100 + 50, inv.Gold);
                // The saved gold must match the 450 in the bag.
                Assert.True(World.Until(() => World.Server.Store.Find("ann").GetStat(Account.Gold) == 450), "the gold was not saved");
            }
        }

        [Fact]
        public void AnotherCopyOfAWornItemCanBeOffered()
        {
            var (player, tc, peer) = OpenTrade("cat", "dan");
            using (peer)
            {
                var inv = player.MyInventory;
                inv.Add("Rusty Sword", 1);
                inv.Equip(inv.FindPos("Rusty Sword"));
                inv.Add("Rusty Sword", 1);                                  // e.g. bought while one is worn
                // The bag copy must return 0 even though a same-named sword is worn.
                Assert.Equal(0, tc.AddOrRemoveInventoryItem(inv.FindPos("Rusty Sword"), true));
            }
        }
    }
}
