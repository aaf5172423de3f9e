// The town's part in the warp, dungeon, quest and world-object scripts: the town's system
// objects kept across loads as their dontDelete does it, the chaos gate, warpingGod's fields and
// keywords, and the gate, warp and request windows of the GUI.
using System.Collections.Generic;
using RPGBox.Quests;
using UnityEngine;
using UnityEngine.Audio;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>The town's chaos gate, beside the spawn point.</summary>
        public static readonly Vector3 GatePoint = new Vector3(0f, 0f, 1f);

        public static readonly Vector3 ElderPoint = new Vector3(3f, 0f, 0f);
        public static readonly Vector3 AltarPoint = new Vector3(-3f, 0f, 0f);
        public static readonly Vector3 PetPoint = new Vector3(0f, 0f, -3f);
        public static readonly Vector3 PosePoint = new Vector3(-3f, 0f, -5f);

        static GameObject[] gruntyStages;

        /// <summary>The pet's stage prefabs, each knowing all stages, its feed thresholds and colours.</summary>
        public static GameObject[] GruntyStages()
        {
            if (gruntyStages != null) return gruntyStages;
            gruntyStages = new GameObject[3];
            var mat = new Material(Shader.Find("Standard")) { name = "Grunty" };
            for (int i = 0; i < 3; i++) gruntyStages[i] = EngineLoop.NewPrefab("Grunty" + new[] { "Baby", "Kid", "Adult" }[i]);
            foreach (var stage in gruntyStages)
            {
                var g = Add<gruntyGrow>(stage);
                g.gruntyStages = gruntyStages;
                g.changeValues = new[] { 10, 30, 60 };
                g.gruntyTypes = new Texture[] { new Texture2D(4, 4) { name = "GruntyGreen" }, new Texture2D(4, 4) { name = "GruntyBlue" }, new Texture2D(4, 4) { name = "GruntyRed" } };
                g.gruntyMat = mat;
            }
            return gruntyStages;
        }

        static void BuildTownObjects(GameObject world, GameObject sys, GameObject guiRoot, GameObject login, GameObject playerCamera)
        {
            // The system objects, the network and the cameras live on across warps: the first town
            // keeps them, a town loaded again while the player exists drops its own copies.
            foreach (var g in new[] { sys, guiRoot, login, playerCamera }) Add<dontDelete>(g);

            Child("ChaosGate", world.transform, "chaos").transform.position = GatePoint;

            var warp = sys.GetComponent<warpingGod>();
            Add<AudioSource>(sys);
            warp.warpIn = new AudioClip { name = "warpIn" };
            warp.warpOut = new AudioClip { name = "warpOut" };
            warp.duringWarp = new AudioClip { name = "duringWarp" };
            warp.Fields = new[]
            {
                new warpingGod.WarpLocation { Name = "Verdant Meadow", SceneNumber = FieldLevel, Level = 1, SpawnPoint = FieldSpawn, KeyCombination = new[] { "Verdant", "Meadow", "Vale" } },
                new warpingGod.WarpLocation { Name = "Dark Hollow", SceneNumber = DungeonLevel, Level = 3, SpawnPoint = DungeonSpawn, KeyCombination = new[] { "Aqua", "Meadow", "Root" } },
            };

            // The elder gives the goblin hunt (the monitor's quest 1) and pays its rewards.
            var elder = Child("Elder", world.transform);
            elder.transform.position = ElderPoint;
            var chat = Add<npcChat>(elder);
            chat.Name = "Elder";
            chat.instances = new[] { "Goblins roam the meadow.", "Bring me proof of one." };
            var giver = Add<questGiver>(elder);
            giver.questList = new[] { 1 };
            giver.chosenQuest = 0;
            giver.ActivationDistance = 2f;
            var exp = Add<QuestRewardExp>(elder); exp.exp = 50;
            var gold = Add<QuestRewardGold>(elder); gold.gold = 100;
            var item = Add<QuestRewardItem>(elder); item.item = "Small Potion";
            var perk = Add<QuestRewardPerk>(elder); perk.perk = "Heavy Handed"; perk.tree = 1;
            var hunt = new quest { id = 1, name = "Goblin Hunt", description = "Kill a goblin.", rewards = new List<QuestReward> { exp, gold, item, perk } };
            hunt.questSteps.Add(new KillQuestRequirement { killBeing = "Goblin", killCount = 1 });
            sys.GetComponent<questMonitor>().QuestList = new List<quest> { hunt };

            // An altar that takes a potion once its words are read (a quest's activation step).
            var altar = Child("Altar", world.transform, "activation");
            altar.transform.position = AltarPoint;
            var words = Add<npcChat>(altar);
            words.Name = "Altar";
            words.instances = new[] { "An old altar.", "It asks for a potion.", "The altar glows." };
            var act = Add<questActivate>(altar);
            act.activationName = "Altar";
            act.requiredInventoryItem = "Small Potion";
            act.chatProgressToTurnInQuest = 2;

            Add<MeshRenderer>(altar).sharedMaterial = new Material(Shader.Find("Standard")) { name = "Altar" };
            Add<highlight>(altar);

            // A pose spot: standing on it locks the player in place; 1-3 play its camera
            // sequences, 4-8 pick a pose.
            var spot = Child("PoseSpot", world.transform);
            var pose = Add<activateSequence>(spot);
            pose.sequencePositioner = Child("PosePositioner", spot.transform);
            pose.sequencePositioner.transform.position = PosePoint;
            pose.sequencePositioner.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            pose.cameraTransform = Child("PoseCamera", spot.transform);
            pose.swordFocus = Child("PoseSwordFocus", spot.transform);
            pose.mainCamera = playerCamera.transform.Find("MainCamera").gameObject;
            pose.dof = pose.mainCamera.GetComponent<DepthOfFieldScatter>();
            pose.sequences = new WellFired.USSequencer[3];
            for (int i = 0; i < 3; i++) pose.sequences[i] = Add<WellFired.USSequencer>(Child("PoseSequence" + i, spot.transform));

            // The game view's camera hears while it is on.
            Add<AudioAddRemove>(playerCamera.transform.Find("MainCamera").gameObject);

            // A pet in three stages, changing colour when grown.
            var pet = Object.Instantiate(GruntyStages()[0], PetPoint, Quaternion.identity);
            pet.name = "Grunty";
            pet.transform.SetParent(world.transform, true);

            // The gate window: three keyword columns, the field's level and element, the warp button.
            var t = guiRoot.transform;
            var cg = guiRoot.GetComponent<centralGUI>();
            var gate = Window("ChaosGateUI", t, false);
            cg.ChaosGateUI = gate;
            cg.KeywordLabelsA = new UILabel[3]; cg.KeywordLabelsB = new UILabel[3]; cg.KeywordLabelsC = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                cg.KeywordLabelsA[i] = Label(gate.transform, "KeywordA" + i);
                cg.KeywordLabelsB[i] = Label(gate.transform, "KeywordB" + i);
                cg.KeywordLabelsC[i] = Label(gate.transform, "KeywordC" + i);
            }
            cg.LevelLabel = Label(gate.transform, "LevelLabel");
            cg.ElementLabel = Label(gate.transform, "ElementLabel");
            Button(gate.transform, "FieldWarpButton", warp, "FieldWarp");

            // The name of the place shown while warping.
            var display = Window("WarpDisplay", t, false);
            cg.warpDisplayUI = display;
            cg.warpDisplayLabel = Label(display.transform, "WarpDisplayLabel");

            // The sprite ocarina's button: back to the last town.
            Button(t, "SpriteOcarinaButton", warp, "SpriteOcarina");

            // A party member's group warp request.
            var request = Window("WarpRequestWindow", t, false);
            cg.warpRequestWindow = request;
            cg.warpRequestLabel = Label(request.transform, "WarpRequestLabel");
            cg.warpRequestAccept = Button(request.transform, "WarpRequestAccept", warp, "AcceptWarpRequest");
            cg.warpRequestDecline = Button(request.transform, "WarpRequestDecline", warp, "DeclineWarpRequest");
        }
    }
}

