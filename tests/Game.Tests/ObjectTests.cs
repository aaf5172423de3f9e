// Jobs O1–O20: warp gates and fields, dungeons, doors, flags, quests and the world's objects,
// behind the gate (World.EnterWorld does what a good login does).
using System;
using System.Linq;
using GameHost;
using RPGBox.Beings;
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

        /// <summary>Opens the gate menu at the town's chaos gate with F1.</summary>
        static void OpenGate()
        {
            GOD.mainPlayer.transform.position = Scenes.GatePoint;
            World.Run("key F1");
            Assert.True(GOD.guiHolder.ShowWarp);
        }

        [Fact]
        public void O2_O3_GateWarpsToTheFieldAndF1ReturnsToTheTown()
        {
            var player = World.EnterWorld("o2");
            var nc = GOD.netController;
            int errors = EngineLoop.Exceptions.Count;
            // The field's keywords, as a party member's warp hands them on.
            GOD.warpHolder.AddKeyword(wKeyword.x, "Verdant");
            GOD.warpHolder.AddKeyword(wKeyword.y, "Meadow");
            GOD.warpHolder.AddKeyword(wKeyword.z, "Vale");
            OpenGate();
            // Down in each column picks the second keyword: Verdant Meadow Vale.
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
    }
}
