// Jobs P1–P10, P21–P24: other players and appearance. The second client is a Peer (the test's own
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
    public class PlayerTests : IDisposable
    {
        public void Dispose()
        {
            if (GOD.netController != null) GOD.netController.Disconnect();
        }

        static Player Me => GOD.mainPlayer.GetComponent<Player>();

        /// <summary>The program's copy of the other player named <paramref name="name"/>.</summary>
        static GameObject Remote(string name) =>
            GameObject.FindGameObjectsWithTag("People").FirstOrDefault(g => g.GetComponent<Player>().Name == name);

        static GameObject WaitRemote(Peer peer, string name)
        {
            GameObject remote = null;
            Assert.True(World.Until(() => { peer.Sfs.ProcessEvents(); return (remote = Remote(name)) != null; }), name + " never appeared");
            return remote;
        }

        /// <summary>What NetworkController.TransformUpdate sends, for the peer at <paramref name="pos"/>.</summary>
        static SFSObject TransformOf(Vector3 pos, Vector3 vel, float rotY)
        {
            var t = new SFSObject();
            t.PutFloat("x", pos.x); t.PutFloat("y", pos.y); t.PutFloat("z", pos.z);
            t.PutDouble("t", World.Server.Sfs.TimeMs);
            t.PutFloat("velX", vel.x); t.PutFloat("velY", vel.y); t.PutFloat("velZ", vel.z);
            t.PutFloat("rotX", 0); t.PutFloat("rotY", rotY); t.PutFloat("rotZ", 0);
            t.PutFloat("headX", pos.x); t.PutFloat("headY", pos.y + 1.7f); t.PutFloat("headZ", pos.z + 10);
            t.PutInt("HP", 100); t.PutInt("SP", 50);
            return t;
        }

        static bool Near(Vector3 a, Vector3 b, float d = 0.2f) => Vector3.Distance(a, b) < d;

        [Fact]
        public void P1_TheOwnPositionAndAnimatorParametersGoToTheOthers()
        {
            var player = World.EnterWorld("p1");
            using var peer = new Peer("p1peer");
            Commands.InFrame(() => player.transform.position = new Vector3(3f, 0f, 4f));

            var t = peer.WaitFor("transform");
            Assert.True(World.Until(() => { peer.Sfs.ProcessEvents(); t = peer.Received.Last(r => r.cmd == "transform").data; return t.GetFloat("x") == 3f; }));
            Assert.Equal(4f, t.GetFloat("z"));
            Assert.Equal(GOD.netController.GetPlayerId(), t.GetInt("id"));
            Assert.Equal(Me.MyStats.statList[STATS.HP], t.GetInt("HP"));

            var anim = peer.WaitFor("animation");
            var parameters = player.GetComponentInChildren<Animator>().parameters;
            Assert.Equal(parameters.Length, anim.GetSFSArray("AnimationList").Size());
        }

        [Fact]
        public void P2_AnotherPlayerAppearsAtItsPlaceWithItsNameTagAndGenderAndLeaves()
        {
            World.LoginScreen();
            var peer = new Peer("p2peer");
            peer.Send("sendTransform", TransformOf(new Vector3(5f, 0f, 3f), Vector3.zero, 0f));
            World.EnterWorld("p2");

            var remote = WaitRemote(peer, "p2peer");
            Assert.True(Near(new Vector3(5f, 0f, 3f), remote.transform.position));
            Assert.Equal("People", remote.tag);
            var tag = remote.GetComponent<PlayerController>().RemoteTags[0];
            Assert.True(World.Until(() => tag.text == "\np2peer"));
            Assert.Equal(GENDER.MALE, remote.GetComponent<Player>().Gender);

            // A moderator's tag says so.
            var pcont = new SFSObject();
            pcont.PutUtfString("WLoc", "Aqua Polis"); pcont.PutBool("Admin", true); pcont.PutBool("Mod", false);
            peer.Sfs.Send(new SetUserVariablesRequest(new System.Collections.Generic.List<UserVariable> { new SFSUserVariable("PCont", pcont) }));
            Assert.True(World.Until(() => tag.text == "[GM]\np2peer"));

            // Its customization says female: its copy is respawned as the female model.
            var look = new SFSObject();
            look.PutSFSArray("cID", new SFSArray()); look.PutSFSArray("aID", new SFSArray()); look.PutBool("g", true);
            peer.Send("sendCustomization", look);
            Assert.True(World.Until(() => Remote("p2peer") != null && Remote("p2peer").name.StartsWith("FemalePlayer")));
            Assert.Equal(GENDER.FEMALE, Remote("p2peer").GetComponent<Player>().Gender);

            peer.Dispose();
            Assert.True(World.Until(() => Remote("p2peer") == null));
        }

        [Fact]
        public void P3_P4_AnotherPlayerWalksAndAnimatesAsItsStatesArrive()
        {
            World.EnterWorld("p3");
            using var peer = new Peer("p3peer");
            var remote = WaitRemote(peer, "p3peer");

            // One state 4 m away at 4 m/s, facing +x: the copy walks there, not back to where it began.
            peer.Send("sendTransform", TransformOf(new Vector3(4f, 0f, 0f), new Vector3(4f, 0f, 0f), 90f));
            var anim = remote.GetComponentInChildren<Animator>();
            var list = new SFSArray();
            foreach (var p in anim.parameters)
            {
                if (p.type == AnimatorControllerParameterType.Float) list.AddFloat(p.name == "MoveSpeed" ? 4f : 0f);
                else if (p.type == AnimatorControllerParameterType.Int) list.AddInt(0);
                else list.AddBool(p.name == "walk");
            }
            var state = new SFSObject();
            state.PutSFSArray("AnimationList", list);
            peer.Send("sendAnimation", state);

            Assert.True(World.Until(() => anim.GetBool("walk") && anim.GetFloat("MoveSpeed") == 4f, 3));
            Assert.True(World.Until(() => Near(new Vector3(4f, 0f, 0f), remote.transform.position), 3));
            Assert.True(World.Until(() => Quaternion.Angle(remote.transform.rotation, Quaternion.Euler(0f, 90f, 0f)) < 5f, 5));
        }
    }
}