namespace GameHost
{
    public static partial class Scenes
    {
        public static readonly Vector3 FlagPoint = FieldSpawn + new Vector3(5f, 0f, 0f);

        /// <summary>The field's flag.</summary>
        static void BuildFieldObjects(GameObject world)
        {
            var f = Child("Flag", world.transform);
            f.transform.position = FlagPoint;
            Add<PhotonView>(f);
            Add<flag>(f);

            // The clock and the sky: WC_GM's hours drive the sun, ambient, torch and star colours.
            var sky = Child("Sky", world.transform);
            Add<WC_GM>(sky).StartHour = 7;
            var cycle = Add<WC_DayCycle>(sky);
            cycle.ambGrad = new Gradient(); cycle.sunGrad = new Gradient(); cycle.torchGrad = new Gradient();
            cycle.windowGrad = new Gradient(); cycle.starGrad = new Gradient(); cycle.sunSkyGrad = new Gradient();
            var sun = Child("Sun", sky.transform);
            cycle.directionalLight = Add<Light>(sun);
            var second = Add<WC_secondDirLight>(sun);
            second.down = Add<Light>(Child("SunDown", sun.transform));
            second.angle = Add<Light>(Child("SunAngle", sun.transform));
            cycle.sunSkyLight = Add<Light>(Child("SunSky", sky.transform));
            cycle.sunFlare = Child("SunFlare", sky.transform).transform;
            cycle.Lights = new[] { Add<Light>(Child("Torch", world.transform)) };
            cycle.LightIntensity = new float[1];
            cycle.windows = new Material[0];
            cycle.stars = new[] { new Material(Shader.Find("Standard")) { name = "Stars" } };
            Add<Skybox>(sky);
            var skybox = Add<Set_Skybox>(sky);
            skybox.newSkybox = new Material(Shader.Find("Standard")) { name = "FieldSky" };
            skybox.change = true;

            // Wind with gusts, and rain that follows the player.
            var wind = Add<WC_Wind>(Child("Wind", world.transform));
            wind.WindClip = new AudioClip { name = "Wind" };
            wind.GustClip = new[] { new AudioClip { name = "Gust" } };
            Add<WeatherFollow>(Child("Rain", world.transform)).transform.position = new Vector3(0f, 30f, 0f);

            // The field's east edge loops the player back to its west.
            var edge = Child("EastBarrier", world.transform, "barrier");
            edge.transform.position = FieldSpawn + new Vector3(90f, 0f, 0f);
            Add<BoxCollider>(edge);
            Add<barrierMovement>(edge).addX = -170f;
        }

