// Entering the world behind the gate (World.EnterWorld does what a good login does),
// loading what the last login saved, the HUD and tags, user-variable sync and the clock.
using System;
using System.Collections.Generic;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using RPGBox.Items;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it. Tests run one at a
    /// time, since World turns off parallelization for the assembly, so each session is closed
    /// before the next test logs in.
    /// </summary>
    public class WorldTests : IDisposable
    {
        // Each test ends its program's SmartFox session, as quitting would, so names never linger.
        public void Dispose()
        {
            // The null check covers a test that ended before any net controller existed, when
            // there is no session to close.
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        /// <summary>
        /// Creates the account with the same default password EnterWorld logs in with. The caller
        /// then writes stats, inventory rows, friends or keywords into it while holding the store's
        /// lock, so other code that locks the store sees the account before or after the writes,
        /// not partway. The account is returned so a test can later read back what the game saved.
        /// </summary>
        static Account Account(string name, Action<Account> seed)
        {
            var account = World.Server.Store.Create(name, "secret1");
            lock (World.Server.Store) seed(account);
            return account;
        }

        /// <summary>
        /// Looked up on every use, because after LoginAgain a different main player exists and a
        /// cached component would belong to the old one.
        /// </summary>
        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>Enters the world and waits until the saved stats (4 perk points) have loaded over the defaults.</summary>
        static GameObject EnterLoaded(string name)
        {
            Account(name, a => a.Stats[StandInServer.Account.PerkPoints] = 4);
            var player = World.EnterWorld(name);
            // EnterWorld returns as soon as the player spawns, but the saved stats can land later,
            // so callers only see loaded values after this wait.
            Assert.True(World.Until(() => Me.PerkPoints == 4));
            return player;
        }

        /// <summary>The next login of the same account: this program quits, a new one starts and logs in.</summary>
        static GameObject LoginAgain(string name)
        {
            // Disconnecting and then waiting for the server to drop the name keeps the second
            // login from meeting the first session. The wait's result is not asserted, so the
            // login goes ahead after ten seconds either way.
            GOD.netController.Disconnect();
            World.Until(() => !World.Server.Sfs.Users.Contains(name));
            // EnterWorld starts from LoginScreen, which resets the engine loop and the statics, so
            // the account logs in as a newly started program would.
            return World.EnterWorld(name);
        }

        [Fact]
        public void LoginJoinsTheRoomAndSpawnsTheSavedGender()
        {
            // The test expects the seeded gender value 1 to give both the FemalePlayer prefab and
            // GENDER.FEMALE.
            Account("w1", a => a.Stats[StandInServer.Account.Gender] = 1);
            var player = World.EnterWorld("w1");

            // Checked on both sides: the server lists the user in the room, and the client reports
            // it has joined.
            Assert.Contains("w1", World.Server.Sfs.RoomUsers);
            Assert.True(GOD.netController.isJoined);
            Assert.StartsWith("FemalePlayer", player.name);
            Assert.Equal(GENDER.FEMALE, Me.Gender);
        }

        [Fact]
        public void TheGameViewReplacesTheLoginScreen()
        {
            World.EnterWorld("w2");
            var cg = GOD.guiHolder;
            var rig = GameObject.Find("PlayerCamera");

            Assert.False(cg.LoginWindow.activeSelf);
            Assert.True(cg.chatGameObject.activeSelf);
            Assert.True(cg.primaryHUDGameObject.activeSelf);
            Assert.True(GameObject.FindWithTag("MainCamera").GetComponent<Camera>().enabled);   // the orbit camera takes it out of the rig
            // Inside the PlayerCamera rig only the orbit camera stays on. The minimap and Oculus
            // cameras stay off, and so does the camera tagged loginAuthorized.
            Assert.False(rig.transform.Find("MinimapCamera").GetComponent<Camera>().enabled);
            Assert.False(rig.transform.Find("OculusCameraLeft").GetComponent<Camera>().enabled);
            Assert.False(GameObject.FindWithTag("loginAuthorized").GetComponent<Camera>().enabled);
        }

        [Fact]
        public void SpawnedPlayerIsTheLocalPlayerWithTradeButtonsWired()
        {
            var player = World.EnterWorld("w3");
            var trade = player.GetComponent<TradeController>();
            // The trade buttons are wired some time after the spawn, so this waits up to two
            // seconds for the cancel button to list this player's TradeController before anything
            // else is checked.
            Assert.True(World.Until(() => GOD.guiHolder.cancelButton.onClick.Any(d => d.target == trade), 2));

            Assert.Equal("Player", player.tag);
            Assert.Equal(LayerMask.NameToLayer("Player"), player.layer);
            Assert.Equal("rightHand", player.GetComponent<PlayerController>().AttachmentPoints.RightHand.tag);
            Assert.Contains(GOD.guiHolder.tradeButton.onClick, d => d.target == trade);
        }

        [Fact]
        public void AGuildMemberInTheSecondSlotSpawnsWithGuildAndRank()
        {
            // Logs in by hand instead of through EnterWorld, so the guild holder can name this
            // account in slot index 1 before the player spawns.
            World.LoginScreen();
            World.Server.Store.Create("w3g", "secret1");
            GOD.guildHolder.Name = "Knights";
            GOD.guildHolder.GuildMemberList[1] = new MemberInformation { MemberName = "w3g", MemberRank = MemberRanks.Leader };
            Commands.InFrame(() => { GOD.username = "w3g"; GOD.password = "secret1"; GOD.netController.Login(); });
            Assert.True(World.Until(() => GOD.mainPlayer != null, 20));
            var pc = GOD.mainPlayer.GetComponent<PlayerController>();

            Assert.True(World.Until(() => pc.GuildRank == "Leader"));
            Assert.Equal("Knights", pc.GuildName);
            // The tag's first line is the guild name and its second is "name - Lv level". Without
            // a guild, as in the name-tag test, the first line is empty.
            Assert.True(World.Until(() => pc.TagHolder.GetComponent<TextMesh>().text == "Knights\nw3g - Lv1"));
        }

        [Fact]
        public void PlayerStartsWithItsSlotsRequiredExpAndFullHealth()
        {
            World.EnterWorld("w4");

            // Waits for ReqExp to move off 1000 before reading the slot count and HP, so they are
            // read after the player's setup has run.
            Assert.True(World.Until(() => Me.ReqExp != 1000));
            Assert.Equal(100, Me.MyInventory.Items.Count);
            Assert.Equal(Me.MyStats.statList[STATS.MAX_HP], Me.MyStats.statList[STATS.HP]);
        }

        [Fact]
        public void GoldLevelJobLooksAndAnItemSavedInOneLoginLoadInTheNext()
        {
            // Seeds that show when each load has landed: 7 gold, a potion in the bag.
            var account = Account("w5", a => { a.Stats[StandInServer.Account.Gold] = 7; a.Inventory[0] = new[] { 2, 3, 0, 0, 0, 0, 0 }; });
            World.EnterWorld("w5");
            Assert.True(World.Until(() => Me.MyInventory.Gold == 7));
            // Gold and the bag load separately, so each has its own wait. The seeded row in slot 0
            // should come back as Small Potion, and its amount, 3, is checked after the second
            // login.
            Assert.True(World.Until(() => Me.MyInventory.Items[0].name == "Small Potion"));

            // Everything changed from here to saveSpecificItem must reach the account before the
            // next login can show it.
            Me.MyInventory.Gold = 500;
            Me.LevelUp();   // one save in flight: two level-ups race each other's saves
            Me.Job = JOB.KNIGHT;
            var looks = GOD.customizationIdentifier.myCustomizationOptions;
            // Options 0 and 10 change their model, while option 7 changes only its texture. After
            // the reload, option 7's model is expected to stay 0 and its texture 1, so the two
            // values are stored apart.
            looks[0].SelectedCustomization = 1;
            looks[7].SelectedTexture = 1;   // past the gender column (35)
            looks[10].SelectedCustomization = 1;
            GOD.saveCustomizations();
            Me.MyInventory.Add("Rusty Sword", 1);
            GOD.saveSpecificItem(1);
            // One condition covers every save, so the wait ends only when all of them have landed.
            // Columns 42 and 43 are read by number, as the account stores them.
            Assert.True(World.Until(() => account.GetStat(StandInServer.Account.Gold) == 500 && account.GetStat(StandInServer.Account.Level) == 2 && account.GetStat(43) == 0
                && account.GetStat(42) == 1 && account.Inventory.ContainsKey(1)));

            LoginAgain("w5");
            Assert.True(World.Until(() => Me.Level == 2 && Me.MyInventory.Gold == 500));
            Assert.Equal(JOB.KNIGHT, Me.Job);
            looks = GOD.customizationIdentifier.myCustomizationOptions;
            Assert.Equal(new[] { 1, 0, 1 }, new[] { looks[0].SelectedCustomization, looks[7].SelectedCustomization, looks[10].SelectedCustomization });
            Assert.Equal(1, looks[7].SelectedTexture);
            Assert.True(World.Until(() => Me.MyInventory.Items.Any(i => i.name == "Rusty Sword")));
            // The potion row in slot 0 still has amount 3 after slot 1 was saved beside it.
            var potion = Me.MyInventory.Items.First(i => i.name == "Small Potion");
            Assert.Equal(3, potion.amount);
        }

        [Fact]
        public void AnEquippedWeaponRowIsEquippedAndShownWithoutChangingTheCatalogue()
        {
            // Job 5 (Berserker) is the sword's job; row: sword, 1, equipped, slot -2, weapon, blessing 3, rarity 2.
            Account("w6", a => { a.Stats[StandInServer.Account.Job] = (int)JOB.BERSERKER; a.Inventory[-2] = new[] { 0, 1, 1, -2, 1, 3, 2 }; });
            var player = World.EnterWorld("w6");
            // The weapon model is expected to be parented somewhere under this hand transform, so
            // its descendants are searched by name.
            var hand = player.GetComponent<PlayerController>().AttachmentPoints.RightHand.transform;

            Assert.True(World.Until(() => Me.MyInventory.GetEquippedWeapon() != null));
            Assert.Equal(3, Me.MyInventory.GetEquippedWeapon().blessing);
            Assert.True(World.Until(() => hand.GetComponentsInChildren<Transform>().Any(t => t.name == "Rusty Sword")));
            // The equipped weapon is held apart from the bag's item list.
            Assert.DoesNotContain(Me.MyInventory.Items, i => i.name == "Rusty Sword");
            // Blessing 3 went to the player's item only. Catalogue entry 0 still has blessing 0,
            // so equipping gave the player a separate item.
            Assert.Equal(0, ITEMLIST.AllItems[0].blessing);
        }

        [Fact]
        public void FriendsAndKeywordsLoad()
        {
            // Keyword rows 0, 1 and 2 are expected in the warp holder's x, y and z keyword lists.
            Account("w7", a =>
            {
                a.Friends.AddRange(new[] { "amy", "bob" });
                a.Keywords[0] = "Aqua,Lumina";
                a.Keywords[1] = "Polis,Fort";
                a.Keywords[2] = "Root";   // one word: kept as the scene has it
            });
            World.EnterWorld("w7");

            Assert.True(World.Until(() => GOD.warpHolder.xKeywords.Contains("Lumina") && GOD.FriendsHolder.Friends.Count == 2, 12));
            Assert.Equal(new[] { "amy", "bob" }, GOD.FriendsHolder.Friends.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Polis", "Fort" }, GOD.warpHolder.yKeywords);
            // The second z keyword is not in the account, so the test expects the scene's Vale to
            // stay beside the loaded Root.
            Assert.Equal(new[] { "Root", "Vale" }, GOD.warpHolder.zKeywords);
        }

        [Fact]
        public void NameTagReadsNameAndLevelAndTheShadowMirrorsIt()
        {
            var player = World.EnterWorld("w8");
            var pc = player.GetComponent<PlayerController>();
            var tag = pc.TagHolder.GetComponent<TextMesh>();

            // No guild, so the first line is empty.
            Assert.True(World.Until(() => tag.text == "\nw8 - Lv1"));
            Me.LevelUp();
            // RemoteTags[1] is the shadow text; it must show the new level along with the main
            // tag.
            Assert.True(World.Until(() => tag.text == "\nw8 - Lv2" && pc.RemoteTags[1].text == "\nw8 - Lv2"));
        }

        [Fact]
        public void HudShowsBarsGoldExpAndPartyMembers()
        {
            // EnterLoaded makes sure the HUD is read after the saved stats replaced the defaults.
            EnterLoaded("w9");
            var cg = GOD.guiHolder;

            Assert.True(World.Until(() => cg.primaryHUD.healthText.text == "100 / 100"));
            Assert.Equal("100 / 100", cg.primaryHUD.magicText.text);
            Assert.Equal("100%", cg.primaryHUD.staminaText.text);
            Assert.Equal("0 GP", cg.primaryHUD.values[0]);
            Assert.Equal("0/" + Me.ReqExp + " XP", cg.xpCounter.text);

            Me.MyInventory.Gold = 12345;
            var party = GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>();
            // Party members fill the HUD slots in the order they join, amy then bob. Each slot
            // shows the first two Stats values as "50/200" and "30/60".
            party.FormParty("amy", 7, new Stats(50, 200, 10, 20));
            party.Add("bob", 8, new Stats(30, 60, 5, 50));
            // Gold is shown with a thousands separator: 12345 reads "12,345 GP".
            Assert.True(World.Until(() => cg.primaryHUD.values[0] == "12,345 GP"));
            Assert.Equal("50/200", cg.health1NumValue.text);
            Assert.Equal("30/60", cg.health2NumValue.text);
        }

        [Fact]
        public void HotkeysShowTheWeaponsSpellsAndBlankTheRest()
        {
            World.EnterWorld("w9h");
            var cg = GOD.guiHolder;
            // The stale texture in slot 3 shows whether the refresh clears slots the new weapon
            // has no spell for.
            var stale = new Texture2D(1, 1);
            cg.hotkeySlots[3].mainTexture = stale;   // left from a weapon with more spells
            // Equipping catalogue item 0 should put FireBlastIcon in slot 0, empty slot 3 and turn
            // off slot 3's collider.
            Me.MyInventory.AddEquip(new Item(ITEMLIST.AllItems[0]));

            Assert.True(World.Until(() => cg.hotkeySlots[0].mainTexture != null && cg.hotkeySlots[0].mainTexture.name == "FireBlastIcon"));
            Assert.Null(cg.hotkeySlots[3].mainTexture);
            Assert.False(cg.hotkeySlots[3].GetComponent<BoxCollider>().enabled);
        }

        [Fact]
        public void AltHidesAndShowsHudChatAndTags()
        {
            var player = World.EnterWorld("w10");
            var cg = GOD.guiHolder;
            var tag = player.GetComponent<PlayerController>().TagHolder.GetComponent<TextMesh>();
            Assert.True(World.Until(() => tag.text.Length > 0));
            var tagShown = tag.GetComponent<Renderer>();
            // The starting value of statHUD.hudOn is not fixed, so later checks compare against
            // the value read here.
            bool hudOn = statHUD.hudOn;

            World.Run("key LeftAlt");
            Assert.True(World.Until(() => !cg.showHud, 1));
            // A short extra wait lets the HUD, chat and action bar finish turning off before they
            // are checked.
            World.Run("wait 0.1");
            Assert.False(cg.chatGameObject.activeSelf || cg.primaryHUDGameObject.activeSelf || cg.actionBarGameObject.activeSelf);
            Assert.False(cg.UsersOnlineLabel.enabled);
            Assert.Equal(string.Empty, tag.text);
            Assert.False(tagShown.enabled);                    // statHUD's toggle runs on the same press
            Assert.Equal(!hudOn, statHUD.hudOn);

            World.Run("key LeftAlt");
            Assert.True(World.Until(() => cg.showHud && tag.text == "\nw10 - Lv1", 1));
            Assert.True(cg.chatGameObject.activeSelf && cg.primaryHUDGameObject.activeSelf && cg.actionBarGameObject.activeSelf);

            // Either Alt key works both toggles, so they stay in step.
            World.Run("key RightAlt", "key LeftAlt");
            // After two presses showHud is back on. statHUD's flag returns to its first value,
            // which shows both toggles moved on every press.
            Assert.True(World.Until(() => cg.showHud, 1));
            Assert.True(tagShown.enabled && cg.chatGameObject.activeSelf);
            Assert.Equal(hudOn, statHUD.hudOn);
        }

        [Fact]
        public void UserVariablesReachTheOtherClientAndBack()
        {
            EnterLoaded("w11");
            Me.Job = JOB.LANCER;

            // A second SmartFox client in the test process. Its listeners chain connect, login as
            // w11b and join UnityMMODemo, so one Connect call starts the whole sequence.
            var other = new SmartFox();
            other.AddEventListener(SFSEvent.CONNECTION, e => other.Send(new LoginRequest("w11b", "", "BasicExamples")));
            other.AddEventListener(SFSEvent.LOGIN, e => other.Send(new JoinRoomRequest("UnityMMODemo")));
            other.Connect("127.0.0.1", World.Server.SfsPort);
            try
            {
                ISFSObject seen = null;
                // This client only raises events when ProcessEvents is called, so it is pumped
                // inside the condition on every frame.
                Assert.True(World.Until(() =>
                {
                    other.ProcessEvents();
                    var u = other.LastJoinedRoom?.GetUserByName("w11");
                    // The game publishes its state as the SFSObject user variable SPlayer. Short
                    // keys hold name, level, job and gender, and each STATS name is a key of its
                    // own.
                    seen = u != null && u.ContainsVariable("SPlayer") ? u.GetVariable("SPlayer").GetSFSObjectValue() : null;
                    // Waiting for J to become LANCER shows the job change made after loading was
                    // sent out, not just the first publish.
                    return seen != null && seen.GetInt("J") == (int)JOB.LANCER;
                }));
                Assert.Equal("w11", seen.GetUtfString("Nam"));
                Assert.Equal(1, seen.GetInt("Lv"));
                Assert.False(seen.GetBool("G"));
                Assert.Equal(100, seen.GetInt(STATS.MAX_HP.ToString()));

                // A full SPlayer for w11b that sets every STATS key to 42, so any stat can be read
                // back from the copy the game builds.
                var mine = new SFSObject();
                mine.PutUtfString("Nam", "w11b");
                mine.PutInt("Lv", 7); mine.PutInt("Exp", 3); mine.PutInt("RExp", 900); mine.PutBool("Dead", false);
                mine.PutInt("WStam", 15); mine.PutInt("SStam", 50);
                foreach (STATS s in Enum.GetValues(typeof(STATS))) mine.PutInt(s.ToString(), 42);
                mine.PutBool("G", true); mine.PutInt("R", (int)RACE.HUMAN); mine.PutInt("J", (int)JOB.KNIGHT);
                other.Send(new SetUserVariablesRequest(new List<UserVariable> { new SFSUserVariable("SPlayer", mine) }));

                Player copy = null;
                Assert.True(World.Until(() =>
                {
                    other.ProcessEvents();
                    // Other players appear as GameObjects tagged People, each carrying a Player
                    // component.
                    copy = GameObject.FindGameObjectsWithTag("People").Select(g => g.GetComponent<Player>()).FirstOrDefault(p => p.Name == "w11b");
                    return copy != null && copy.Level == 7;
                }));
                Assert.Equal(JOB.KNIGHT, copy.Job);
                // G is true in the sent object, and the copy shows it as female. The false G read
                // for w11 above goes with no gender seeded.
                Assert.Equal(GENDER.FEMALE, copy.Gender);
                Assert.False(copy.IsDead);
                Assert.Equal(15, copy.WeakStaminaCost);
                Assert.Equal(42, copy.MyStats.statList[STATS.MAX_HP]);
            }
            finally { other.Disconnect(); }
        }

        [Fact]
        public void ClockSyncsFromTheServersTime()
        {
            World.EnterWorld("w12");
            var clock = TimeManager.Instance;

            // Until the first answer the network clock is the local one.
            Assert.True(World.Until(() => clock.NetworkTime != Time.time * 1000.0, 8));
            // Once the clock has synced, the client's time must be within half a second of the
            // server's.
            Assert.InRange(GOD.netController.GetTime() - World.Server.Sfs.TimeMs, -500, 500);
            // The average ping must lie between 0 and 5000 milliseconds.
            Assert.InRange(clock.AveragePing, 0, 5000);
        }
    }
}
