// A second client for two-client tests: a test's own SmartFox connection to the in-process server,
// logged in under a name and joined to the room the game uses, keeping every extension command it gets.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Game.Tests
{
    public sealed class Peer : IDisposable
    {
        public readonly SmartFox Sfs = new SmartFox();
        public readonly List<(string cmd, ISFSObject data)> Received = new List<(string, ISFSObject)>();
        bool joined;

        public Peer(string name)
        {
            Sfs.AddEventListener(SFSEvent.CONNECTION, e => Sfs.Send(new LoginRequest(name, string.Empty, "BasicExamples")));
            Sfs.AddEventListener(SFSEvent.LOGIN, e => Sfs.Send(new JoinRoomRequest(StandInServer.SfsServer.MmoRoomName)));
            Sfs.AddEventListener(SFSEvent.ROOM_JOIN, e => joined = true);
            Sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => Received.Add(((string)e.Params["cmd"], (ISFSObject)e.Params["params"])));
            Sfs.Connect("127.0.0.1", World.Server.SfsPort);
            if (!World.Until(() => { Sfs.ProcessEvents(); return joined; })) throw new InvalidOperationException("the peer never joined");
        }

        public int Id => Sfs.MySelf.Id;

        /// <summary>Sends an extension command to the room, as NetworkController does.</summary>
        public void Send(string cmd, ISFSObject data) => Sfs.Send(new ExtensionRequest(cmd, data, Sfs.LastJoinedRoom));

        /// <summary>Runs frames (processing this peer's events too) until it got <paramref name="cmd"/>.</summary>
        public ISFSObject WaitFor(string cmd, float seconds = 10)
        {
            World.Until(() => { Sfs.ProcessEvents(); return Received.Any(r => r.cmd == cmd); }, seconds);
            return Received.LastOrDefault(r => r.cmd == cmd).data;
        }

        public void Dispose() => Sfs.Disconnect();
    }
}
