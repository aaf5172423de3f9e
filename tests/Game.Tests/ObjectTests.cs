// Warp gates and fields, dungeons, doors, flags, quests and the world's objects,
// behind the gate (World.EnterWorld does what a good login does).
using System;
using System.Linq;
using GameHost;
using RPGBox.Beings;
using RPGBox.Quests;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ObjectTests : IDisposable
    {
        public void Dispose()
        {
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>Notes whether Photon's message queue runs when its scene is unloaded.</summary>
        sealed class QueueProbe : MonoBehaviour
        {
            public bool RunningAtUnload = true;
            void OnDestroy() => RunningAtUnload = PhotonNetwork.isMessageQueueRunning;
        }

        /// <summary>Opens the gate menu at the town's chaos gate with F1.</summary>
        static void OpenGate()
        {
            GOD.mainPlayer.transform.position = Scenes.GatePoint;
            World.Run("key F1");
            Assert.True(GOD.guiHolder.ShowWarp);
        }

        [Fact]
        public void GateWarpsToTheFieldAndF1ReturnsToTheTown()
        {
            var player = World.EnterWorld("o2");
            var nc = GOD.netController;
            int errors = EngineLoop.Exceptions.Count;
            OpenGate();
            // A new player's keywords: Down in each column picks the second, Verdant Meadow Vale.
            World.Run("key DownArrow", "key RightArrow", "key DownArrow", "key RightArrow", "key DownArrow");
            Assert.Equal(0, GOD.warpHolder.CurrentLocation);
            Assert.Equal("Vale", GOD.guiHolder.KeywordLabelsC[0].text);

            World.Run("click FieldWarpButton");
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.FieldLevel));
            World.Run("wait 0.2");
            Assert.Same(player, GOD.mainPlayer);
            Assert.InRange(Vector3.Distance(player.transform.position, Scenes.FieldSpawn), 0f, 1f);
            Assert.False(GOD.warpHolder.InRootTown());
            Assert.Equal("Verdant Meadow", player.GetComponent<PlayerController>().CurrentWarpLocation);
            Assert.True(player.GetComponent<CharacterController>().enabled);
            Assert.False(GOD.guiHolder.warpDisplayUI.activeSelf);

            // The network goes on over the same connection: another client sees where the player is.
            using (var peer = new Peer("o2b"))
            {
                Assert.True(World.Until(() =>
                {
                    peer.Sfs.ProcessEvents();
                    var u = peer.Sfs.LastJoinedRoom.GetUserByName("o2");
                    return u != null && u.ContainsVariable("PCont") && u.GetVariable("PCont").GetSFSObjectValue().GetUtfString("WLoc") == "Verdant Meadow";
                }));
            }
            Assert.Same(nc, GOD.netController);
            Assert.True(nc.isJoined);

            World.Run("key F1");
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.TownLevel));
            World.Run("wait 0.2");
            Assert.True(GOD.warpHolder.InRootTown());
            Assert.InRange(Vector3.Distance(player.transform.position, Scenes.SpawnPoint), 0f, 1.2f);
            Assert.Equal("Aqua Polis", player.GetComponent<PlayerController>().CurrentWarpLocation);
            // The town loaded again drops its own system objects: one of each.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<NetworkController>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<centralGUI>());
            Assert.Same(nc, GOD.netController);
            Assert.Equal(errors, EngineLoop.Exceptions.Count);
        }

        /// <summary>Warps through the town's gate to the place whose keywords are picked by pressing
        /// Down <paramref name="downs"/>[c] times in column c.</summary>
        internal static void WarpThroughGate(int level, params int[] downs)
        {
            OpenGate();
            for (int c = 0; c < 3; c++)
            {
                for (int i = 0; i < downs[c]; i++) World.Run("key DownArrow");
                World.Run("key RightArrow");
            }
            World.Run("click FieldWarpButton");
            Assert.True(World.Until(() => Application.loadedLevel == level));
            World.Run("wait 0.2");
        }

        [Fact]
        public void GateMenuPicksKeywordsAndClosesAwayFromTheGate()
        {
            World.EnterWorld("o1");
            GOD.warpHolder.AddKeyword(wKeyword.x, "Hollow");                 // a keyword learnt is saved
            Assert.True(World.Until(() => World.Server.Store.Find("o1").Keywords[0] == "Aqua,Verdant,Hollow", 3));
            OpenGate();
            Assert.False(LocomotionController.IsControllable);
            Assert.Equal(-1, GOD.warpHolder.CurrentLocation);

            // Left from the first column wraps to the third; Up wraps to the last keyword.
            World.Run("key LeftArrow", "key LeftArrow", "key UpArrow");
            Assert.Equal(1, GOD.warpHolder.CurrentKeywordSelection);
            Assert.Equal(1f, GOD.warpHolder.keywords.y);
            Assert.Equal(1, GOD.warpHolder.CurrentLocation);
            Assert.Equal("Level: 3", GOD.guiHolder.LevelLabel.text);

            // With a match picked, walking away still closes the menu.
            GOD.mainPlayer.transform.position = Scenes.GatePoint + new Vector3(5f, 0f, 0f);
            Assert.True(World.Until(() => !GOD.guiHolder.ShowWarp, 1));
            Assert.True(LocomotionController.IsControllable);

            // No field for the keywords: the warp button only closes the gate.
            OpenGate();
            World.Run("key UpArrow");
            Assert.Equal(-1, GOD.warpHolder.CurrentLocation);
            World.Run("click FieldWarpButton", "wait 0.3");
            Assert.False(GOD.guiHolder.ShowWarp);
            Assert.Equal(Scenes.TownLevel, Application.loadedLevel);
        }

        [Fact]
        public void DungeonFloorsTrapAndFallOut()
        {
            World.EnterWorld("o6");
            WarpThroughGate(Scenes.DungeonLevel, 0, 1, 0);
            var player = GOD.mainPlayer;
            Assert.InRange(Vector3.Distance(player.transform.position, Scenes.DungeonSpawn), 0f, 1f);

            // E at the entrance: the first floor; at its exit: down to the second; at the second's
            // entrance: back up to the first floor's exit.
            player.transform.position = Scenes.EntrancePoint;
            World.Run("key E");
            Assert.Equal(Scenes.FloorEntrances[0], player.transform.position);
            player.transform.position = Scenes.FloorExits[0];
            World.Run("key E");
            Assert.Equal(Scenes.FloorEntrances[1], player.transform.position);
            World.Run("key E");
            Assert.Equal(Scenes.FloorExits[0], player.transform.position);
            // E far from the stairs and the entrance moves nobody.
            var away = Scenes.FloorExits[0] + new Vector3(0f, 0f, 10f);
            player.transform.position = away;
            World.Run("key E");
            Assert.Equal(away, player.transform.position);

            // The death trap: E beside it takes all health.
            player.transform.position = Scenes.TrapPoint;
            World.Run("key E");
            Assert.Equal(0, Me.MyStats.statList[STATS.HP]);

            // Falling out below the dungeon brings the player back near its spawn.
            player.transform.position = new Vector3(0f, -150f, 0f);
            World.Run("wait 0.1");
            Assert.InRange(Vector3.Distance(player.transform.position, Scenes.DungeonSpawn), 0f, 1f);

            // The first floor updating after the entrance (the engine keeps no order) leaves the
            // press that brought the player there alone.
            var first = GameObject.Find("Floor0").GetComponent<dungeonFloor>();
            Commands.InFrame(() => UnityEngine.Object.Destroy(first));
            Commands.InFrame(() => { var f = first.gameObject.AddComponent<dungeonFloor>(); f.dungeonEntrance = first.dungeonEntrance; f.dungeonExit = first.dungeonExit; f.isActive = true; });
            player.transform.position = Scenes.EntrancePoint;
            World.Run("key E");
            Assert.Equal(Scenes.FloorEntrances[0], player.transform.position);
        }

        [Fact]
        public void StandingAtTheFlagWinsIt()
        {
            World.EnterWorld("o8");
            WarpThroughGate(Scenes.FieldLevel, 1, 1, 1);
            int exp = Me.Exp;
            Assert.NotNull(GameObject.Find("Flag"));

            GOD.mainPlayer.transform.position = Scenes.FlagPoint;
            Assert.True(World.Until(() => GameObject.Find("Flag") == null, 2));
            Assert.Equal(exp + 200, Me.Exp);
        }

        [Fact]
        public void KillQuestFromTheElderPaysOnce()
        {
            World.EnterWorld("o9");
            World.Run("wait 2.5"); // the saved stats and bag have loaded
            Being.BeingsKilled.Remove("Goblin");
            int exp = Me.Exp, gold = Me.MyInventory.Gold;
            var hunt = GOD.questHolder.QuestList[0];

            // E beside the elder: the goblin hunt is in the log, accepted and saved.
            GOD.mainPlayer.transform.position = Scenes.ElderPoint;
            World.Run("key E", "wait 0.3");
            Assert.Same(hunt, Assert.Single(Me.QuestLog));
            Assert.True(hunt.questAccepted);
            Assert.True(World.Until(() => World.Server.Store.Find("o9").Quests.TryGetValue(1, out var q) && q.Accepted, 3));
            Assert.False(hunt.completed);

            // A goblin dies (what EnemyController.Die reports): the step and the quest complete.
            Being.BeingsKilled["Goblin"] = 1;
            Assert.True(World.Until(() => hunt.completed, 2));
            World.Run("wait 0.5");
            Assert.Equal(exp + 50, Me.Exp);
            Assert.Equal(gold + 100, Me.MyInventory.Gold);
            Assert.Equal(1, Me.MyInventory.Items.Single(i => i.name == "Small Potion").amount);
            Assert.True(Me.Perks.warriorPerkTree[0].branchPerks[0].activated);

            // Saved as completed.
            GameObject.Find("Elder").GetComponent<questGiver>().saveQuests();
            Assert.True(World.Until(() => World.Server.Store.Find("o9").Quests[1].Completed, 3));
        }
    

        [Fact]
        public void TheDoorTakesThePlayerDownWithPvPOnAndTheAudioZoneSwitchesTheMix()
        {
            World.EnterWorld("o7");
            WarpThroughGate(Scenes.DungeonLevel, 0, 1, 0);
            var player = GOD.mainPlayer;
            player.transform.position = Scenes.DoorPoint;
            // E outside the door's trigger does nothing; inside, the prompt shows and E warps down.
            World.Run("key E");
            Assert.Equal(Scenes.DoorPoint, player.transform.position);
            World.Run("touch " + player.name + " DungeonDoor", "wait 0.1");
            Assert.Contains(GUI.LastFrameControls, c => c.Text == "[e] to enter.");
            World.Run("key E");
            Assert.Equal(Scenes.DoorExitPoint, player.transform.position);
            Assert.True(GOD.warpHolder.IsCurrentlyInDungeon);
            Assert.True(player.GetComponent<CombatController>().PvPEnabled);
            Assert.DoesNotContain(GUI.LastFrameControls, c => c.Text == "[e] to enter.");

            // The first floor's audio zone switches the mixer to its snapshot, leaving it back.
            var zone = GameObject.Find("FloorAudioZone").GetComponent<AudioTransition>();
            World.Run("touch " + player.name + " FloorAudioZone");
            Assert.Equal("Depths", zone.SnapshotB.audioMixer.activeSnapshot.name);
            Commands.InFrame(() => zone.OnTriggerExit(player.GetComponent<Collider>()));
            Assert.Equal("Surface", zone.SnapshotA.audioMixer.activeSnapshot.name);
        }

        [Fact]
        public void AGroupWarpReachesAPartyMemberAtTheGateAndAcceptBringsThemAlong()
        {
            World.EnterWorld("o4");
            GOD.mainPlayer.GetComponent<RPGBox.Party.PartyController>().FormParty("o4b", new Stats());
            GOD.mainPlayer.transform.position = Scenes.GatePoint;
            var window = GOD.guiHolder.warpRequestWindow;
            // What the party member's warp sends (warpGroup) arrives: the request shows; Decline closes it.
            Commands.InFrame(() => GOD.warpHolder.warpGroup("o4b", false, 0));
            Assert.True(window.activeSelf);
            Assert.Contains("has warped to [i]\"Verdant\" \"Meadow\" \"Vale\"", GOD.guiHolder.warpRequestLabel.text);
            World.Run("click WarpRequestDecline");
            Assert.False(window.activeSelf);
            // Who is not in the party, or a member far from the gate, offers nothing.
            Commands.InFrame(() => GOD.warpHolder.warpGroup("stranger", false, 0));
            Assert.False(window.activeSelf);
            GOD.mainPlayer.transform.position = Scenes.GatePoint + new Vector3(10f, 0f, 0f);
            Commands.InFrame(() => GOD.warpHolder.warpGroup("o4b", false, 0));
            Assert.False(window.activeSelf);

            // Accept: the field's keywords are learned and saved (by a player whose saved ones hold only the
            // town's), and the member warps there.
            GOD.warpHolder.xKeywords = new[] { "Aqua" }; GOD.warpHolder.yKeywords = new[] { "Polis" }; GOD.warpHolder.zKeywords = new[] { "Root" };
            GOD.mainPlayer.transform.position = Scenes.GatePoint;
            Commands.InFrame(() => GOD.warpHolder.warpGroup("o4b", false, 0));
            World.Run("click WarpRequestAccept");
            Assert.False(window.activeSelf);
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.FieldLevel));
            World.Run("wait 0.2");
            Assert.InRange(Vector3.Distance(GOD.mainPlayer.transform.position, Scenes.FieldSpawn), 0f, 1f);
            Assert.Contains("Verdant", GOD.warpHolder.xKeywords);
            Assert.Contains("Vale", GOD.warpHolder.zKeywords);
            // The three saves race one another; each carries the first keyword.
            Assert.True(World.Until(() => World.Server.Store.Find("o4").Keywords[0] == "Aqua,Verdant", 3));
        }

        [Fact]
        public void TheSpriteOcarinaTakesThePlayerBackToTheTown()
        {
            World.EnterWorld("o5");
            WarpThroughGate(Scenes.DungeonLevel, 0, 1, 0);
            var probe = new GameObject("QueueProbe").AddComponent<QueueProbe>();
            World.Run("click SpriteOcarinaButton");
            Assert.True(World.Until(() => Application.loadedLevel == Scenes.TownLevel));
            Assert.False(probe.RunningAtUnload);                            // held while the dungeon went
            Assert.True(PhotonNetwork.isMessageQueueRunning);
            World.Run("wait 0.2");
            Assert.True(GOD.warpHolder.InRootTown());
            Assert.InRange(Vector3.Distance(GOD.mainPlayer.transform.position, Scenes.SpawnPoint), 0f, 1.2f);
            Assert.False(GOD.mainPlayer.GetComponent<CombatController>().PvPEnabled);
            Assert.False(GOD.guiHolder.warpDisplayUI.activeSelf);
        }

        [Fact]
        public void TheAltarTakesOnePotionTheCameraHearsAndThePetGrows()
        {
            World.EnterWorld("o12");
            World.Run("wait 2.5"); // the saved bag has loaded
            var bag = Me.MyInventory;
            bag.Add("Small Potion", 2);
            var step = new ActivationQuestRequirement { itemName = "Altar" };
            var altar = GameObject.Find("Altar").GetComponent<questActivate>();

            // The first E reads the altar's first words only; the second activates it and takes one potion.
            GOD.mainPlayer.transform.position = Scenes.AltarPoint;
            World.Run("key E");
            Assert.False(altar.isActivated);
            step.isComplete();
            Assert.False(step.complete);
            World.Run("key E");
            Assert.True(altar.isActivated);
            Assert.Equal(1, bag.Items.Single(i => i.name == "Small Potion").amount);
            step.isComplete();
            Assert.True(step.complete);
            bag.Items[bag.Items.FindIndex(i => i.Empty())] = new RPGBox.Items.Item(RPGBox.Items.ITEMLIST.GetItem("Small Potion"));
            World.Run("key E");                                             // two slots of one potion: one taken
            Assert.Equal(1, bag.Items.Count(i => i.name == "Small Potion"));

            // The game camera's listener comes back when its view is switched on again.
            var view = GameObject.FindWithTag("MainCamera");                    // the orbit camera takes it out of PlayerCamera
            Commands.InFrame(() => view.SetActive(false));
            Commands.InFrame(() => view.SetActive(true));
            World.Run("wait 0.1");
            Assert.NotNull(view.GetComponent<AudioListener>());

            // Fed past each threshold the pet grows a stage; grown, feeding changes its colour.
            gruntyGrow Pet() => UnityEngine.Object.FindObjectsOfType<gruntyGrow>().Single();
            Assert.Equal(0, Pet().gruntyNum);
            Commands.InFrame(() => Pet().feed(10));
            World.Run("wait 0.1");
            Assert.Equal(1, Pet().gruntyNum);
            Assert.Equal(10, Pet().currentChangeValue);
            Commands.InFrame(() => Pet().feed(20));
            World.Run("wait 0.1");
            Assert.Equal(2, Pet().gruntyNum);
            var colour = Pet().gruntyMat.mainTexture;
            Assert.True(World.Until(() => { Commands.InFrame(() => { for (int i = 0; i < 10; i++) Pet().feed(0); }); return Pet().gruntyMat.mainTexture != colour; }, 5));
            Assert.Contains(Pet().gruntyMat.mainTexture, Pet().gruntyTypes);
            Assert.Equal(2, Pet().gruntyNum);
        }

        [Fact]
        public void TheFieldsClockSkyWindRainAndEdge()
        {
            World.EnterWorld("o16");
            WarpThroughGate(Scenes.FieldLevel, 1, 1, 1);
            var player = GOD.mainPlayer;

            // The clock starts at the field's start hour; the sun stands where that hour puts it.
            var sky = GameObject.Find("Sky");
            var cycle = sky.GetComponent<WC_DayCycle>();
            Assert.Equal(7, WC_GM.instance.hour);
            Assert.InRange(cycle.gradientTime, 7f / 24f, 7.01f / 24f);
            Assert.True(Quaternion.Angle(Quaternion.Euler(Mathf.Lerp(270f, -90f, cycle.gradientTime), 0f, 0f), cycle.sunFlare.localRotation) < 0.5f);
            Assert.Same(sky.GetComponent<Set_Skybox>().newSkybox, sky.GetComponent<Skybox>().material);
            var sun = sky.transform.Find("Sun").GetComponent<WC_secondDirLight>();
            Assert.Equal(sun.GetComponent<Light>().intensity * 0.7f, sun.down.intensity, 3);

            // A gust plays its sound; the rain keeps above the player.
            var wind = GameObject.Find("Wind").GetComponent<WC_Wind>();
            Assert.True(wind.sourceA.isPlaying);
            // A cycle that always gusts.
            Commands.InFrame(() => { wind.gustChance = 100; wind.StartCoroutine("WindCycle"); });
            Assert.True(wind.sourceB.isPlaying);
            player.transform.position = Scenes.FieldSpawn + new Vector3(3f, 0f, 4f);
            World.Run("wait 0.1");
            var rain = GameObject.Find("Rain").transform.position;
            Assert.Equal(new Vector3(player.transform.position.x, 30f, player.transform.position.z), rain);

            // Walking into the east edge comes out at the west.
            player.transform.position = Scenes.FieldSpawn + new Vector3(89f, 0f, 0f);
            World.Run("touch " + player.name + " EastBarrier");
            Assert.Equal(Scenes.FieldSpawn.x - 81f, player.transform.position.x, 3);
        }

        [Fact]
        public void ThePoseSpotHoldsThePlayerAndPicksPosesAndTheAltarOutlinesUnderTheMouse()
        {
            World.EnterWorld("o19");
            int errors = EngineLoop.Exceptions.Count;
            var player = GOD.mainPlayer;
            var anim = player.GetComponentInChildren<Animator>();
            player.transform.position = Scenes.PosePoint + new Vector3(0.5f, 0f, 0f);
            World.Run("wait 0.1");
            Assert.Equal(Scenes.PosePoint, player.transform.position);
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), player.transform.rotation) < 0.1f);
            Assert.False(GOD.guiHolder.showChat);
            World.Run("key Alpha5");
            Assert.Equal(1f, anim.GetFloat("Pose"));
            World.Run("key Alpha8");
            Assert.Equal(-1f, anim.GetFloat("Pose"));

            // The altar's outline widens while the mouse is over it.
            var altar = GameObject.Find("Altar");
            var look = altar.GetComponent<MeshRenderer>();
            World.Run("hover Altar");
            Assert.Equal(0.01f, look.material.GetFloat("_Outline"));
            World.Run("hover");
            Assert.Equal(0f, look.material.GetFloat("_Outline"));
            Assert.Equal(errors, EngineLoop.Exceptions.Count);
        }
    }
}
