// The town's part in the warp, dungeon, quest and world-object jobs (O1–O20): the town's system
// objects kept across loads as their dontDelete does it, the chaos gate, warpingGod's fields and
// keywords, and the gate, warp and request windows of the GUI.
using UnityEngine;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>The town's chaos gate, beside the spawn point.</summary>
        public static readonly Vector3 GatePoint = new Vector3(0f, 0f, 1f);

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
            };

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

            // A party member's group warp request.
            var request = Window("WarpRequestWindow", t, false);
            cg.warpRequestWindow = request;
            cg.warpRequestLabel = Label(request.transform, "WarpRequestLabel");
            cg.warpRequestAccept = Button(request.transform, "WarpRequestAccept", warp, "AcceptWarpRequest");
            cg.warpRequestDecline = Button(request.transform, "WarpRequestDecline", warp, "DeclineWarpRequest");
        }
    }
}
