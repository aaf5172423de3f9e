// The right-click popup, the IMGUI player menu, parties, trade, flash mail, friends
// and the guild, behind the gate (World.EnterWorld), with a Peer as the other player's client.
using System;
using System.Collections.Generic;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using RPGBox.Party;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test enters the world as this client's player with World.EnterWorld and adds other
    /// players as Peer clients. It drives the game through World.Run commands and checks the GUI,
    /// this client's controllers and the accounts saved on World.Server.Store. Dispose closes what
    /// the test opened, because xUnit disposes the instance after each test.
    /// </summary>
    public class SocialTests : IDisposable
    {
        /// <summary>
        /// Every Peer made through Join, kept here so Dispose can close it even when an assertion
        /// fails partway through a test.
        /// </summary>
        readonly List<Peer> peers = new List<Peer>();

        public void Dispose()
        {
            // Peers are closed before this client disconnects.
            foreach (var p in peers) p.Dispose();
            // The null check covers a test that failed before it entered the world.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// These shortcuts are expression-bodied, so each read looks up GOD.mainPlayer again
        /// instead of holding a component from an earlier login, such as the one before LoginAgain.
        /// </summary>
        static Player Me => GOD.mainPlayer.GetComponent<Player>();
        static PartyController MyParty => GOD.mainPlayer.GetComponent<PartyController>();
        static TradeController MyTrade => GOD.mainPlayer.GetComponent<TradeController>();
        static centralGUI Gui => GOD.guiHolder;
        /// <summary>
        /// The id the server gave this client, which party messages use as a player or party id.
        /// </summary>
        static int MyId => GOD.netController.GetPlayerId();

        /// <summary>
        /// Creates the account with a fixed password, then seeds it under a lock on
        /// World.Server.Store. Every read of saved accounts in these tests takes that same lock.
        /// </summary>
        static Account Account(string name, Action<Account> seed)
        {
            var account = World.Server.Store.Create(name, "secret1");
            lock (World.Server.Store) seed(account);
            return account;
        }

        static GameObject LoginAgain(string name)
        {
            GOD.netController.Disconnect();
            // The new login starts only after the server has dropped the old user of the same
            // name.
            World.Until(() => !World.Server.Sfs.Users.Contains(name));
            return World.EnterWorld(name);
        }

        /// <summary>
        /// Matches by Player.Name among objects tagged "People", so this is this client's copy of
        /// the named player, or null while none is shown.
        /// </summary>
        static GameObject Copy(string name) =>
            GameObject.FindGameObjectsWithTag("People").FirstOrDefault(g => g.GetComponent<Player>().Name == name);

        /// <summary>Another player's client joins; returns it once this client shows its player.</summary>
        Peer Join(string name, out GameObject copy)
        {
            // The peer is tracked before the wait, so Dispose still closes it if the assertion
            // below fails.
            var peer = new Peer(name);
            peers.Add(peer);
            Assert.True(World.Until(() => Copy(name) != null), name + " never appeared");
            // Copy is called once more because an out parameter can't be captured by the lambda in
            // the wait above.
            copy = Copy(name);
            return peer;
        }

        /// <summary>Presses and lets go of the mouse button <paramref name="button"/> with the pointer over <paramref name="who"/>.</summary>
        static void PressOver(GameObject who, string button)
        {
            // The key press goes to whatever is hovered. Hover is cleared afterwards, so later
            // presses don't land on the same player.
            Commands.Hover(who);
            World.Run("key " + button);
            Commands.Hover(null);
        }

        /// <summary>Clicks another player and picks <paramref name="choice"/> from the popup.</summary>
        static void Popup(GameObject other, string choice)
        {
            // A Mouse0 press over another player opens the popup list. The isOpen check fails the
            // test before it clicks a choice that isn't shown.
            PressOver(other, "Mouse0");
            Assert.True(Gui.RightClickChild.GetComponent<UIPopupList>().isOpen);
            World.Run("click " + choice);
        }

        /// <summary>
        /// The choices the popup list currently holds.
        /// </summary>
        static List<string> PopupItems => Gui.RightClickChild.GetComponent<UIPopupList>().items;

        /// <summary>
        /// Builds an SFSObject from pairs: an int is put as Int, a bool as Bool, and anything else
        /// is cast to string. A float would throw InvalidCastException, so the chat position floats
        /// are put separately.
        /// </summary>
        static SFSObject Obj(params (string key, object value)[] entries)
        {
            var o = new SFSObject();
            foreach (var (k, v) in entries)
            {
                if (v is int i) o.PutInt(k, i);
                else if (v is bool b) o.PutBool(k, b);
                else o.PutUtfString(k, (string)v);
            }
            return o;
        }

        /// <summary>
        /// Counts the messages of command cmd that the peer has already received. It does not wait,
        /// so tests pair it with WaitFor, a pause or ProcessEvents.
        /// </summary>
        static int Received(Peer peer, string cmd) => peer.Received.Count(r => r.cmd == cmd);

        // ---- parties ----

        [Fact]
        public void InviteFormsAPartyWithBarsAndDisbandLetsANewOneForm()
        {
            // bob is the player invited. eve stays outside the party, so the test can check that
            // party stats and party chat never reach her.
            World.EnterWorld("pa1");
            var bob = Join("pb1", out var bobCopy);
            var eve = Join("pe1", out _);

            Popup(bobCopy, "Party Invite");
            Assert.Equal("pa1", bob.WaitFor("partyRequest").GetUtfString("sender"));
            // The invite alone already puts bob into member slot 1 on this client, before he
            // answers.
            Assert.True(MyParty.InParty && MyParty.Members[1].Name == "pb1");

            // bob's client accepts, as AcceptPartyInvite sends it.
            bob.Send("sendPartyCreation", Obj(("leader", MyId), ("m1", bob.Id), ("m1n", "pb1")));
            // With one other member only the first member row is filled, so the second row stays
            // hidden.
            Assert.True(World.Until(() => Gui.partyUI.activeSelf));
            Assert.Equal("pb1", Gui.member1.text);
            Assert.False(Gui.secondMemberUI.activeSelf);

            // Stats both ways, once a second.
            bob.Send("sendPartyStats", Obj(("pId", MyId), ("mHp", 200), ("hp", 50), ("mSp", 20), ("sp", 10)));
            // The bars show current/maximum, so hp 50 of mHp 200 reads "50/200" and sp 10 of mSp
            // 20 reads "10/20".
            Assert.True(World.Until(() => Gui.health1NumValue.text == "50/200"));
            Assert.Equal("10/20", Gui.sp1NumValue.text);
            // This client's own stats reach bob with hp 100. eve, outside the party, gets no
            // update at all.
            Assert.Equal(100, bob.WaitFor("updatePartyStats").GetInt("hp"));
            Assert.Equal(0, Received(eve, "updatePartyStats"));

            // Party chat shows only what party members say.
            var chat = Obj(("str", "/party hello"), ("mine", 0), ("zone", Scenes.TownLevel));
            // The position is put separately because Obj only handles ints, bools and strings.
            chat.PutFloat("x", 0); chat.PutFloat("y", 0); chat.PutFloat("z", 0);
            chat.PutUtfString("name", "pe1");
            // The same object is sent twice with only the name changed, eve's first. Had her line
            // been shown, it would have come before bob's.
            eve.Send("sendMessage", chat);
            chat.PutUtfString("name", "pb1");
            bob.Send("sendMessage", chat);
            Assert.True(World.Until(() => centralGUI.entries.Cast<centralGUI.ChatEntry>().Any(e => e.type == 3 && e.sender == "pb1")));
            // The pause gives eve's line time to show, if it were going to show.
            World.Run("wait 0.3");
            Assert.DoesNotContain(centralGUI.entries.Cast<centralGUI.ChatEntry>(), e => e.sender == "pe1");

            // The leader's popup offers Disband; it ends the party on both sides.
            Popup(bobCopy, "Disband");
            // Disband from the leader's popup reaches bob as disbandParty. It then hides the bars
            // and empties every slot here.
            Assert.NotNull(bob.WaitFor("disbandParty"));
            Assert.True(World.Until(() => !Gui.partyUI.activeSelf));
            Assert.False(MyParty.InParty);
            Assert.True(MyParty.Empty());

            Popup(bobCopy, "Party Invite");
            // bob.Sfs.ProcessEvents pumps bob's client inside the wait so his count can rise. A
            // count of 2 means both the first and the second invite reached him.
            Assert.True(World.Until(() => { bob.Sfs.ProcessEvents(); return Received(bob, "partyRequest") == 2; }));
            // After a disband, a new invite forms a fresh party led by this player again.
            Assert.True(MyParty.InParty && MyParty.IsLeader("pa1"));
        }

        /// <summary>
        /// Here the party starts between two peers, and this client joins a party that already has
        /// two members.
        /// </summary>
        [Fact]
        public void AcceptingAnInviteSendsOwnIdAndJoiningAThreePartyReachesBothMembers()
        {
            World.EnterWorld("pc2");
            var amy = Join("pa2", out _);
            var bob = Join("pb2", out _);

            // amy invites bob, bob accepts: the server's party is amy's.
            amy.Send("sendPartyRequest", Obj(("targetID", bob.Id)));
            bob.WaitFor("partyRequest");
            // bob accepts amy's invite as a client would, so the server holds a party led by amy.
            bob.Send("sendPartyCreation", Obj(("leader", amy.Id), ("m1", bob.Id), ("m1n", "pb2")));
            amy.WaitFor("partyFormed");

            // Then she invites this player, naming bob as the other member.
            amy.Send("sendPartyRequest", Obj(("targetID", MyId), ("other", "pb2")));
            // A party invite opens the same request window that trade requests use.
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            Assert.Contains("pa2", Gui.tradeRequestLabel.text);
            World.Run("click TradeRequestAcceptButton");

            // Accepting a three-player party sends addPartyMember with this player's name to both
            // existing members.
            Assert.Equal("pc2", amy.WaitFor("addPartyMember").GetUtfString("name"));
            Assert.Equal("pc2", bob.WaitFor("addPartyMember").GetUtfString("name"));
            Assert.True(MyParty.InParty);
            // The party id is the leader's id, amy's here.
            Assert.Equal(amy.Id, MyParty.GetPartyId());
            // The roster order puts this player first, then the leader, then the member named in
            // "other".
            Assert.Equal(new[] { "pc2", "pa2", "pb2" }, MyParty.Members.Select(m => m.Name));
            Assert.True(Gui.partyUI.activeSelf && Gui.secondMemberUI.activeSelf);
            Assert.Equal("pb2", Gui.member2.text);
            Assert.False(Gui.tradeRequestWindow.activeSelf);

            // The leader disbands.
            amy.Send("sendDisbandParty", Obj(("pId", amy.Id)));
            // A disband sent by the leader ends the party and hides the bars on this client.
            Assert.True(World.Until(() => !MyParty.InParty && !Gui.partyUI.activeSelf));
        }

        [Fact]
        public void AcceptingANewPartyTellsTheLeaderThisPlayersIdAndLaterMembersJoinTheRoster()
        {
            World.EnterWorld("pc3");
            var amy = Join("pa3", out _);
            var bob = Join("pb3", out _);
            amy.Send("sendPartyRequest", Obj(("targetID", MyId)));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            World.Run("click TradeRequestAcceptButton");

            // Accepting a fresh invite tells the leader this player's own id and name in m1 and
            // m1n.
            var formed = amy.WaitFor("partyFormed");
            Assert.Equal(MyId, formed.GetInt("m1"));
            Assert.Equal("pc3", formed.GetUtfString("m1n"));
            // The first member row shows the leader, since this player is not the leader.
            Assert.Equal("pa3", Gui.member1.text);
            Assert.False(MyParty.IsLeader("pc3"));
            Assert.Equal(amy.Id, MyParty.GetPartyId());

            // amy invites bob too; his joining reaches this member's roster and bars.
            amy.Send("sendPartyRequest", Obj(("targetID", bob.Id), ("other", "pc3")));
            bob.WaitFor("partyRequest");
            // bob joins by party id, which is amy's id.
            bob.Send("sendJoinParty", Obj(("pId", amy.Id), ("name", "pb3")));
            // His joining fills member slot 2 here and shows the second row.
            Assert.True(World.Until(() => Gui.secondMemberUI.activeSelf && Gui.member2.text == "pb3"));
            Assert.Equal(bob.Id, MyParty.Members[2].Id);

            // A member who leaves is taken off the roster.
            bob.Send("sendLeaveParty", Obj(("pId", amy.Id)));
            // A leaving member leaves an empty name in his slot. The other slots keep their
            // places, so amy stays in slot 1.
            Assert.True(World.Until(() => MyParty.Members[2].Name == string.Empty));
            Assert.Equal("pa3", MyParty.Members[1].Name);
            // amy's client is closed without leaving the party, and her slot is cleared as well.
            amy.Dispose();                                                   // and so is one who quits
            Assert.True(World.Until(() => MyParty.Members[1].Name == string.Empty, 3));
        }

        [Fact]
        public void DecliningAPartyInviteClosesTheWindowAndATradeRequestIsDeclinedOnce()
        {
            World.EnterWorld("pc5");
            var amy = Join("pa5", out _);
            amy.Send("sendPartyRequest", Obj(("targetID", MyId)));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            // Declining a party invite closes the window and forms no party.
            World.Run("click TradeRequestDeclineButton");
            Assert.False(Gui.tradeRequestWindow.activeSelf);
            Assert.False(MyParty.InParty || Gui.partyUI.activeSelf);

            amy.Send("sendRequestTrade", Obj(("PlayerName", "pc5"), ("RequesterName", "pa5")));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            World.Run("click TradeRequestDeclineButton");
            Assert.NotNull(amy.WaitFor("declineRequestTrade"));
            World.Run("wait 0.3");
            amy.Sfs.ProcessEvents();
            // After the pause and a pump of amy's events, her count is still 1, so declining a
            // trade request sends declineRequestTrade only once.
            Assert.Equal(1, Received(amy, "declineRequestTrade"));
            Assert.False(Gui.tradeRequestWindow.activeSelf || MyTrade.On);
        }

        /// <summary>
        /// Drives PartyController directly, with no server messages: forming, filling, updating,
        /// removing, leaving and reforming.
        /// </summary>
        [Fact]
        public void PartySlotsJoinLeaveAndDisband()
        {
            World.EnterWorld("pd4");
            var party = MyParty;

            party.FormParty("amy", 7, new Stats(50, 200, 10, 20));
            // A second FormParty while already in a party changes nothing.
            party.FormParty("zed", 9, new Stats());   // already in a party: ignored
            party.Add("bob", 8, new Stats());
            // The party holds this player plus two others, so a third Add is dropped.
            party.Add("cat", 10, new Stats());        // full: ignored
            Assert.Equal(new[] { "pd4", "amy", "bob" }, party.Members.Select(m => m.Name));
            Assert.True(party.Full() && party.IsLeader("pd4") && !party.IsLeader("amy"));

            // Stats are found by member id, 8 being bob. The first Stats argument lands in HP, so
            // bob's HP becomes 5.
            party.UpdateMembers(8, new Stats(5, 60, 1, 9));
            Assert.Equal(5, party.Get("bob").statList[STATS.HP]);

            // Removing id 7 (amy) frees slot 1. The count drops to 2 and the party is no longer
            // full.
            party.RemoveId(7);
            Assert.Equal(2, party.GetCount());
            Assert.False(party.Full());
            party.Add("cat", 10, new Stats());
            // The next Add fills the freed slot 1 instead of appending after bob.
            Assert.Equal("cat", party.Members[1].Name);

            // Leaving only does something for the leader's name. The leader leaving empties the
            // party and resets the party id to -1.
            party.LeaveParty("bob");   // not the leader: nothing
            Assert.Equal(3, party.GetCount());
            party.LeaveParty("pd4");   // the leader: the party ends
            Assert.True(party.Empty());
            Assert.False(party.InParty);
            Assert.Equal(-1, party.GetPartyId());

            party.FormParty("dan", 11, new Stats());
            // The party id follows the leader, so after SetLeader("dan") it is dan's id, 11.
            party.SetLeader("dan");
            Assert.True(party.InParty);
            Assert.Equal(11, party.GetPartyId());
        }

        // ---- trade ----

        internal static SFSObject Offer(string target, int gp, bool accept, string item = "", int amount = 0)
        {
            // Builds a trade state as a partner's client sends it. Every array gets 15 entries,
            // all empty or zero except slot 0, which holds item and amount. Accept, gp and the
            // Target name complete it.
            var o = new SFSObject();
            var names = new SFSArray(); var amounts = new SFSArray(); var blessings = new SFSArray(); var rarities = new SFSArray();
            for (int i = 0; i < 15; i++)
            {
                names.AddUtfString(i == 0 ? item : string.Empty);
                amounts.AddInt(i == 0 ? amount : 0);
                blessings.AddInt(0);
                rarities.AddInt(0);
            }
            o.PutSFSArray("itemNames", names);
            o.PutSFSArray("itemQuantities", amounts);
            o.PutSFSArray("tradeItemBlessings", blessings);
            o.PutSFSArray("tradeItemRarity", rarities);
            o.PutBool("Accept", accept);
            o.PutInt("gp", gp);
            o.PutUtfString("Target", target);
            return o;
        }

        /// <summary>
        /// Sums the amounts of every non-empty "Small Potion" stack, so split stacks count
        /// together.
        /// </summary>
        static int Potions => Me.MyInventory.Items.Where(i => !i.Empty() && i.name == "Small Potion").Sum(i => i.amount);

        /// <summary>Enters with three potions and 50 GP, loaded.</summary>
        static Account EnterWithPotions(string name)
        {
            // Saves 50 gold and inventory row 0. SavedPotions reads a row whose first value is 2
            // as potions, with the second value (3 here) as the amount.
            var account = Account(name, a => { a.Stats[StandInServer.Account.Gold] = 50; a.Inventory[0] = new[] { 2, 3, 0, 0, 0, 0, 0 }; });
            World.EnterWorld(name);
            // Waits until this client has loaded the seeded potions and gold.
            Assert.True(World.Until(() => Potions == 3 && Me.MyInventory.Gold == 50));
            return account;
        }

        /// <summary>
        /// Reads the saved potion total under the store lock.
        /// </summary>
        static int SavedPotions(Account a) { lock (World.Server.Store) return a.Inventory.Values.Where(r => r[0] == 2).Sum(r => r[1]); }

        /// <summary>
        /// This player offers one potion and bob offers 10 GP. Both accept, and this side runs its
        /// half first.
        /// </summary>
        [Fact]
        public void APotionForTenGpFromThePopupChangesEachSideOnceAndIsSaved()
        {
            var account = EnterWithPotions("an5");
            var bob = Join("bo5", out var bobCopy);

            Popup(bobCopy, "Trade Invite");
            Assert.Equal("an5", bob.WaitFor("requestTrade").GetUtfString("RequesterName"));
            bob.Send("sendAcceptTradeRequest", Obj(("PlayerName", "an5")));
            Assert.True(World.Until(() => MyTrade.On && Gui.tradeWindow.activeSelf));
            // The trade target is bob's GameObject on this client.
            Assert.Same(bobCopy, MyTrade.TradeTarget);

            // Each click on inventory slot 0 adds one potion to the offer.
            World.Run("click TradeInventorySlot0");
            Assert.Equal(("Small Potion", 1), (MyTrade.tradeItems[0].Name, MyTrade.tradeItems[0].Amount));
            Assert.Equal("x1", Gui.myTradeAmount[0].text);

            bob.Send("sendTradeState", Offer("an5", 10, false));
            bob.Send("sendAcceptTrade", Obj(("PlayerName", "an5"), ("gp", 10)));
            // The wait lasts until bob's accept and his 10 GP both show on this client.
            Assert.True(World.Until(() => bobCopy.GetComponent<TradeController>().Accept && Gui.theirGpLabel.text == "10GP"));

            // Both accepted: "an5" sorts first, so this side does its half and tells bob.
            World.Run("click TradeButton");
            // This side first sends its offer as synchTrade, then executeTrade.
            var state = bob.WaitFor("synchTrade");
            Assert.Equal("Small Potion", state.GetSFSArray("itemNames").GetUtfString(0));
            Assert.NotNull(bob.WaitFor("executeTrade"));
            Assert.True(World.Until(() => !MyTrade.On && !Gui.tradeWindow.activeSelf));
            // Three potions less the one given leaves 2. Fifty gold plus bob's 10 makes 60.
            Assert.Equal(2, Potions);
            Assert.Equal(60, Me.MyInventory.Gold);
            // The server saves the new totals as well.
            Assert.True(World.Until(() => SavedPotions(account) == 2 && account.GetStat(StandInServer.Account.Gold) == 60));

            // After the pause nothing has changed twice and bob got one executeTrade, so the trade
            // ran once.
            World.Run("wait 1.5");
            Assert.Equal((2, 60), (Potions, Me.MyInventory.Gold));
            Assert.Equal(1, Received(bob, "executeTrade"));

            // Logging in again loads the saved 2 potions and 60 gold back from the server.
            LoginAgain("an5");
            Assert.True(World.Until(() => Potions == 2 && Me.MyInventory.Gold == 60));
        }

        /// <summary>
        /// Here this player buys amy's potion for 10 GP and must wait for her executeTrade before
        /// its own inventory changes.
        /// </summary>
        [Fact]
        public void TenGpForAPotionFromARequestWaitsForThePartnersExecute()
        {
            var account = EnterWithPotions("zo6");
            var amy = Join("am6", out var amyCopy);

            amy.Send("sendRequestTrade", Obj(("PlayerName", "zo6"), ("RequesterName", "am6")));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            Assert.Contains("am6", Gui.tradeRequestLabel.text);
            World.Run("click TradeRequestAcceptButton");
            Assert.NotNull(amy.WaitFor("acceptRequestTrade"));
            Assert.True(MyTrade.On && Gui.tradeWindow.activeSelf && !Gui.tradeRequestWindow.activeSelf);
            World.Run("wait 0.1");                                       // the GP field is still empty
            // No exception from centralGUI.Update while the GP field is still empty.
            Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains("centralGUI.Update"));

            // Ten GP through the GP editor.
            World.Run("click EditGpButton", "type GpInput 10", "wait 0.1", "click SetGpButton");
            // The GP editor sets GpSending and closes its window.
            Assert.Equal(10, MyTrade.GpSending);
            Assert.False(Gui.gpEditWindow.activeSelf);

            amy.Send("sendTradeState", Offer("zo6", 0, false, "Small Potion", 1));
            amy.Send("sendAcceptTrade", Obj(("PlayerName", "zo6"), ("gp", 0)));
            // Waits until amy's accept and her one-potion offer both show here.
            Assert.True(World.Until(() => amyCopy.GetComponent<TradeController>().Accept && Gui.theirTradeAmount[0].text == "x1"));

            World.Run("click TradeButton");
            // Accepting sends acceptTrade carrying this side's 10 GP.
            Assert.Equal(10, amy.WaitFor("acceptTrade").GetInt("gp"));
            World.Run("wait 0.5");
            Assert.Equal(3, Potions);   // "am6" sorts first: her client does the first half

            // amy's execute lets this side do its half: potions go from 3 to 4, and gold from 50
            // to 40.
            amy.Send("sendExecuteTrade", Obj(("PlayerName", "zo6")));
            Assert.True(World.Until(() => !MyTrade.On));
            Assert.Equal(4, Potions);
            Assert.Equal(40, Me.MyInventory.Gold);
            // The server saves the same totals, and LoginAgain loads them back.
            Assert.True(World.Until(() => SavedPotions(account) == 4 && account.GetStat(StandInServer.Account.Gold) == 40));

            LoginAgain("zo6");
            Assert.True(World.Until(() => Potions == 4 && Me.MyInventory.Gold == 40));
        }

        [Fact]
        public void DeclineAndCancelChangeNothingAndAnOfferCanBeTakenBack()
        {
            var account = EnterWithPotions("ca7");
            var bob = Join("bo7", out var bobCopy);

            // Declined.
            Popup(bobCopy, "Trade Invite");
            bob.WaitFor("requestTrade");
            bob.Send("sendDeclineTradeRequest", Obj(("PlayerName", "ca7")));
            // A declined request shows up as a chat line naming bob.
            Assert.True(World.Until(() => centralGUI.entries.Cast<centralGUI.ChatEntry>().Any(e => e.text.Contains("bo7 has declined"))));
            Assert.False(MyTrade.On);

            // Accepted, offers made and taken back, then cancelled from each side.
            bob.Send("sendRequestTrade", Obj(("PlayerName", "ca7"), ("RequesterName", "bo7")));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            World.Run("click TradeRequestAcceptButton");
            Assert.True(World.Until(() => MyTrade.On));
            // Four clicks with only three potions in the bag cap the offer at 3.
            World.Run("click TradeInventorySlot0", "click TradeInventorySlot0", "click TradeInventorySlot0", "click TradeInventorySlot0");
            Assert.Equal(3, MyTrade.tradeItems[0].Amount);   // no more than the bag holds
            // Clicking the offered icon or its slot takes back one each time: 3, then 2, then 1.
            World.Run("click MyTradeIcon0");
            Assert.Equal(2, MyTrade.tradeItems[0].Amount);
            World.Run("click MyTradeSlot0", "wait 0.1");
            Assert.Equal(1, MyTrade.tradeItems[0].Amount);
            Assert.Equal("x1", Gui.myTradeAmount[0].text);

            // Cancelling sends endTrade to bob, closes the window and clears the offered slot.
            World.Run("click CancelTradeButton");
            Assert.NotNull(bob.WaitFor("endTrade"));
            Assert.False(MyTrade.On || Gui.tradeWindow.activeSelf);
            Assert.Equal(string.Empty, MyTrade.tradeItems[0].Name);

            bob.Send("sendRequestTrade", Obj(("PlayerName", "ca7"), ("RequesterName", "bo7")));
            Assert.True(World.Until(() => Gui.tradeRequestWindow.activeSelf));
            World.Run("click TradeRequestAcceptButton", "click TradeInventorySlot0");
            // bob ends a trade while this side has an item offered.
            bob.Send("sendEndTrade", Obj(("PlayerName", "ca7")));
            Assert.True(World.Until(() => !MyTrade.On && !Gui.tradeWindow.activeSelf));

            World.Run("wait 0.5");
            // Neither the cancel nor bob's end moves anything: 3 potions and 50 gold here, and 3
            // potions saved.
            Assert.Equal((3, 50), (Potions, Me.MyInventory.Gold));
            Assert.Equal(3, SavedPotions(account));
        }

        // ---- flash mail ----

        static string[] Rows => Gui.FlashMailData.NewMessageLabels.Select(l => l.text).ToArray();

        [Fact]
        public void MailFromAnotherPlayerIsKeptReadAfterTheNextLoginAndDeleted()
        {
            // The account starts with an empty mailbox.
            var account = Account("ma8", a => { });
            World.EnterWorld("ma8");
            var bob = Join("mb8", out _);

            // F3 opens the mail window, whose rows are all empty at first.
            World.Run("key F3");
            Assert.True(World.Until(() => Gui.FlashMailData.FlashMailObject.activeSelf));
            Assert.All(Rows, r => Assert.Equal(string.Empty, r));

            // Mail from bob lands in message slot 0 and is saved to the account.
            bob.Send("sendMail", Obj(("m", "See you at the gate"), ("s", "mb8"), ("r", "ma8"), ("su", "Meet")));
            Assert.True(World.Until(() => GOD.flashMailHolder.myMessages[0] != null));
            Assert.Equal(("See you at the gate", "mb8", "Meet"), (GOD.flashMailHolder.myMessages[0].Message, GOD.flashMailHolder.myMessages[0].Sender, GOD.flashMailHolder.myMessages[0].Subject));
            Assert.True(World.Until(() => { lock (World.Server.Store) return account.Mail.Count == 1; }));

            LoginAgain("ma8");
            World.Run("key F3");
            Assert.True(World.Until(() => Gui.FlashMailData.FlashMailObject.activeSelf));
            // After logging in again the saved mail loads back, with its subject in the first row.
            Assert.Equal(new[] { "Meet", "", "", "", "" }, Rows);
            // MailRow1 is the first row, slot 0, and selecting it fills the message and sender
            // labels.
            World.Run("click MailRow1");
            Assert.Equal("See you at the gate", Gui.FlashMailData.MessageLabel.text);
            Assert.Equal("mb8", Gui.FlashMailData.UsernameLabel.text);

            // Deleting clears the row, the message slot and the saved mail.
            World.Run("click DeleteMailButton");
            Assert.Equal(string.Empty, Rows[0]);
            Assert.Null(GOD.flashMailHolder.myMessages[0]);
            Assert.True(World.Until(() => { lock (World.Server.Store) return account.Mail.Count == 0; }));
        }

        [Fact]
        public void MailSentToANamedPlayerReachesOnlyThatPlayer()
        {
            World.EnterWorld("mc9");
            var bob = Join("mb9", out _);
            var eve = Join("me9", out _);

            // A mail typed and sent through the window goes out and closes the window.
            World.Run("key F3", "click NewMailButton", "type MailUsernameInput mb9", "type MailSubjectInput Hi", "type MailMessageInput Hello there", "click SendMailButton");
            var mail = bob.WaitFor("mail");
            Assert.Equal(("Hello there", "mc9", "mb9", "Hi"), (mail.GetUtfString("m"), mail.GetUtfString("s"), mail.GetUtfString("r"), mail.GetUtfString("su")));
            Assert.False(Gui.FlashMailData.FlashMailObject.activeSelf);
            // The short WaitFor only gives eve time. The count after it must still be 0.
            eve.WaitFor("mail", 0.3f);
            Assert.Equal(0, Received(eve, "mail"));
        }

        [Fact]
        public void TheListScrollsSelectionFollowsTheOffsetAndDeletedSlotsAreReused()
        {
            // Three mails are saved before login, filling slots 0 to 2.
            Account("md10", a =>
            {
                foreach (var n in new[] { "one", "two", "three" })
                    a.Mail.Add(new Mail { Sender = "s-" + n, Subject = n, Message = "m-" + n });
            });
            World.EnterWorld("md10");
            var bob = Join("mb10", out _);

            World.Run("key F3");
            Assert.True(World.Until(() => Rows[2] == "three"));
            // MailUpButton moves the list by one, so the first row now shows slot 1 ("two").
            World.Run("click MailUpButton");
            Assert.Equal(new[] { "two", "three", "", "", "" }, Rows);
            // Selection follows the offset: MailRow1 opens slot 1, not slot 0.
            World.Run("click MailRow1");
            Assert.Equal("m-two", Gui.FlashMailData.MessageLabel.text);
            Assert.Equal("s-two", Gui.FlashMailData.UsernameLabel.text);
            // MailRow3 maps to an empty slot, so the labels keep showing "two".
            World.Run("click MailRow3");   // an empty slot shows nothing new
            Assert.Equal("m-two", Gui.FlashMailData.MessageLabel.text);

            // Deleting "two" frees slot 1, which leaves the first row empty and "three" in the
            // second.
            World.Run("click MailRow1", "click DeleteMailButton");
            Assert.Equal(new[] { "", "three", "", "", "" }, Rows);
            bob.Send("sendMail", Obj(("m", "m-four"), ("s", "mb10"), ("r", "md10"), ("su", "four")));
            // New mail takes the freed slot 1 instead of going after "three".
            Assert.True(World.Until(() => GOD.flashMailHolder.myMessages[1] != null));
            Assert.Equal("four", GOD.flashMailHolder.myMessages[1].Subject);
        }

        // ---- friends ----

        static string[] GuiLabels => UnityEngine.GUI.LastFrameControls.Where(c => c.Kind == "Label").Select(c => c.Text).ToArray();

        /// <summary>Enters with one saved friend and waits until the list has loaded it.</summary>
        static Account EnterWithAFriend(string name)
        {
            // The saved friend is "old" plus the name, so the list starts with one friend who is
            // offline.
            var account = Account(name, a => a.Friends.Add("old" + name));
            World.EnterWorld(name);
            // The second argument, 12, is passed to World.Until for this wait.
            Assert.True(World.Until(() => GOD.FriendsHolder.Friends.Count == 1, 12));
            return account;
        }

        [Fact]
        public void AFriendInviteKeepsThePlayerSavedShownOnlineAndLoadedAgain()
        {
            var account = EnterWithAFriend("fa11");
            var bob = Join("fb11", out var bobCopy);

            Popup(bobCopy, "Friend Invite");
            // The invite saves bob after the existing friend.
            Assert.True(World.Until(() => { lock (World.Server.Store) return account.Friends.SequenceEqual(new[] { "oldfa11", "fb11" }); }));
            // A second invite to the same player adds no duplicate; after the pause the list still
            // has two.
            Popup(bobCopy, "Friend Invite");
            World.Run("wait 1.2");
            Assert.Equal(new[] { "oldfa11", "fb11" }, GOD.FriendsHolder.Friends.Select(f => f.Name));

            // Holding P draws the friends list with each friend's online status.
            World.Run("hold P", "wait 0.3", "release P", "wait 0.1");
            Assert.Contains("fb11 - Online", GuiLabels);
            Assert.Contains("oldfa11 - Offline", GuiLabels);

            bob.Dispose();
            Assert.True(World.Until(() => Copy("fb11") == null));
            // The first P press draws no fb11 line. The second draws it again, now Offline.
            World.Run("key P", "wait 0.1");
            Assert.Empty(GuiLabels.Where(l => l.StartsWith("fb11")));
            World.Run("key P", "wait 0.1");
            Assert.Contains("fb11 - Offline", GuiLabels);

            LoginAgain("fa11");
            Assert.True(World.Until(() => GOD.FriendsHolder.Friends.Count == 2, 12));
            // Both friends load again after a new login. Their order may differ, so they are
            // compared sorted.
            Assert.Equal(new[] { "fb11", "oldfa11" }, GOD.FriendsHolder.Friends.Select(f => f.Name).OrderBy(n => n));
        }

        // ---- the IMGUI player menu ----

        [Fact]
        public void ThePlayerMenuActsOnceOnTheClickedPlayerAndCloses()
        {
            EnterWithAFriend("pm12");
            var bob = Join("pn12", out var bobCopy);
            var menu = bobCopy.GetComponent<popupMenu>();
            // A Mouse1 press over a player opens that player's IMGUI menu.
            void RightPress(GameObject who) => PressOver(who, "Mouse1");   // the menu opens over who

            RightPress(bobCopy);
            World.Run("wait 0.1");
            Assert.Contains("Form Party", UnityEngine.GUI.LastFrameControls.Select(c => c.Text));
            // "gui Add Friend" clicks the IMGUI button. The friend is added, and the menu closes
            // after acting.
            World.Run("gui Add Friend", "wait 0.2");
            Assert.Equal(new[] { "oldpm12", "pn12" }, GOD.FriendsHolder.Friends.Select(f => f.Name));
            Assert.False(menu.Active);

            RightPress(bobCopy);
            World.Run("wait 0.1", "gui Trade", "wait 0.5");
            bob.WaitFor("requestTrade");
            // The Trade choice sends exactly one requestTrade.
            Assert.Equal(1, Received(bob, "requestTrade"));
            Assert.False(menu.Active);

            RightPress(bobCopy);
            World.Run("wait 0.1", "gui Form Party", "wait 0.2");
            // Form Party puts bob into this player's party.
            Assert.True(MyParty.InParty && MyParty.Contains("pn12"));

            // The player's own menu: Leave Party, which the leader's leaving makes a disband.
            var mine = GOD.mainPlayer.GetComponent<popupMenu>();
            // This player's own menu offers Leave Party. This player leads the party, so leaving
            // ends it and closes the menu.
            RightPress(GOD.mainPlayer);
            World.Run("wait 0.1", "gui Leave Party", "wait 0.2");
            Assert.False(MyParty.InParty);
            Assert.False(mine.Active);
        }

        // ---- guild ----

        [Fact]
        public void GuildRankAndTierRiseWithPointsGoldAndFilledSlotsAndAnInviteJoins()
        {
            World.EnterWorld("ga13");
            var guild = GOD.guildHolder;
            // With the default member list this player holds no rank.
            Assert.Equal(MemberRanks.NonMember, guild.GetPlayerRank());
            // SetPlayerRank has no effect while this player's name is in none of the slots.
            guild.SetPlayerRank(MemberRanks.Leader);                     // not in the default empty slots: no rank
            Assert.Equal(MemberRanks.NonMember, guild.GetPlayerRank());

            var members = new MemberInformation[12];
            for (int i = 0; i < members.Length; i++) members[i] = new MemberInformation();
            members[0].MemberName = "ga13";
            members[0].MemberRank = MemberRanks.Leader;
            // Nine of the twelve slots get names: this player plus m1 to m8.
            for (int i = 1; i < 9; i++) members[i].MemberName = "m" + i;   // 9 of 12 slots filled
            guild.GuildMemberList = members;
            // With this player's name in slot 0, the rank comes from that slot.
            Assert.Equal(MemberRanks.Leader, guild.GetPlayerRank());

            guild.GuildBank.Gold = 60000;
            guild.GuildPoints = 20;
            // With 60000 gold and 20 points, the rank reads 5.
            Assert.Equal(5, guild.GuildRank);
            Assert.Equal(Tiers.Tier12, guild.GuildTier);   // Tier11 needs 10 members
            members[9].MemberName = "m9";
            // The list is assigned again after filling slot 9. With ten named members the tier
            // moves from Tier12 to Tier11.
            guild.GuildMemberList = members;
            Assert.Equal(Tiers.Tier11, guild.GuildTier);

            // An invite as RPC "openGuildRequest" brings it: the request window, then joining.
            lock (World.Server.Store) World.Server.Store.Guilds["Knights13"] = new Guild { Name = "Knights13", Leader = "gl13" };
            // The guild name is cleared and only empty slots are kept, so the invite finds this
            // player outside any guild.
            guild.Name = string.Empty;
            guild.GuildMemberList = new[] { new MemberInformation(), new MemberInformation(), new MemberInformation() };
            var pc = GOD.mainPlayer.GetComponent<PlayerController>();
            // The RPC is called inside a frame with this player's own view id, and it opens the
            // request window naming the guild.
            Commands.InFrame(() => pc.openGuildRequest(pc.photonView.viewID, "gl13", "Knights13"));
            Assert.True(Gui.tradeRequestWindow.activeSelf);
            Assert.Contains("Knights13", Gui.tradeRequestLabel.text);
            // Accepting joins as Member, and the server saves the guild name on the account.
            World.Run("click TradeRequestAcceptButton");
            Assert.Equal(("Knights13", "Member"), (pc.GuildName, pc.GuildRank));
            Assert.Equal(MemberRanks.Member, guild.GetPlayerRank());
            Assert.True(World.Until(() => World.Server.Store.Find("ga13").Guild == "Knights13"));
        }
    }
}
