// Chat typed and received with a second client, tabs, system lines, admin and unstuck
// commands, NPC talk and the chat log; and the routing rules of systemGod.ApplyGlobalChatText.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameHost;
using RPGBox.Beings;
using RPGBox.Items;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test enters under its own account name, so no test sees another's player or session;
    /// Dispose disconnects to end that session before the next test logs in.
    /// </summary>
    public class ChatTests : IDisposable
    {
        // The chat lines are static and outlive a scene: each test starts with none.
        public ChatTests() => centralGUI.entries.Clear();

        public void Dispose()
        {
            // GOD.netController can be null here, and a throw from Dispose would fail a test whose
            // assertions all passed.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// The label shows only the selected tab's lines, with their colour and style tags, so
        /// assertions on it check both tab filtering and formatting.
        /// </summary>
        static string Shown => GOD.guiHolder.chatLabel.text;
        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>
        /// Unlike Shown, this searches every stored entry whatever the tab, by substring, so "hi"
        /// also matches any longer line holding those letters. Cast lets LINQ run over entries as
        /// ChatEntry values.
        /// </summary>
        static centralGUI.ChatEntry[] Lines(string text) => centralGUI.entries.Cast<centralGUI.ChatEntry>().Where(e => e.text.Contains(text)).ToArray();

        /// <summary>The player clicks the chat input, types and presses Enter.</summary>
        static void Say(string text) => World.Run("click ChatInput", "type ChatInput " + text, "key Return");

        /// <summary>A chat line from the peer, as NetworkController sends it.</summary>
        static void PeerSays(Peer peer, string name, string str, Vector3 pos, int zone = 0)
        {
            var o = new SFSObject();
            // x, y, z and zone are what the receiving client compares with its own player to
            // decide whether the line is in range and in its zone.
            o.PutUtfString("name", name); o.PutUtfString("str", str); o.PutInt("mine", 0);
            o.PutFloat("x", pos.x); o.PutFloat("y", pos.y); o.PutFloat("z", pos.z); o.PutInt("zone", zone);
            peer.Send("sendMessage", o);
        }

        /// <summary>Enters the world as "moddy", the account the server's moderator setting names, an admin once spawned.</summary>
        internal static void EnterAsModerator()
        {
            World.Until(() => !World.Server.Sfs.Users.Contains("moddy"));   // the last test's session has closed
            // After the first test that uses moddy, the account stays in the server's store, so
            // later logins must reuse its password; only a missing account falls back to
            // "secret1".
            var account = World.Server.Store.Find("moddy");
            World.EnterWorld("moddy", account != null ? account.Password : "secret1");
            // Failing here, with a 3 second limit, stops the admin tests before they send commands
            // that a non-admin would silently ignore.
            Assert.True(World.Until(() => GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin, 3));
        }

        /// <summary>
        /// Lines arrive through network events over several frames, so this polls for up to 3
        /// seconds and returns false, which callers assert, if the text never shows.
        /// </summary>
        static bool ShownSoon(string text) => World.Until(() => Shown.Contains(text), 3);

        [Fact]
        public void ATypedLineShowsAndReachesTheOtherClientPrefixedByTab()
        {
            World.EnterWorld("c1");
            using var peer = new Peer("c1b");

            Say("hello there");
            // WaitFor blocks until the peer has received a "message" command, which is the relay
            // of the line just typed.
            var msg = peer.WaitFor("message");
            Assert.Equal("c1", msg.GetUtfString("name"));
            Assert.Equal("hello there", msg.GetUtfString("str"));
            Assert.Equal(0, msg.GetInt("mine"));
            // The line carries the sender's current warp location as its zone and the player's
            // position, which other clients use to filter it.
            Assert.Equal(GOD.warpHolder.CurrentLocation, msg.GetInt("zone"));
            Assert.Equal(GOD.mainPlayer.transform.position.x, msg.GetFloat("x"));
            // A line of one's own carries a different name colour tag from a peer's line in the
            // next test, with the message tag after the name.
            Assert.True(ShownSoon("[ECCA62]c1:[-][/u][/i] [E5CE99]hello there"));
            // Enter both sends the line and clears the input field.
            Assert.Equal(string.Empty, GOD.guiHolder.chatInput.value);

            World.Run("click WorldTab");
            Say("hi all");
            // Received still holds the earlier "hello there", so the loop pumps the peer with 0.1
            // second waits until the exact "/world hi all" appears: a line typed in the world tab
            // goes out with the "/world " prefix added.
            Assert.True(World.Until(() => { peer.WaitFor("message", 0.1f); return peer.Received.Any(r => r.cmd == "message" && r.data.GetUtfString("str") == "/world hi all"); }));
            Assert.True(ShownSoon("hi all"));
            // The world tab does not show the local line typed before it.
            Assert.DoesNotContain("hello there", Shown);
        }

        [Fact]
        public void LinesFromTheOtherClientShowInTheirTabsByRangeZoneAndParty()
        {
            World.EnterWorld("c2");
            using var peer = new Peer("c2b");
            var here = GOD.mainPlayer.transform.position;

            // The three filtered lines go out before "close by", so once that line shows, the
            // earlier ones have had their chance to arrive and the Assert.Empty checks below mean
            // something.
            PeerSays(peer, "c2b", "far away", here + new Vector3(2000f, 0f, 0f));
            // Same position, but zone 4 is not the player's zone here, so the line is hidden.
            PeerSays(peer, "c2b", "other zone", here, 4);
            PeerSays(peer, "c2b", "/party not yours", here);
            PeerSays(peer, "c2b", "close by", here + new Vector3(5f, 0f, 0f));
            // The whole prefix, leading spaces and tags included, is asserted, so any change to
            // how a peer's line is formatted fails here.
            Assert.True(ShownSoon("       [i][u][00BFFF]c2b:[-][/u][/i] [E5CE99]close by"));
            PeerSays(peer, "c2b", "/world hi", here);
            // Type 2 is the world channel, as the bare "/world" line in the routing test shows.
            Assert.True(World.Until(() => Lines("hi").Any(e => e.type == 2)));
            Assert.Empty(Lines("far away"));
            Assert.Empty(Lines("other zone"));
            Assert.Empty(Lines("not yours"));
            Assert.DoesNotContain("[E5CE99]hi[-]", Shown);

            World.Run("click WorldTab");
            Assert.True(ShownSoon("[E5CE99]hi[-]"));
            Assert.DoesNotContain("close by", Shown);

            // Once the peer is in the local player's party by name and id, its "/party" lines are
            // shown, which the same line was not before.
            GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().FormParty("c2b", peer.Id, new Stats(50, 50, 50, 50));
            PeerSays(peer, "c2b", "/party now yours", here);
            World.Run("click PartyTab");
            Assert.True(ShownSoon("now yours"));
            Assert.DoesNotContain("[E5CE99]hi[-]", Shown);
        }

        [Fact]
        public void RoutingPartyOnceShortCommandsWhispersAndGuild()
        {
            World.EnterWorld("c2r");
            // ApplyGlobalChatText is called directly, without the network. Its arguments are
            // sender, text, 1 for the local player's own line or 0 for another's, position and
            // zone.
            var sg = GOD.systemHolder;
            var at = GOD.mainPlayer.transform.position;
            var party = GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>();

            // The sender's own party line: once, cut once.
            party.FormParty("amy", 7, new Stats(50, 50, 50, 50));
            // Exactly one entry of "to the gate" means the prefix was cut once and the line added
            // once, not echoed again as a relay.
            sg.ApplyGlobalChatText("c2r", "/party to the gate", 1, at, 0);
            Assert.Equal(new[] { "to the gate" }, Lines("gate").Select(e => e.text));
            // A party line from one outside the party is not shown.
            sg.ApplyGlobalChatText("zed", "/party sneaky", 0, at, 0);
            Assert.Empty(Lines("sneaky"));

            // Short slash lines are whispers to nobody, not errors.
            foreach (var s in new[] { "/", "/w", "/par", "/spir", "/unstu" }) sg.ApplyGlobalChatText("zed", s, 0, at, 0);
            // A bare channel prefix is an empty line in that channel.
            sg.ApplyGlobalChatText("zed", "/world", 0, at, 0);
            sg.ApplyGlobalChatText("c2r", "/party", 1, at, 0);
            // Only the two bare prefixes give empty entries: type 2 for world and type 3 for
            // party. None of the five short lines adds one, and a throw from any of them would
            // have stopped the test earlier.
            Assert.Equal(new[] { (2, ""), (3, "") }, centralGUI.entries.Cast<centralGUI.ChatEntry>().Where(e => e.text == "").Select(e => (e.type, e.text)));

            // Whispers: to me from another, and my own to another, show in the local tab; another's to a third do not.
            sg.ApplyGlobalChatText("zed", "/c2r psst", 0, at, 0);
            sg.ApplyGlobalChatText("c2r", "/zed back", 1, at, 0);
            sg.ApplyGlobalChatText("zed", "/amy secret", 0, at, 0);
            // The shown text keeps the space after the name: "/c2r psst" with "/c2r" cut leaves "
            // psst".
            Assert.True(ShownSoon("[00BFFF]zed:[-][/u][/i] [E5CE99] psst"));
            Assert.Contains("[ECCA62]c2r:[-][/u][/i] [E5CE99] back", Shown);
            // zed's whisper to amy is neither from nor to c2r, so no entry exists for it at all.
            Assert.Empty(Lines("secret"));

            // Guild lines: my own go to the guild tab.
            sg.ApplyGlobalChatText("c2r", "/guild rally", 1, at, 0);
            World.Run("click GuildTab");
            Assert.True(ShownSoon("rally"));
            // The guild tab leaves out the whispers that went to the local tab.
            Assert.DoesNotContain("psst", Shown);
        }

        [Fact]
        public void ThePositionLineAndASystemMessageShowOnceAndRunNoCommand()
        {
            EnterAsModerator();
            World.Run("key F8");
            Assert.True(World.Until(() => Lines("Loc#: 0 X:").Length > 0, 2));
            // The wait lets more frames pass, so a position line added on every frame the key is
            // held would show up as more than one.
            World.Run("wait 0.3");
            Assert.Single(Lines("Loc#: 0 X:"));

            // Both messages go through the same path in one frame. "/invul" from the system stays
            // text, even though the player is an admin.
            Commands.InFrame(() => { GOD.SendSystemMessage("/invul"); GOD.SendSystemMessage("The gate opens."); });
            Assert.False(Me.IsInvulnerable);
            var line = Assert.Single(Lines("The gate opens."));
            // System lines carry "System" as their sender, which also names them in the shown
            // line.
            Assert.Equal("System", line.sender);
            Assert.True(ShownSoon("System:[-][/u][/i] [E5CE99]The gate opens."));
        }

        /// <summary>The peer shows as a remote player (its SPlayer variable), and becomes the local player's target.</summary>
        static Peer TargetedPeer(string name)
        {
            var peer = new Peer(name);
            var vars = new SFSObject();
            vars.PutUtfString("Nam", name);
            // These are the fields the receiving client reads from SPlayer to build a remote
            // Player. Every STATS value is set to 100.
            vars.PutInt("Lv", 1); vars.PutInt("Exp", 0); vars.PutInt("RExp", 1000); vars.PutBool("Dead", false);
            vars.PutInt("WStam", 15); vars.PutInt("SStam", 50);
            foreach (STATS s in Enum.GetValues(typeof(STATS))) vars.PutInt(s.ToString(), 100);
            vars.PutBool("G", false); vars.PutInt("R", 0); vars.PutInt("J", 0);
            // Setting the user variable is what makes the local client spawn a People-tagged copy
            // of the peer.
            peer.Sfs.Send(new Sfs2X.Requests.SetUserVariablesRequest(new System.Collections.Generic.List<Sfs2X.Entities.Variables.UserVariable> { new Sfs2X.Entities.Variables.SFSUserVariable("SPlayer", vars) }));
            GameObject copy = null;
            Assert.True(World.Until(() =>
            {
                // The peer's client is not pumped by the game loop, so its events must be
                // processed here for its request to go out and replies to land.
                peer.Sfs.ProcessEvents();
                copy = GameObject.FindGameObjectsWithTag("People").FirstOrDefault(g => g.GetComponent<Player>().Name == name);
                return copy != null;
            }));
            // Target is static, so setting it here is what /kill and the other target commands act
            // on.
            CombatController.Target = copy;
            return peer;
        }

        [Fact]
        public void AnAdminsCommandsRunForTheAdminOnly()
        {
            EnterAsModerator();
            // With no target, /kill does nothing.
            CombatController.Target = null;
            // Sent as the admin's own line with the target cleared, so a throw or a damage message
            // would come here before the peer exists.
            GOD.systemHolder.ApplyGlobalChatText("moddy", "/kill", 1, GOD.mainPlayer.transform.position, 0);
            using var peer = TargetedPeer("c5v");

            Say("/kill");
            var hit = peer.WaitFor("playerTakeDamage");
            // /kill sends int.MaxValue damage aimed at the peer's user id.
            Assert.Equal(int.MaxValue, hit.GetInt("damage"));
            Assert.Equal(peer.Id, hit.GetInt("targetId"));

            Say("/invul");
            Assert.True(World.Until(() => Me.IsInvulnerable, 2));
            Assert.True(ShownSoon("Death mode gone."));
            Say("/add Rusty Sword, 2");
            Assert.True(World.Until(() => Me.MyInventory.Items.Any(i => i.name == "Rusty Sword"), 2));
            var sword = Me.MyInventory.Items.Single(i => i.name == "Rusty Sword");
            // With 2 after the comma, the sword arrives as RARE with amount 1, so that number is
            // not a count.
            Assert.Equal((RARITY.RARE, 1), (sword.rarity, sword.amount));

            // The same lines relayed from another client run nothing here.
            PeerSays(peer, "c5v", "/invul", GOD.mainPlayer.transform.position);
            PeerSays(peer, "c5v", "/add Small Potion, 1", GOD.mainPlayer.transform.position);
            // The marker goes out last, so once it shows, the two commands before it have been
            // handled.
            PeerSays(peer, "c5v", "marker", GOD.mainPlayer.transform.position);
            Assert.True(ShownSoon("marker"));
            // Still invulnerable from the admin's own /invul: the relayed copy neither turned it
            // off nor added the potion.
            Assert.True(Me.IsInvulnerable);
            Assert.DoesNotContain(Me.MyInventory.Items, i => i.name == "Small Potion");
        }

        [Fact]
        public void ANonAdminsKillDoesNothing()
        {
            World.EnterWorld("c5n");
            using var peer = TargetedPeer("c5w");

            Say("/kill");
            Say("/invul");
            World.Run("wait 0.5");
            // WaitFor with a timeout returns null when nothing arrives, so no damage went out for
            // a non-admin's /kill.
            Assert.Null(peer.WaitFor("playerTakeDamage", 0.5f));
            Assert.False(Me.IsInvulnerable);
        }

        [Fact]
        public void UnstuckWarpsOnlyTheOneWhoTypedIt()
        {
            World.EnterWorld("c6");
            using var peer = new Peer("c6b");
            int warps = 0;
            Action counted = () => warps++;
            // StartWarping is static and outlives the test, so the handler is removed in finally
            // even when an assertion fails.
            warpingGod.StartWarping += counted;
            try
            {
                PeerSays(peer, "c6b", "/unstuck", GOD.mainPlayer.transform.position);
                PeerSays(peer, "c6b", "marker", GOD.mainPlayer.transform.position);
                Assert.True(ShownSoon("marker"));
                // A relayed /unstuck, handled before the marker showed, warped nobody here.
                Assert.Equal(0, warps);

                Say("/unstuck");
                Assert.Equal(1, warps);
                // Unstuck sends the player to the root town's location.
                Assert.Equal("Aqua Polis Root", GOD.guiHolder.warpLocationName);
            }
            finally { warpingGod.StartWarping -= counted; }
        }

        [Fact]
        public void AfterTheSceneReloadsAWarpReachesOnlyTheLiveChat()
        {
            World.EnterWorld("c6r");
            Commands.InFrame(() => GOD.systemHolder.ReloadLevel());
            // Up to 10 seconds for the reloaded scene's GUI to return to the login panel while the
            // connection stays logged in.
            Assert.True(World.Until(() => GOD.guiHolder != null && GOD.guiHolder.LoginMain.activeSelf && GOD.netController.IsLoggedIn, 10));
            // Unity's overloaded != null is false for a destroyed object, so every handler still
            // on the static event must belong to a live object, not one left from the old scene.
            Assert.All(warpingGod.StartWarping.GetInvocationList(), d => Assert.True(d.Target is UnityEngine.Object o && o != null));
        }

        [Fact]
        public void InteractNearTheNpcPutsItsNextLineInChatAndLoops()
        {
            World.EnterWorld("c7");
            var npc = GameObject.FindWithTag("Infonaut").GetComponent<npcChat>();
            // One unit from the NPC is within its talking range.
            GOD.mainPlayer.transform.position = Scenes.InfonautPoint + new Vector3(1f, 0f, 0f);

            World.Run("key E");
            Assert.True(ShownSoon("Infonaut:[-][/u][/i] [E5CE99]" + npc.instances[0]));
            // Three presses give the first line, the second, then the first again, so the lines
            // loop after the second.
            World.Run("key E", "key E");
            Assert.Equal(2, Lines(npc.instances[0]).Length);
            Assert.Single(Lines(npc.instances[1]));

            // Ten units away is out of range: E adds no further line.
            GOD.mainPlayer.transform.position = Scenes.InfonautPoint + new Vector3(10f, 0f, 0f);
            World.Run("key E");
            // Only the one entry of the second line exists, so the out-of-range press added
            // nothing.
            Assert.Single(Lines(npc.instances[1]));
        }

        [Fact]
        public void TheChatLogSavesToItsFileAndLoadsInTheNextRun()
        {
            var file = Path.Combine(Application.dataPath, "ChatLog.xml");
            // Deleting first keeps a file from an earlier run from satisfying the assertion.
            File.Delete(file);
            World.EnterWorld("c8");
            Say("for the log");
            World.Run("click SaveChatLogButton");
            // Each saved line has the form "sender: text \n".
            Assert.Contains("c8: for the log \n", File.ReadAllText(file));

            GOD.netController.Disconnect();
            World.EnterWorld("c8b");
            var log = GOD.guiHolder.chatGameObject.GetComponent<chatlogger>();
            World.Run("click LoadChatLogButton");
            // The loaded text is read from the private _data field by reflection, since the test
            // finds no public way to reach it.
            var data = (string)typeof(chatlogger).GetField("_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(log);
            Assert.Contains("c8: for the log", data);
        }
    }
}
