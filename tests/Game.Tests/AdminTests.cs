// The admin tools behind the gate, as the account the server's moderator setting names
// ("moddy"): event and spawn windows, chests, timed spawns, info boards, the spirit camera, props a
// second client sees, moves and loses, the kick; none of it for a player who is not an admin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameHost;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each [Fact] and calls Dispose after it, so the
    /// netController disconnect below runs after every test here, pass or fail.
    /// </summary>
    public class AdminTests : IDisposable
    {
        public void Dispose()
        {
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// This is a property that searches again on every read instead of caching. Each use finds
        /// the adminGod on whatever object carries the systemGod tag at that moment.
        /// </summary>
        static adminGod Admin => GameObject.FindWithTag("systemGod").GetComponent<adminGod>();
        /// <summary>
        /// This matches names exactly, so it counts spawned copies by their clone name. For
        /// example, Count("Goblin(Clone)") counts goblins but not an object named "Goblin".
        /// </summary>
        static int Count(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
        /// <summary>
        /// This is true when any control recorded in GUI.LastFrameControls has exactly this text.
        /// The tests use it to check whether the admin buttons, such as "Reset Chests" and
        /// "Goblin", are on screen.
        /// </summary>
        static bool Drawn(string text) => GUI.LastFrameControls.Any(c => c.Text == text);

        /// <summary>
        /// Slash commands such as /spirit and /spawn are typed into ChatInput and sent with Return.
        /// LocalTab is clicked after each one.
        /// </summary>
        static void Say(string text) => World.Run("click ChatInput", "type ChatInput " + text, "key Return", "click LocalTab");

        [Fact]
        public void BackquoteOpensTheAdminWindowsAndF7TheStatWindow()
        {
            ChatTests.EnterAsModerator();
            World.Run("key BackQuote", "wait 0.1");

            Assert.True(Admin.eventWindow.activeSelf);
            Assert.True(Drawn("Reset Chests") && Drawn("Goblin") && Drawn("Chest Template"));
            World.Run("key F7");
            Assert.True(Admin.alterStatHolder.activeSelf);

            // A second BackQuote must hide the event window and also stop drawing its buttons.
            // Both checks are needed because the window object and the drawn controls are
            // separate.
            World.Run("key BackQuote", "wait 0.1");
            Assert.False(Admin.eventWindow.activeSelf);
            Assert.False(Drawn("Reset Chests") || Drawn("Goblin"));
        }

        [Fact]
        public void APlayerWhoIsNotAnAdminGetsNoneOfIt()
        {
            // "a0" is not the moderator name, so every admin entry point tried below is expected
            // to have no effect.
            World.EnterWorld("a0");
            var shown = new List<IMMOItem>();
            // This second client watches the MMO items of the room. `using var` disposes it when
            // the test ends.
            using var peer = ItemWatcher("a0b", shown);
            World.Run("key BackQuote", "key F7", "wait 0.1");
            Assert.False(Admin.eventWindow.activeSelf || Admin.alterStatHolder.activeSelf);
            Assert.False(Drawn("Reset Chests") || Drawn("Goblin"));

            Say("/spirit");
            Say("/spawn 0");
            // Neither command may change anything: the AdminCamera stays off and the player keeps
            // control.
            Assert.False(Camera.main.GetComponent<AdminCamera>().enabled);
            Assert.True(LocomotionController.IsControllable);

            // A prop an admin placed elsewhere shows here but cannot be selected.
            var spawn = new SFSObject();
            // This builds the same message an admin's client would send: prop 1, with zero
            // position, zero rotation and unit scale, each as three floats. The test expects prop
            // 1 to appear as "Crate(Clone)".
            spawn.PutInt("PropNum", 1);
            foreach (var key in new[] { "SpawnPos", "SpawnRotation", "SpawnScale" })
            {
                var arr = new SFSArray();
                for (int i = 0; i < 3; i++) arr.AddFloat(key == "SpawnScale" ? 1f : 0f);
                spawn.PutSFSArray(key, arr);
            }
            peer.Send("sendPropSpawn", spawn);
            // The peer must be shown exactly one item, and this client must build one crate from
            // it.
            Assert.True(PeerUntil(peer, () => shown.Count == 1 && Count("Crate(Clone)") == 1));
            World.Run("click Crate(Clone)");
            // For a non-admin, clicking the crate leaves the gizmo with nothing selected.
            Assert.Null(GameObject.Find("GizmoAdvancedCS").GetComponent<GizmoControllerCS>().GetSelectedObject());
            Assert.Equal(0, Count("Barrel(Clone)"));
            Assert.Single(shown);

            // The admin's client takes it away again (the room keeps props for newcomers).
            var gone = new SFSObject();
            // The prop is named by the Id of the MMO item the peer was shown.
            gone.PutInt("pId", shown[0].Id);
            peer.Send("sendPropDestruction", gone);
            Assert.True(PeerUntil(peer, () => shown.Count == 0));
        }

        [Fact]
        public void AGoldChestAndInfoBoardsSpawnAndResetChestsRemovesEveryChest()
        {
            ChatTests.EnterAsModerator();
            // The first spawn types 250 for Gold, and the second types 2 for Chest Template.
            World.Run("key BackQuote", "click ItemList", "click Gold", "type ItemNumberInput 250", "click SpawnItemButton",
                      "click ItemList", "click Chest Template", "type ItemNumberInput 2", "click SpawnItemButton");
            var chests = GameObject.FindGameObjectsWithTag("treasure");
            // After both spawns there must be three treasure-tagged objects, and one of them must
            // hold exactly the 250 typed for Gold.
            Assert.Equal(3, chests.Length);
            Assert.Contains(chests, c => c.GetComponent<treasure>().gold == 250);

            World.Run("click InfoBoardButton", "click InfoBoardBlueButton", "click InfoBoardRedButton");
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Count("Info Board(Clone)"), Count("Info Board Blue(Clone)"), Count("Info Board Red(Clone)") });

            World.Run("click MiscListButton");
            // Each entry is its index, a dot, the name and four spaces. That includes the last
            // entry, so the text ends in spaces.
            Assert.Equal("0. Info Board    1. Info Board Blue    2. Info Board Red    ", Admin.spawnableListText.text);
            World.Run("click MonsterListButton");
            Assert.Equal("0. Goblin    ", Admin.spawnableListText.text);

            // "gui" presses a drawn button by its text. Reset Chests must remove every treasure
            // object but leave the info boards.
            World.Run("gui Reset Chests", "wait 0.1");
            Assert.Empty(GameObject.FindGameObjectsWithTag("treasure"));
            Assert.Equal(1, Count("Info Board(Clone)"));
        }

        [Fact]
        public void ATimedSpawnCountsDownThenSpawnsItsMonsters()
        {
            ChatTests.EnterAsModerator();
            World.Run("key BackQuote", "click MonsterList", "click Goblin", "type MonsterNumberInput 3", "type MonsterTimeInput 2",
                      "click SpawnMonsterButton");
            // Right after the spawn button the label already shows a countdown under a minute, and
            // no goblin exists yet.
            Assert.StartsWith("(0:0:", Admin.timerLabel.text);
            Assert.Equal(0, Count("Goblin(Clone)"));

            // The wait limits (4, then 2) give some slack around the 2 typed into
            // MonsterTimeInput.
            Assert.True(World.Until(() => Count("Goblin(Clone)") == 3, 4));
            Assert.True(World.Until(() => Admin.timerLabel.text == "(0:0:0)", 2));
        }

        [Fact]
        public void TheCountdownSplitsSecondsAndBorrowsOnlyWhenARankRunsOut()
        {
            ChatTests.EnterAsModerator();
            var a = Admin;
            // The monster count is "0", so no monster is spawned. CancelInvoke drops whatever
            // beginMonsterSpawn scheduled on the behaviour, so only the explicit CountDown calls
            // move the label.
            string Start(int seconds)
            {
                a.monsterTime.text = seconds.ToString();
                a.monsterNumber.text = "0";
                a.beginMonsterSpawn();
                a.CancelInvoke();
                return a.timerLabel.text;
            }
            string Tick() { a.CountDown(); return a.timerLabel.text; }

            var seen = new List<string>();
            Commands.InFrame(() =>
            {
                seen.Add(Start(3725));
                seen.AddRange(new[] { Start(61), Tick(), Tick() });
                seen.AddRange(new[] { Start(3600), Tick() });
                seen.AddRange(new[] { Start(3660), Tick() });
                seen.AddRange(new[] { Start(1), Tick(), Tick() });
            });
            // Worked values: 3725 splits into 1 hour, 2 minutes and 5 seconds. 61 ticks to
            // (0:1:0), then borrows a minute to (0:0:59). 3600 borrows from the hour to (0:59:59).
            // 3660 ticks to (1:0:59) with the hour untouched. 1 reaches (0:0:0) and stays there,
            // never going negative.
            Assert.Equal(new[] { "(1:2:5)", "(0:1:1)", "(0:1:0)", "(0:0:59)", "(1:0:0)", "(0:59:59)", "(1:1:0)", "(1:0:59)", "(0:0:1)", "(0:0:0)", "(0:0:0)" }, seen);
        }

        [Fact]
        public void TheSpawnMenuInstantiatesTheListedPrefabs()
        {
            ChatTests.EnterAsModerator();
            // Pressing a listed name in the drawn spawn menu must create exactly one of that
            // prefab.
            World.Run("key BackQuote", "gui Goblin", "gui Info Board", "wait 0.1");
            Assert.Equal(1, Count("Goblin(Clone)"));
            Assert.Equal(1, Count("Info Board(Clone)"));
        }

        [Fact]
        public void SpiritFreesTheCameraToFlyWhileFireIsHeld()
        {
            ChatTests.EnterAsModerator();
            var cam = Camera.main;
            var spirit = cam.GetComponent<AdminCamera>();
            var player = GOD.mainPlayer;

            Say("/spirit");
            Assert.True(spirit.enabled);
            // While in spirit mode the player's own camera, combat and movement are all off. The
            // cursor GUI flag is on.
            Assert.False(player.GetComponentInChildren<RPGCamera>().enabled || player.GetComponent<CombatController>().enabled || LocomotionController.IsControllable);
            Assert.True(ThirdPersonCamera.guiOn);
            var before = cam.transform.position;
            // The camera must travel more than one unit in 0.3 of W held together with Mouse0.
            World.Run("hold Mouse0", "hold W", "wait 0.3", "release W", "release Mouse0");
            Assert.True(Vector3.Distance(before, cam.transform.position) > 1f);

            Say("/spirit");
            Assert.False(spirit.enabled);
            // A second /spirit must restore all three of the player's controls.
            Assert.True(player.GetComponentInChildren<RPGCamera>().enabled && player.GetComponent<CombatController>().enabled && LocomotionController.IsControllable);
        }

        /// <summary>A peer that keeps the MMO items it is shown (added) and loses (removed).</summary>
        static Peer ItemWatcher(string name, List<IMMOItem> shown)
        {
            var peer = new Peer(name);
            // addedItems are appended and removedItems are taken out by Id. So `shown` holds the
            // items currently in this peer's proximity list.
            peer.Sfs.AddEventListener(SFSEvent.PROXIMITY_LIST_UPDATE, e =>
            {
                shown.AddRange((List<IMMOItem>)e.Params["addedItems"]);
                foreach (var gone in (List<IMMOItem>)e.Params["removedItems"]) shown.RemoveAll(i => i.Id == gone.Id);
            });
            return peer;
        }

        /// <summary>
        /// Each poll calls ProcessEvents first, so the peer's queued events, including the
        /// proximity updates that fill `shown`, are dispatched while the condition is checked. The
        /// wait limit is 5.
        /// </summary>
        static bool PeerUntil(Peer peer, Func<bool> condition) => World.Until(() => { peer.Sfs.ProcessEvents(); return condition(); }, 5);

        [Fact]
        public void APropSpawnedByCommandIsSeenMovedAndDeletedOnTheOtherClient()
        {
            ChatTests.EnterAsModerator();
            var shown = new List<IMMOItem>();
            using var peer = ItemWatcher("a7b", shown);

            Say("/spawn 1");
            Assert.True(PeerUntil(peer, () => shown.Any(i => i.ContainsVariable("PropNum"))));
            // The single item the peer sees must carry the prop number given to /spawn.
            Assert.Equal(1, shown.Single().GetVariable("PropNum").GetIntValue());
            Assert.True(World.Until(() => Count("Crate(Clone)") == 1));
            var crate = GameObject.Find("Crate(Clone)");
            // The local crate's PropSync ID must be the peer's item Id. That shared number is what
            // later transform and delete messages use.
            Assert.Equal(shown.Single().Id, crate.GetComponent<PropSync>().ID);

            // Select it, drag it (the gizmo moves it), let go: the new place reaches the other client.
            World.Run("click Crate(Clone)");
            Assert.Equal(crate.transform, GameObject.Find("GizmoAdvancedCS").GetComponent<GizmoControllerCS>().GetSelectedObject());
            var start = crate.transform.position;
            World.Run("hover Crate(Clone)");
            Assert.True(crate.GetComponent<BoxSelector>().OverBox);                       // lit up under the pointer
            // The pointer moves 40 while Mouse0 is held. The final bare "hover" points at nothing,
            // so the crate's OverBox highlight must turn off.
            World.Run("hold Mouse0", "mouse 0 40", "release Mouse0", "hover");           // the pointer grabs a handle
            Assert.False(crate.GetComponent<BoxSelector>().OverBox);
            var moved = crate.transform.position;
            Assert.True(Vector3.Distance(start, moved) > 0.1f, "the gizmo did not move it");
            World.Run("click Crate(Clone)");
            // SpawnPos is rebuilt from its three floats and compared with the crate's moved
            // position to within 1e-3.
            Assert.True(PeerUntil(peer, () => peer.Received.Any(r => r.cmd == "updatePropTransform"
                && Vector3.Distance(moved, new Vector3(r.data.GetSFSArray("SpawnPos").GetFloat(0), r.data.GetSFSArray("SpawnPos").GetFloat(1), r.data.GetSFSArray("SpawnPos").GetFloat(2))) < 1e-3f)));

            // The other client moves it: this one follows.
            var move = new SFSObject();
            // This targets the crate by its PropSync ID. It moves the crate to (7, 0, 2) and turns
            // it 90 degrees about y at unit scale.
            move.PutInt("pId", crate.GetComponent<PropSync>().ID);
            foreach (var (key, v) in new[] { ("SpawnPos", new[] { 7f, 0f, 2f }), ("SpawnRotation", new[] { 0f, 90f, 0f }), ("SpawnScale", new[] { 1f, 1f, 1f }) })
            {
                var arr = new SFSArray();
                foreach (var f in v) arr.AddFloat(f);
                move.PutSFSArray(key, arr);
            }
            peer.Send("sendPropTransform", move);
            // The comparison is an exact Vector3 equality with the values the peer sent.
            Assert.True(World.Until(() => crate.transform.position == new Vector3(7f, 0f, 2f)));

            // Selected and Delete: gone here and there.
            World.Run("click Crate(Clone)", "key Delete");
            // Deleting the selected crate must remove the item from the peer's list and the crate
            // from this client.
            Assert.True(PeerUntil(peer, () => shown.Count == 0));
            Assert.Equal(0, Count("Crate(Clone)"));

            // A prop flagged DestroySelf goes the same way.
            Say("/spawn 0");
            Assert.True(PeerUntil(peer, () => shown.Count == 1) && World.Until(() => Count("Barrel(Clone)") == 1));
            // Setting the flag directly, without the gizmo or a key, must remove the barrel on
            // both clients.
            GameObject.Find("Barrel(Clone)").GetComponent<PropSync>().DestroySelf = true;
            Assert.True(PeerUntil(peer, () => shown.Count == 0));
            Assert.Equal(0, Count("Barrel(Clone)"));
        }

        [Fact]
        public void APropSpawnedInAFieldWithoutTheGizmoWakesAndLightsUp()
        {
            ChatTests.EnterAsModerator();
            // This warps into the field level, which has no GizmoAdvancedCS.
            ObjectTests.WarpThroughGate(Scenes.FieldLevel, 1, 1, 1);          // the gizmo is the town's
            var shown = new List<IMMOItem>();
            using var peer = ItemWatcher("a7c", shown);
            // The exception count is recorded so the test can prove that hover and Delete without
            // a gizmo throw nothing.
            int errors = EngineLoop.Exceptions.Count;
            Say("/spawn 1");
            Assert.True(PeerUntil(peer, () => shown.Count == 1) && World.Until(() => Count("Crate(Clone)") == 1));
            World.Run("hover Crate(Clone)");
            Assert.True(GameObject.Find("Crate(Clone)").GetComponent<BoxSelector>().OverBox);
            // Nothing is selected here, so Delete must leave the crate in place.
            World.Run("key Delete", "hover");                                  // nothing is selected here
            Assert.Equal(1, Count("Crate(Clone)"));
            Assert.Equal(errors, EngineLoop.Exceptions.Count);
            // The crate is removed here so the peer ends the test with an empty list.
            GameObject.Find("Crate(Clone)").GetComponent<PropSync>().DestroySelf = true;
            Assert.True(PeerUntil(peer, () => shown.Count == 0));
        }

        [Fact]
        public void KillMeForThisPlayerDisconnectsToTheIntro()
        {
            ChatTests.EnterAsModerator();
            var pc = GOD.mainPlayer.GetComponent<PlayerController>();
            var nc = GOD.netController;
            try
            {
                // A view ID that is not this player's own must leave the player in the town level.
                Commands.InFrame(() => pc.killMe(pc.photonView.viewID + 1));
                Assert.Equal(Scenes.TownLevel, Application.loadedLevel);

                // The RPC arrives, as PUN delivers it, on the kicked player's own object.
                Commands.InFrame(() => pc.killMe(pc.photonView.viewID));
                // With its own view ID the player must land in the intro level and no longer be
                // master client.
                Assert.Equal(Scenes.IntroLevel, Application.loadedLevel);
                Assert.False(PhotonNetwork.isMasterClient);
            }
            finally
            {
                // The SmartFox session the kick leaves open ends, and the next program starts in the offline room again.
                nc.Disconnect();
                // inRoom is a static non-public field, so it is set through reflection, with null
                // as the target.
                typeof(PhotonNetwork).GetField("inRoom", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            }
        }
    }
}
