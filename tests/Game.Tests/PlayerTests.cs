// Other players and appearance. The second client is a Peer (the test's own
// SmartFox connection speaking what NetworkController speaks); the program's copy of it is the
// "People" object named after it.
using System;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance per test and calls Dispose after it, so disconnecting here keeps
    /// one test's login from carrying into the next.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        public void Dispose()
        {
            // The null check lets a test that never created a network controller end without
            // throwing.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// Read afresh on each use because switching gender replaces GOD.mainPlayer with a new
        /// object, as the gender test shows.
        /// </summary>
        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>The program's copy of the other player named <paramref name="name"/>.</summary>
        static GameObject Remote(string name) =>
            GameObject.FindGameObjectsWithTag("People").FirstOrDefault(g => g.GetComponent<Player>().Name == name);

        /// <summary>
        /// Pumps the peer's SmartFox events every frame while waiting, since messages reach the
        /// peer's client only when ProcessEvents runs.
        /// </summary>
        static GameObject WaitRemote(Peer peer, string name)
        {
            GameObject remote = null;
            // The assignment inside the condition keeps the object found, so it is returned
            // without a second search; the message names the player if World.Until gives up.
            Assert.True(World.Until(() => { peer.Sfs.ProcessEvents(); return (remote = Remote(name)) != null; }), name + " never appeared");
            return remote;
        }

        /// <summary>What NetworkController.TransformUpdate sends, for the peer at <paramref name="pos"/>.</summary>
        static SFSObject TransformOf(Vector3 pos, Vector3 vel, float rotY)
        {
            // Keys mirror the program's own transform message; the head point sits 1.7 above and
            // 10 ahead in z, e.g. pos (5,0,3) gives head (5,1.7,13).
            var t = new SFSObject();
            t.PutFloat("x", pos.x); t.PutFloat("y", pos.y); t.PutFloat("z", pos.z);
            // The time stamp comes from the in-process server's clock, not the test's.
            t.PutDouble("t", World.Server.Sfs.TimeMs);
            t.PutFloat("velX", vel.x); t.PutFloat("velY", vel.y); t.PutFloat("velZ", vel.z);
            t.PutFloat("rotX", 0); t.PutFloat("rotY", rotY); t.PutFloat("rotZ", 0);
            t.PutFloat("headX", pos.x); t.PutFloat("headY", pos.y + 1.7f); t.PutFloat("headZ", pos.z + 10);
            // HP 100 and SP 50 are fixed values, not read from any account.
            t.PutInt("HP", 100); t.PutInt("SP", 50);
            return t;
        }

        /// <summary>
        /// Creates the account with password secret1 and runs the seed while holding the store's
        /// lock, so no other holder of that lock sees the stats half-written.
        /// </summary>
        static StandInServer.Account Account(string name, Action<StandInServer.Account> seed)
        {
            var account = World.Server.Store.Create(name, "secret1");
            lock (World.Server.Store) seed(account);
            return account;
        }

        /// <summary>Enters the world as a knight (so the saved stats are seen to have loaded) and opens the customization window.</summary>
        static StandInServer.Account EnterAndCustomize(string name, Action<StandInServer.Account> seed = null)
        {
            // The job is set before the caller's seed runs, so a seed could still overwrite it.
            var account = Account(name, a => { a.Stats[StandInServer.Account.Job] = (int)JOB.KNIGHT; seed?.Invoke(a); });
            World.EnterWorld(name);
            Assert.True(World.Until(() => Me.Job == JOB.KNIGHT));
            World.Run("key F2");
            Assert.True(GOD.guiHolder.customizationWindow.activeSelf);
            return account;
        }

        /// <summary>The renderer of customization option <paramref name="option"/> of category 0 (hair).</summary>
        static Renderer Hair(GameObject player, int option) =>
            player.GetComponent<CustomizationController>().myCustomizationOptions[0].CustomizationObjects[option].GetComponent<Renderer>();

        /// <summary>The index CustomizationController syncs for a texture: its place among the model's Resources.</summary>
        static int ChoiceOf(string folder, Texture tex) => Array.IndexOf(Resources.LoadAll<Texture>(folder), tex);

        /// <summary>
        /// Every caller in this file uses the default tolerance of 0.2.
        /// </summary>
        static bool Near(Vector3 a, Vector3 b, float d = 0.2f) => Vector3.Distance(a, b) < d;

        [Fact]
        public void TheOwnPositionAndAnimatorParametersGoToTheOthers()
        {
            var player = World.EnterWorld("p1");
            using var peer = new Peer("p1peer");
            // The move runs inside a game frame, so the program's later transform sends carry the
            // new position.
            Commands.InFrame(() => player.transform.position = new Vector3(3f, 0f, 4f));

            // The first transform may predate the move, so the loop keeps pumping and rereading
            // the latest one until x reads 3.
            var t = peer.WaitFor("transform");
            Assert.True(World.Until(() => { peer.Sfs.ProcessEvents(); t = peer.Received.Last(r => r.cmd == "transform").data; return t.GetFloat("x") == 3f; }));
            Assert.Equal(4f, t.GetFloat("z"));
            // The id must be this client's own player id, so the receiver can tell whose transform
            // it is.
            Assert.Equal(GOD.netController.GetPlayerId(), t.GetInt("id"));
            Assert.Equal(Me.MyStats.statList[STATS.HP], t.GetInt("HP"));

            var anim = peer.WaitFor("animation");
            var parameters = player.GetComponentInChildren<Animator>().parameters;
            // One entry per Animator parameter, in the Animator's own order.
            Assert.Equal(parameters.Length, anim.GetSFSArray("AnimationList").Size());
        }

        [Fact]
        public void AnotherPlayerAppearsAtItsPlaceWithItsNameTagAndGenderAndLeaves()
        {
            // Staying at the login screen lets the peer join and send its transform first; this
            // client then spawns the copy at that place on entering.
            World.LoginScreen();
            var peer = new Peer("p2peer");
            peer.Send("sendTransform", TransformOf(new Vector3(5f, 0f, 3f), Vector3.zero, 0f));
            World.EnterWorld("p2");

            var remote = WaitRemote(peer, "p2peer");
            Assert.True(Near(new Vector3(5f, 0f, 3f), remote.transform.position));
            Assert.Equal("People", remote.tag);
            var tag = remote.GetComponent<PlayerController>().RemoteTags[0];
            // The tag's first line is empty for a plain player, and the title line is filled for a
            // moderator, as checked below.
            Assert.True(World.Until(() => tag.text == "\np2peer"));
            Assert.Equal(GENDER.MALE, remote.GetComponent<Player>().Gender);

            // A moderator's tag says so.
            var pcont = new SFSObject();
            // Admin true with Mod false is enough for the [GM] prefix.
            pcont.PutUtfString("WLoc", "Aqua Polis"); pcont.PutBool("Admin", true); pcont.PutBool("Mod", false);
            // This goes out as a SmartFox user variable, not an extension command.
            peer.Sfs.Send(new SetUserVariablesRequest(new System.Collections.Generic.List<UserVariable> { new SFSUserVariable("PCont", pcont) }));
            Assert.True(World.Until(() => tag.text == "[GM]\np2peer"));

            // Its customization says female: its copy is respawned as the female model.
            var look = new SFSObject();
            // Empty part lists with g true, so only the gender flag changes.
            look.PutSFSArray("cID", new SFSArray()); look.PutSFSArray("aID", new SFSArray()); look.PutBool("g", true);
            peer.Send("sendCustomization", look);
            // Remote is searched again each time because the copy is replaced by a new object; an
            // earlier reference would point at the destroyed one.
            Assert.True(World.Until(() => Remote("p2peer") != null && Remote("p2peer").name.StartsWith("FemalePlayer")));
            Assert.Equal(GENDER.FEMALE, Remote("p2peer").GetComponent<Player>().Gender);

            // Disconnecting the peer must remove its copy from this client.
            peer.Dispose();
            Assert.True(World.Until(() => Remote("p2peer") == null));
        }

        [Fact]
        public void AnotherPlayerWalksAndAnimatesAsItsStatesArrive()
        {
            World.EnterWorld("p3");
            using var peer = new Peer("p3peer");
            // The copy must exist before its Animator can be read below.
            var remote = WaitRemote(peer, "p3peer");

            // One state 4 m away at 4 m/s, facing +x: the copy walks there, not back to where it began.
            peer.Send("sendTransform", TransformOf(new Vector3(4f, 0f, 0f), new Vector3(4f, 0f, 0f), 90f));
            var anim = remote.GetComponentInChildren<Animator>();
            var list = new SFSArray();
            foreach (var p in anim.parameters)
            {
                // The list follows the copy's own parameter order: MoveSpeed 4, other floats 0,
                // ints 0, and every other type a bool that is true only for walk.
                if (p.type == AnimatorControllerParameterType.Float) list.AddFloat(p.name == "MoveSpeed" ? 4f : 0f);
                else if (p.type == AnimatorControllerParameterType.Int) list.AddInt(0);
                else list.AddBool(p.name == "walk");
            }
            var state = new SFSObject();
            state.PutSFSArray("AnimationList", list);
            peer.Send("sendAnimation", state);

            // Each wait is bounded: 3 s for the walk flag and position, 5 s for the turn.
            Assert.True(World.Until(() => anim.GetBool("walk"), 3));
            Assert.True(World.Until(() => Near(new Vector3(4f, 0f, 0f), remote.transform.position), 3));
            // The yaw must end within 5 degrees of the 90 the state carried.
            Assert.True(World.Until(() => Quaternion.Angle(remote.transform.rotation, Quaternion.Euler(0f, 90f, 0f)) < 5f, 5));
        }
    
        [Fact]
        public void TheCustomizationWindowChangesTheLookAndSubmitSavesItForTheNextLogin()
        {
            var account = EnterAndCustomize("p5");
            var player = GOD.mainPlayer;
            var hair = player.GetComponent<CustomizationController>().myCustomizationOptions[0];

            // Next hair moves to part 1, next colour to texture 1, and the class popup picks
            // Wavemaster.
            World.Run("click NextHair", "click NextColorHair", "click ClassPopup", "click Wavemaster");
            Assert.False(Hair(player, 0).enabled);
            Assert.True(Hair(player, 1).enabled);
            // Same checks the very texture object of part 1's second option, not an equal copy.
            Assert.Same(hair.CustomizationObjects[1].TextureOptions[1], Hair(player, 1).material.mainTexture);
            Assert.Equal(JOB.WAVEMASTER, Me.Job);

            // Each of the body's two materials gets the mask of its own pass.
            var body = player.GetComponent<CustomizationController>().BodyMesh.materials;
            // Both body materials must carry a mask, and not the same one.
            Assert.NotNull(body[1].GetTexture("_Mask"));
            Assert.NotSame(body[0].GetTexture("_Mask"), body[1].GetTexture("_Mask"));

            // Submitting closes the window and posts the look and class to the server.
            World.Run("click SubmitCustomizationButton");
            Assert.False(GOD.guiHolder.customizationWindow.activeSelf);
            // The store is polled because the save reaches the server over the network, not within
            // the click's frame.
            Assert.True(World.Until(() => account.GetStat(21) == 1 && account.GetStat(22) == 1 && account.GetStat(StandInServer.Account.Job) == (int)JOB.WAVEMASTER));

            // Waiting until the server has dropped the user lets the next login under the same
            // name start after the old session is gone.
            GOD.netController.Disconnect();
            World.Until(() => !World.Server.Sfs.Users.Contains("p5"));
            player = World.EnterWorld("p5");
            // The same hair checks as before, now on a fresh object built from what the account
            // saved.
            Assert.True(World.Until(() => Me.Job == JOB.WAVEMASTER));
            hair = player.GetComponent<CustomizationController>().myCustomizationOptions[0];
            Assert.False(Hair(player, 0).enabled);
            Assert.True(Hair(player, 1).enabled);
            Assert.Same(hair.CustomizationObjects[1].TextureOptions[1], Hair(player, 1).material.mainTexture);
        }

        [Fact]
        public void PartAndColourStepsStopAtTheEndsAndAPartCanBeTakenOff()
        {
            EnterAndCustomize("p5b");
            var player = GOD.mainPlayer;
            var hair = player.GetComponent<CustomizationController>().myCustomizationOptions[0];

            // Stepping back from the first part and colour leaves both at 0: the steps stop at the
            // low end.
            World.Run("click PreviousHair", "click PreviousColorHair");
            Assert.Equal((0, 0), (hair.SelectedCustomization, hair.SelectedTexture));
            // Two steps forward end at 1, so the second step hit the top end.
            World.Run("click NextColorHair", "click NextColorHair");
            Assert.Equal(1, hair.SelectedTexture);
            Assert.Same(hair.CustomizationObjects[0].TextureOptions[1], Hair(player, 0).material.mainTexture);
            // Changing part resets the colour to 0, and two steps stop at part 1.
            World.Run("click NextHair", "click NextHair");
            Assert.Equal((1, 0), (hair.SelectedCustomization, hair.SelectedTexture));
            Assert.True(Hair(player, 1).enabled);

            World.Run("click ToggleHair");
            // Taking the part off is stored as -1 and hides every hair renderer.
            Assert.Equal(-1, hair.SelectedCustomization);
            Assert.False(Hair(player, 0).enabled || Hair(player, 1).enabled);
            World.Run("click NextHair");   // nothing to step from while the part is off
            Assert.Equal(-1, hair.SelectedCustomization);
            // Toggling back on picks part 0, not the part 1 chosen before taking it off.
            World.Run("click ToggleHair");
            Assert.Equal(0, hair.SelectedCustomization);
            Assert.True(Hair(player, 0).enabled);
        }

        [Fact]
        public void SwitchingGenderRespawnsThePlayerWithItsStatsKept()
        {
            // Gold 42 and level 3 are seeded so the respawn can be shown to keep them.
            EnterAndCustomize("p7", a => { a.Stats[StandInServer.Account.Gold] = 42; a.Stats[StandInServer.Account.Level] = 3; });
            Assert.True(World.Until(() => Me.Level == 3 && Me.MyInventory.Gold == 42));
            var old = GOD.mainPlayer;
            // Max HP is captured before the switch and compared after it.
            int maxHp = Me.MyStats.statList[STATS.MAX_HP];

            World.Run("click SwitchFemaleButton");
            var female = GOD.mainPlayer;
            Assert.NotSame(old, female);
            // Unity's == reports a destroyed object as null, so this waits for the old model to be
            // destroyed.
            Assert.True(World.Until(() => old == null));
            Assert.StartsWith("FemalePlayer", female.name);
            Assert.Equal(GENDER.FEMALE, Me.Gender);
            Assert.Equal((3, 42, maxHp), (Me.Level, Me.MyInventory.Gold, Me.MyStats.statList[STATS.MAX_HP]));
            // The globals that point at the player's components must move to the new object, or
            // later calls would reach the destroyed one.
            Assert.Same(female.GetComponent<Player>(), GOD.player);
            Assert.Same(female.GetComponent<CustomizationController>(), GOD.customizationIdentifier);
            Assert.Same(female.GetComponent<AnimationController>(), GOD.animController);
            // The own player keeps the Player tag; copies of others use People.
            Assert.Equal("Player", female.tag);

            World.Run("click SwitchMaleButton");
            Assert.StartsWith("MalePlayer", GOD.mainPlayer.name);
            Assert.Equal(GENDER.MALE, Me.Gender);
            Assert.Equal(3, Me.Level);
        }

        [Fact]
        public void AChangedHairColourShowsOnTheOtherClient()
        {
            EnterAndCustomize("p8");
            using var peer = new Peer("p8peer");
            var remote = WaitRemote(peer, "p8peer");
            var player = GOD.mainPlayer;

            // This client's change reaches the peer as texture choices and shown flags.
            World.Run("click NextColorHair");
            // The texture shown after the click is what the sync message has to name.
            var mine = Hair(player, 0).material.mainTexture;
            Assert.True(World.Until(() =>
            {
                peer.Sfs.ProcessEvents();
                var c = peer.Received.LastOrDefault(r => r.cmd == "customization").data;
                // Entry 0 of cID must be that texture's index among Resources loaded from the Male
                // folder, which ChoiceOf computes.
                return c != null && c.GetSFSArray("cID").GetInt(0) == ChoiceOf("Male", mine);
            }));
            var look = peer.Received.Last(r => r.cmd == "customization").data;
            // Only the first shown flag is true, and g false marks the male model.
            Assert.True(look.GetSFSArray("aID").GetBool(0));
            Assert.False(look.GetSFSArray("aID").GetBool(1));
            Assert.False(look.GetBool("g"));

            // The peer's change shows on its copy here; a two-material part is hidden as well.
            var hairB = remote.GetComponent<CustomizationController>().myCustomizationOptions[0].CustomizationObjects[1].TextureOptions[1];
            // A part is given two materials so the test shows that such a part is hidden too when
            // its flag is false.
            var twoMaterials = remote.GetComponent<CustomizationController>().myCustomizationOptions[1].CustomizationObjects[0].GetComponent<Renderer>();
            twoMaterials.materials = new[] { twoMaterials.sharedMaterial, twoMaterials.sharedMaterial };
            var cID = new SFSArray();
            var aID = new SFSArray();
            // One entry per choice of the copy: entry 1 gets hairB's index and a shown flag, every
            // other entry 0 and hidden.
            for (int i = 0; i < remote.GetComponent<CustomizationController>().choices.Length; i++)
            {
                cID.AddInt(i == 1 ? ChoiceOf("Male", hairB) : 0);
                aID.AddBool(i == 1);
            }
            var theirs = new SFSObject();
            theirs.PutSFSArray("cID", cID); theirs.PutSFSArray("aID", aID); theirs.PutBool("g", false);
            peer.Send("sendCustomization", theirs);
            // Hair part 1 of the copy must be shown with hairB, and part 0 hidden.
            Assert.True(World.Until(() => Hair(remote, 1).enabled && Hair(remote, 1).material.mainTexture == hairB));
            Assert.False(Hair(remote, 0).enabled);
            Assert.False(twoMaterials.enabled);
        }
    
        /// <summary>
        /// Spawn and despawn messages here carry only the item's name.
        /// </summary>
        static SFSObject ItemNamed(string name)
        {
            var o = new SFSObject();
            o.PutUtfString("ItemName", name);
            return o;
        }

        [Fact]
        public void AnEquippedWeaponShowsOnThePlayerHereAndOnTheOtherClient()
        {
            // Row: the sword (a Berserker's), equipped in slot -2, a weapon.
            Account("p21", a => { a.Stats[StandInServer.Account.Job] = (int)JOB.BERSERKER; a.Inventory[-2] = new[] { 0, 1, 1, -2, 1, 0, 0 }; });
            // The peer joins from the login screen so it is in the room when this client enters
            // and announces its equipped weapon.
            World.LoginScreen();
            var peer = new Peer("p21peer");
            World.EnterWorld("p21");
            // The spawn message must name the seeded sword and this client's player id.
            var spawn = peer.WaitFor("spawn");
            Assert.Equal("Rusty Sword", spawn.GetUtfString("ItemName"));
            Assert.Equal(GOD.netController.GetPlayerId(), spawn.GetInt("id"));

            // The peer equips the same: its copy here holds a sword with the class texture, and the prefab's material keeps its own.
            var remote = WaitRemote(peer, "p21peer");
            // The sword is searched for under the copy's right-hand attachment point.
            var hand = remote.GetComponent<PlayerController>().AttachmentPoints.RightHand.transform;
            peer.Send("sendItemSpawn", ItemNamed("Rusty Sword"));
            Transform sword = null;
            Assert.True(World.Until(() => (sword = hand.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "Rusty Sword")) != null));
            // The copy's sword shows the class texture, while the prefab's shared material keeps
            // its own, so the change went to an instance material.
            Assert.Equal("SwordTexture", sword.GetComponent<MeshRenderer>().material.mainTexture.name);
            Assert.Equal("Sword", Prefabs.Sword.GetComponent<MeshRenderer>().sharedMaterial.mainTexture.name);

            peer.Send("sendItemDespawn", ItemNamed("Rusty Sword"));
            // The despawn destroys the sword, which Unity's == then reports as null.
            Assert.True(World.Until(() => sword == null));
            peer.Dispose();
        }

        [Fact]
        public void AnItemForASlotThePlayerLacksLeavesNoModelBehind()
        {
            World.EnterWorld("p21b");
            // A real listed item, with its slot forced to NONE.
            var item = new RPGBox.Items.Item(RPGBox.Items.ITEMLIST.AllItems[0]) { equipmentSlot = RPGBox.Items.ATTACH_SLOT.NONE };
            // Counted first because the scene may already hold objects of that name.
            int before = UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == item.name);

            Commands.InFrame(() => GOD.systemHolder.SpawnWeapon(item, GOD.mainPlayer));
            // The count must not grow: spawning for a missing slot leaves no object.
            Assert.Equal(before, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == item.name));
        }

        [Fact]
        public void AnAdminTeleportsTheNamedPlayerWhoIsListedOnline()
        {
            // A moderator's good login: is_mod.php has said so (LoginController.IsGm) before the world is joined.
            World.LoginScreen();
            // The account must exist before the login below can succeed.
            World.Server.Store.Create("moddy", "secret1");
            // IsGm and the credentials are set in one frame and the login started at once, without
            // the login form.
            Commands.InFrame(() =>
            {
                GameObject.FindWithTag("loginAuthorized").GetComponent<LoginController>().IsGm = World.Server.Store.IsModerator("moddy");
                GOD.username = "moddy"; GOD.password = "secret1"; GOD.netController.Login();
            });
            // Login gets 20 s, longer than World.Until's default.
            Assert.True(World.Until(() => GOD.mainPlayer != null, 20));
            Assert.True(GOD.mainPlayer.GetComponent<PlayerController>().IsAdmin);
            using var peer = new Peer("p22peer");
            WaitRemote(peer, "p22peer");

            // The debug list (an inspector switch) names the players online.
            GOD.guiHolder.showOnlineUsers = true;
            // The online list must name the peer once it is switched on.
            Assert.True(World.Until(() => GOD.guiHolder.userList.text.Contains("p22peer")));
            Assert.True(GOD.guiHolder.onlineUserHolder.activeSelf);

            // The chat line's fields map to the checks below: scene 0, position 1,0,2 (z is 2) and
            // isRoot true.
            Commands.InFrame(() => GOD.guiHolder.sendChat("/tp p22peer 0 1,0,2 true"));
            var tp = peer.WaitFor("teleportPlayer");
            Assert.NotNull(tp);
            // The id is the sender's, not the named player's.
            Assert.Equal(GOD.netController.GetPlayerId(), tp.GetInt("id"));   // the sender, as the server adds it
            Assert.Equal(0, tp.GetInt("sceneNum"));
            Assert.Equal(2f, tp.GetSFSArray("pos").GetFloat(2));
            Assert.True(tp.GetBool("isRoot"));
        }
    
        [Fact]
        public void TheNamedPlayerIsWarpedToWhereTheTeleportSays()
        {
            // This program is the player named; the peer is the admin's client, whose "/tp" sends this.
            World.EnterWorld("p22me");
            using var admin = new Peer("p22admin");
            var tp = new SFSObject();
            // The id is this client's own, so the teleport targets this player.
            tp.PutInt("id", GOD.netController.GetPlayerId());
            tp.PutInt("sceneNum", 0);
            // The target position is (4, 0, 6).
            var pos = new SFSArray(); pos.AddFloat(4f); pos.AddFloat(0f); pos.AddFloat(6f);
            tp.PutSFSArray("pos", pos);
            tp.PutBool("isRoot", true);
            // Kept so the scene reload shows up as this object turning null.
            var before = GameObject.Find("World");
            admin.Send("sendTeleport", tp);

            Assert.True(World.Until(() => before == null), "the town was never loaded again");
            // The half second lets the player settle after the reload before its position is read.
            World.Run("wait 0.5");
            // A 0.6 tolerance is allowed; the message shows the actual position.
            Assert.True(Vector3.Distance(new Vector3(4f, 0f, 6f), GOD.mainPlayer.transform.position) < 0.6f, GOD.mainPlayer.transform.position.ToString());
            // The character controller must be enabled again after the warp.
            Assert.True(GOD.mainPlayer.GetComponent<CharacterController>().enabled);
        }

        [Fact]
        public void TheTownspersonWearsARandomOutfitAndTurnsWhenDraggedAndThePhotonPeerIsSetUp()
        {
            World.LoginScreen();
            var npc = GameObject.Find("Townsperson");
            var outfit = npc.GetComponent<OufitSetter>();
            Renderer Piece(string name) => npc.transform.Find(name).GetComponent<Renderer>();
            // Waits until the outfit is applied, with a hair texture from the setter's own list.
            Assert.True(World.Until(() => outfit.hairTextures.Contains(Piece("YUUKA_HAIR").sharedMaterial.mainTexture)));
            var armor = Piece("Armor").sharedMaterial;
            Assert.Contains(armor.mainTexture, outfit.armorTextures);
            // Each piece shows the armour texture yet has a material of its own, not the armour's
            // shared one.
            foreach (var piece in new[] { "LeftBoot", "RightFoot", "Shorts", "Shoulder_Armor", "LHand", "LHand002" })
            {
                Assert.Same(armor.mainTexture, Piece(piece).sharedMaterial.mainTexture);
                Assert.NotSame(armor, Piece(piece).sharedMaterial);
            }

            // 20 px to the right at 0.5 degrees a pixel.
            World.Run("hover Townsperson", "hold Mouse0", "mouse 20 0", "release Mouse0", "hover");
            // 20 px at 0.5 degrees a pixel gives 10 degrees, reached as a yaw of -10.
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, -10f, 0f), npc.transform.rotation) < 0.01f);

            // Fixed values for the Photon peer's disconnect timeout and sent-count allowance.
            Assert.Equal(30000, PhotonNetwork.networkingPeer.DisconnectTimeout);
            Assert.Equal(15, PhotonNetwork.networkingPeer.SentCountAllowance);
        }

        [Fact]
        public void AnOutfitKeepsOneItemPerTypeAndTakesOnTheStyleItNeeds()
        {
            // Type 0, the first value of the item types.
            var type = (CommonBaseItem.CustomizationItemTypes)0;
            // Id 4242 with the HeadMask subtype is what the lookups below must find.
            var mask = new BaseItem { Id = 4242, CustomType = type, ItemSubType = BaseItem.ItemSubTypes.HeadMask };
            var info = new CustomInfo();

            info.SetItemId(type, 4242);
            // Same shows the lookup hands back the very BaseItem built above, not a copy.
            Assert.Same(mask, info.FindItemByType(type));
            Assert.Single(info.ListItems);
            // The head dress type follows the item's subtype.
            Assert.Equal(BaseItem.ItemSubTypes.HeadMask, info.HeadDressType);

            info.SetItemId(type, 4243);   // no such asset: the slot is emptied
            Assert.Empty(info.ListItems);
            Assert.Null(info.FindItemByType(type));
        }
    }
}