        // ---- level 4: a dungeon, two floors below its entrance ----

        public const int DungeonLevel = 4;
        public static readonly Vector3 DungeonSpawn = new Vector3(0f, 0f, 0f);
        public static readonly Vector3 EntrancePoint = new Vector3(5f, 0f, 0f);
        public static readonly Vector3[] FloorEntrances = { new Vector3(5f, -20f, 0f), new Vector3(5f, -40f, 0f) };
        public static readonly Vector3[] FloorExits = { new Vector3(15f, -20f, 0f), new Vector3(15f, -40f, 0f) };
        public static readonly Vector3 DoorPoint = new Vector3(-5f, 0f, 0f);
        public static readonly Vector3 DoorExitPoint = new Vector3(-5f, -20f, 0f);
        public static readonly Vector3 TrapPoint = new Vector3(0f, -20f, 5f);

        public static void BuildDungeon()
        {
            var world = BuildGround("Dungeon", DungeonSpawn);
            // Below the floors: who falls out of the dungeon comes back at its spawn; the floors'
            // last stairs lead there too.
            var back = world.transform.Find("Respawn").gameObject;
            back.transform.position = new Vector3(0f, -100f, 0f);
            Add<respawn>(back).respawnPoint = DungeonSpawn;

            for (int i = 0; i < FloorEntrances.Length; i++)
            {
                var floor = Add<dungeonFloor>(Child("Floor" + i, world.transform));
                floor.floorNumber = i;
                floor.dungeonEntrance = FloorEntrances[i];
                floor.dungeonExit = FloorExits[i];
                floor.isActive = i == 0;
            }
            // After the floors, so the first floor's stairs don't take the press that brought the player there.
            Add<dungeonEntrance>(Child("DungeonEntrance", world.transform)).transform.position = EntrancePoint;

            // A door down to the first floor, beside the stairs.
            var door = Child("DungeonDoor", world.transform);
            door.transform.position = DoorPoint;
            Add<BoxCollider>(door).isTrigger = true;
            var d = Add<Door>(door);
            d.IsDungeon = true;
            d.WarpingTo = Child("DungeonDoorExit", world.transform).transform;
            d.WarpingTo.position = DoorExitPoint;

            var trap = Child("DeathTrap", world.transform);
            trap.transform.position = TrapPoint;
            Add<deathTrap>(trap);

            // The first floor sounds different: its trigger switches the mixer's snapshots.
            var mixer = new AudioMixer { name = "DungeonMixer" };
            var zone = Child("FloorAudioZone", world.transform);
            zone.transform.position = FloorEntrances[0];
            Add<BoxCollider>(zone).isTrigger = true;
            var audio = Add<AudioTransition>(zone);
            audio.SnapshotA = new AudioMixerSnapshot { name = "Surface", audioMixer = mixer };
            audio.SnapshotB = new AudioMixerSnapshot { name = "Depths", audioMixer = mixer };
            audio.TimeToReachA = audio.TimeToReachB = 1;

            world.SetActive(true);
        }
    }
}
