// Stand-in for the game's SmartFoxServer 2X (zone, MMO room "UnityMMODemo" and the room
// extension): JSON lines over TCP as the Sfs2X client stand-in speaks them. Zone login (a guest
// name when none is given), logout, the room list with its user count (every connected program),
// joining the MMO room (everyone in the room is in everyone's proximity list), user variables, and the extension commands of
// NetworkController, each answered or relayed as the client's handlers expect (sender "id" added).
// Monsters and props are MMO items that every user in the room sees.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class SfsServer
    {
        public const string MmoRoomName = "UnityMMODemo";

        private readonly object gate = new object();
        private readonly TcpListener listener;
        private readonly List<Session> sessions = new List<Session>();
        /// <summary>
        /// The zone holds only this one room, so a join with any other name gets roomJoinError.
        /// RoomJson also gives it a fixed maximum of 1000 users, where a SmartFoxServer 2X room's
        /// limit comes from its configuration.
        /// </summary>
        private readonly ServerRoom room = new ServerRoom(1, MmoRoomName);
        private readonly List<Party> parties = new List<Party>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private int nextUserId = 1, nextGuest = 1, nextItemId = 1;
        private volatile bool stopped;

        public SfsServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "sfs accept" }.Start();
        }

        public int Port { get; }

        /// <summary>The server's clock in ms (since it started), as "getTime" answers it.</summary>
        public long TimeMs { get { return clock.ElapsedMilliseconds; } }

        /// <summary>Names of the logged-in users.</summary>
        public List<string> Users { get { lock (gate) return sessions.Where(s => s.LoggedIn).Select(s => s.Name).ToList(); } }

        /// <summary>Names of the users in the MMO room.</summary>
        public List<string> RoomUsers { get { lock (gate) return room.Users.Select(s => s.Name).ToList(); } }

        public void Stop()
        {
            stopped = true;
            try { listener.Stop(); } catch (Exception) { }
            Session[] all;
            lock (gate) all = sessions.ToArray();
            foreach (var s in all) s.Close();
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { break; }
                var s = new Session(c);
                lock (gate) { sessions.Add(s); BroadcastUserCount(); }
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "sfs session" }.Start();
            }
        }

        private void ReadLoop(Session s)
        {
            try
            {
                // Each request arrives as one line of UTF-8 JSON. A real SmartFoxServer 2X speaks
                // its own binary protocol, so only a client that writes these JSON lines can talk
                // to this server.
                var reader = new StreamReader(s.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (gate)
                    {
                        try { Handle(s, (JsonObject)JsonNode.Parse(line)); }
                        catch (Exception e) { Console.WriteLine("[sfs] error handling " + line + ": " + e); }
                    }
                }
            }
            catch (Exception) { }
            lock (gate)
            {
                if (s.LoggedIn) Console.WriteLine("[sfs] " + s.Name + " disconnected");
                LeaveRoom(s);
                s.LoggedIn = false;
                sessions.Remove(s);
                BroadcastUserCount();
            }
            s.Close();
        }

        // ---- requests ----

        private void Handle(Session s, JsonObject msg)
        {
            switch ((string)msg["op"])
            {
                case "login": Login(s, (string)msg["user"] ?? string.Empty, (string)msg["zone"]); break;
                case "logout":
                    if (!s.LoggedIn) return;
                    LeaveRoom(s);
                    s.LoggedIn = false;
                    s.Vars.Clear();
                    Console.WriteLine("[sfs] " + s.Name + " logged out");
                    s.Send(new JsonObject { ["ev"] = "logout" });
                    break;
                case "join": Join(s, (string)msg["room"]); break;
                case "setUserVars":
                {
                    if (!s.LoggedIn) return;
                    var vars = ((JsonArray)msg["vars"]).Cast<JsonObject>().ToList();
                    foreach (var v in vars)
                    {
                        if ((string)v["t"] == "null") s.Vars.Remove((string)v["n"]);
                        else s.Vars[(string)v["n"]] = v;
                    }
                    SendUserVars(s, vars);
                    break;
                }
                case "ext":
                    if (!s.LoggedIn) return;
                    Extension(s, (string)msg["cmd"], SFSCodec.ObjectFromJson(msg["params"] as JsonObject));
                    break;
                default:
                    Console.WriteLine("[sfs] unknown request " + msg.ToJsonString());
                    break;
            }
        }

        private void Login(Session s, string name, string zone)
        {
            name = name.Trim();
            string error = null;
            if (s.LoggedIn) error = "You are already logged in as " + s.Name;
            else if (name.Length > 0 && UserByName(s, name) != null) error = "The user name " + name + " is already logged in";
            if (error != null)
            {
                s.Send(new JsonObject { ["ev"] = "loginError", ["error"] = error, ["code"] = 6 });
                return;
            }
            if (name.Length == 0) name = "Guest#" + nextGuest++;
            s.Id = nextUserId++;
            s.Name = name;
            s.LoggedIn = true;
            s.Vars.Clear();
            Console.WriteLine("[sfs] " + name + " logged in (id " + s.Id + ")");
            s.Send(new JsonObject { ["ev"] = "login", ["user"] = UserJson(s), ["zone"] = zone, ["rooms"] = new JsonArray(RoomJson()) });
        }

        private void Join(Session s, string name)
        {
            string error = null;
            if (!s.LoggedIn) error = "You are not logged in";
            else if (name != room.Name) error = "The room " + name + " does not exist";
            else if (s.Room == room) error = "You are already in the room " + room.Name;
            if (error != null)
            {
                s.Send(new JsonObject { ["ev"] = "roomJoinError", ["error"] = error, ["code"] = 19 });
                return;
            }
            var others = room.Users.ToList();
            room.Users.Add(s);
            s.Room = room;
            Console.WriteLine("[sfs] " + s.Name + " joined " + room.Name);

            var roomJson = RoomJson();
            roomJson["users"] = new JsonArray(UserJson(s));
            s.Send(new JsonObject { ["ev"] = "roomJoin", ["room"] = roomJson });
            // Every room user and every item goes into the newcomer's proximity list, whatever
            // their positions. A SmartFoxServer 2X MMORoom would list only those within its area
            // of interest.
            s.Send(Proximity(addedUsers: others.Select(UserJson), addedItems: room.Items.Values.Select(ItemJson)));
            // The newcomer learns the others' variables as updates, so its copies of them fill in.
            foreach (var o in others.Where(o => o.Vars.Count > 0))
                s.Send(new JsonObject { ["ev"] = "userVars", ["user"] = UserJson(o), ["changed"] = new JsonArray(o.Vars.Keys.Select(k => (JsonNode)k).ToArray()) });
            foreach (var o in others)
                o.Send(Proximity(addedUsers: new[] { UserJson(s) }));
            UpdateMonsterOwner();
        }

        private void LeaveRoom(Session s)
        {
            if (s.Room == null) return;
            LeaveParty(s, "removePartyMember");   // while the others can still find the member by id
            room.Users.Remove(s);
            s.Room = null;
            foreach (var o in room.Users)
                o.Send(Proximity(removedUsers: new[] { s.Id }));
            UpdateMonsterOwner();
            if (room.Users.Count == 0)
                foreach (var id in room.Items.Values.Where(i => i.IsMonster).Select(i => i.Id).ToList()) room.Items.Remove(id);
        }

        // ---- extension commands ----

        private void Extension(Session s, string cmd, SFSObject p)
        {
            switch (cmd)
            {
                case "sendTransform":
                    s.X = p.GetFloat("x"); s.Y = p.GetFloat("y"); s.Z = p.GetFloat("z");
                    // HP and SP travel with the transform; the server keeps them as user variables "HP"/"SP".
                    KeepVars(s, Var("HP", SFSDataType.INT, p.GetInt("HP")), Var("SP", SFSDataType.INT, p.GetInt("SP")));
                    RelayOthers(s, "transform", p);
                    break;
                case "sendAnimation": RelayOthers(s, "animation", p); break;
                case "sendCustomization":
                    // The gender flag travels with the customization; the server keeps it as user variable "g".
                    KeepVars(s, Var("g", SFSDataType.BOOL, p.GetBool("g")));
                    RelayOthers(s, "customization", p);
                    break;
                case "getTime":
                {
                    var answer = new SFSObject();
                    answer.PutLong("t", TimeMs);
                    answer.PutInt("id", s.Id);
                    Send(s, "time", answer);
                    break;
                }
                case "sendMessage": RelayOthers(s, "message", p); break;
                case "sendItemSpawn": RelayOthers(s, "spawn", p); break;
                case "sendItemDespawn": RelayOthers(s, "despawn", p); break;
                case "sendMail": RelayTo(s, UserByName(s, p.GetUtfString("r")), "mail", p); break;
                case "sendPlayerDamage": RelayTo(s, UserById(p.GetInt("targetId")), "playerTakeDamage", p); break;
                case "sendTeleport":
                    // "id" names the player to move; the command goes to that player only.
                    RelayTo(s, UserById(p.GetInt("id")), "teleportPlayer", p);
                    break;
                case "save":
                    Console.WriteLine("[sfs] save requested by " + s.Name + " (the stand-in keeps the world in memory)");
                    break;

                // ---- props ----
                case "sendPropSpawn":
                {
                    if (s.Room == null) return;
                    var item = new ServerItem(nextItemId++, false);
                    item.Vars["PropNum"] = Var("PropNum", SFSDataType.INT, p.GetInt("PropNum"));
                    PlaceProp(item, p);
                    room.Items[item.Id] = item;
                    Console.WriteLine("[sfs] " + s.Name + " placed prop " + p.GetInt("PropNum") + " as item " + item.Id);
                    AddItem(item);
                    break;
                }
                case "sendPropTransform":
                {
                    // The others move their copies on "updatePropTransform"; newcomers get the item as it now stands.
                    if (s.Room == null || !room.Items.TryGetValue(p.GetInt("pId"), out var item) || item.IsMonster) return;
                    PlaceProp(item, p);
                    RelayOthers(s, "updatePropTransform", p);
                    break;
                }
                case "sendPropDestruction":
                    if (s.Room != null && room.Items.TryGetValue(p.GetInt("pId"), out var prop) && !prop.IsMonster) RemoveItem(prop);
                    break;

                // ---- monsters ----
                case "sendMonsterSpawn":
                {
                    if (s.Room == null) return;
                    int portal = p.GetInt("portal");
                    // One monster a gate: a gate whose monster still lives spawns no second one.
                    if (portal >= 0 && room.Items.Values.Any(i => i.IsMonster && i.Portal == portal)) return;
                    int level = p.GetInt("level");
                    string rank = p.GetUtfString("rank") ?? "GRUNT";
                    var item = new ServerItem(nextItemId++, true) { X = p.GetFloat("x"), Y = p.GetFloat("y"), Z = p.GetFloat("z"), Portal = portal };
                    item.MaxHp = item.Hp = MonsterMaxHp(level, rank);
                    item.Vars["name"] = Var("name", SFSDataType.UTF_STRING, p.GetUtfString("name") ?? string.Empty);
                    item.Vars["level"] = Var("level", SFSDataType.INT, level);
                    item.Vars["portal"] = Var("portal", SFSDataType.INT, portal);
                    room.Items[item.Id] = item;
                    Console.WriteLine("[sfs] monster " + p.GetUtfString("name") + " (level " + level + ", " + rank + ", " + item.MaxHp + " HP) at gate " + portal + " as item " + item.Id);
                    AddItem(item);
                    break;
                }
                case "retrieveMonsterStats":
                {
                    if (s.Room == null || !room.Items.TryGetValue(p.GetInt("id"), out var m) || !m.IsMonster) return;
                    var answer = new SFSObject();
                    answer.PutInt("id", m.Id);
                    answer.PutInt("hp", m.Hp);
                    answer.PutInt("maxHP", m.MaxHp);
                    Send(s, "monsterStatUpdate", answer);
                    break;
                }
                case "sendMonsterDamage":
                {
                    if (s.Room == null || !room.Items.TryGetValue(p.GetInt("id"), out var m) || !m.IsMonster) return;
                    m.Hp = Math.Max(0, m.Hp - Math.Max(0, p.GetInt("damage")));
                    var answer = new SFSObject();
                    answer.PutInt("id", m.Id);
                    answer.PutInt("hp", m.Hp);
                    foreach (var o in room.Users) Send(o, "monsterHp", answer);
                    // The monster turns on whoever last hurt it.
                    if (m.Target != s.Name)
                    {
                        m.Target = s.Name;
                        var target = new SFSObject();
                        target.PutInt("mID", m.Id);
                        target.PutUtfString("targetName", s.Name);
                        target.PutInt("id", s.Id);
                        foreach (var o in room.Users) Send(o, "updateMonsterTarget", target);
                    }
                    break;
                }
                case "sendMonsterTransform":
                    // No client receives monster transforms; the server keeps the position for newcomers.
                    if (s.Room != null && room.Items.TryGetValue(p.GetInt("id"), out var moved) && moved.IsMonster)
                    { moved.X = p.GetFloat("x"); moved.Y = p.GetFloat("y"); moved.Z = p.GetFloat("z"); }
                    break;
                case "destroyMonster":
                    if (s.Room != null && room.Items.TryGetValue(p.GetInt("id"), out var dead) && dead.IsMonster) RemoveItem(dead);
                    break;

                // ---- trade: sent to the player named; "PlayerName" becomes the sender's name ----
                case "sendRequestTrade": Trade(s, p, "PlayerName", "requestTrade"); break;
                case "sendAcceptTradeRequest": Trade(s, p, "PlayerName", "acceptRequestTrade"); break;
                case "sendDeclineTradeRequest": Trade(s, p, "PlayerName", "declineRequestTrade"); break;
                case "sendAcceptTrade": Trade(s, p, "PlayerName", "acceptTrade"); break;
                case "sendExecuteTrade": Trade(s, p, "PlayerName", "executeTrade"); break;
                case "sendEndTrade": Trade(s, p, "PlayerName", "endTrade"); break;
                case "sendTradeState": Trade(s, p, "Target", "synchTrade"); break;

                // ---- parties ----
                case "sendPartyRequest":
                {
                    var target = UserById(p.GetInt("targetID"));
                    if (target == null || target == s) return;
                    target.InvitedBy = s;
                    p.PutUtfString("sender", s.Name);
                    RelayTo(s, target, "partyRequest", p);
                    break;
                }
                case "sendPartyCreation":
                {
                    var leader = UserById(p.GetInt("leader"));
                    if (leader == null || leader == s) return;
                    LeaveParty(s, "removePartyMember");
                    var party = PartyOf(leader);
                    if (party == null) { party = new Party(); party.Members.Add(leader); parties.Add(party); }
                    party.Members.Add(s);
                    s.InvitedBy = null;
                    RelayTo(s, leader, "partyFormed", p);
                    break;
                }
                case "sendJoinParty":
                {
                    // The client's "pId" is always -1 here: the party is the inviter's.
                    var party = PartyOf(s.InvitedBy);
                    if (party == null || party.Members.Contains(s)) return;
                    LeaveParty(s, "removePartyMember");
                    foreach (var o in party.Members) Relay(s, o, "addPartyMember", p);
                    party.Members.Add(s);
                    s.InvitedBy = null;
                    break;
                }
                case "sendPartyStats":
                {
                    var party = PartyOf(s);
                    if (party == null) return;
                    foreach (var o in party.Members.Where(o => o != s)) Relay(s, o, "updatePartyStats", p);
                    break;
                }
                case "sendLeaveParty": LeaveParty(s, "removePartyMember"); break;
                case "sendDisbandParty": LeaveParty(s, "disbandParty", true); break;

                default:
                    Console.WriteLine("[sfs] unhandled extension command " + cmd + " from " + s.Name);
                    break;
            }
        }

        private static int MonsterMaxHp(int level, string rank)
        {
            int factor;
            switch ((rank ?? string.Empty).ToUpperInvariant())
            {
                case "GRUNT": factor = 1; break;
                case "ELITE": factor = 2; break;
                case "BOSS": factor = 4; break;
                default: factor = 8; break;
            }
            return 100 * Math.Max(1, level) * factor;
        }

        private void PlaceProp(ServerItem item, SFSObject p)
        {
            var pos = p.GetSFSArray("SpawnPos");
            item.X = pos.GetFloat(0); item.Y = pos.GetFloat(1); item.Z = pos.GetFloat(2);
            foreach (var key in new[] { "SpawnPos", "SpawnRotation", "SpawnScale" })
                item.Vars[key] = Var(key, SFSDataType.SFS_ARRAY, p.GetSFSArray(key));
        }

        private void Trade(Session s, SFSObject p, string targetKey, string cmd)
        {
            var target = UserByName(s, p.GetUtfString(targetKey));
            if (target == null) return;
            p.PutUtfString(targetKey, s.Name);
            RelayTo(s, target, cmd, p);
        }

        private Party PartyOf(Session s) { return s == null ? null : parties.FirstOrDefault(pt => pt.Members.Contains(s)); }

        /// <summary>Takes s out of its party, telling the others with cmd; a party of one (or a disband) ends.</summary>
        private void LeaveParty(Session s, string cmd, bool disband = false)
        {
            var party = PartyOf(s);
            if (party == null) return;
            foreach (var o in party.Members.Where(o => o != s)) Relay(s, o, cmd, new SFSObject());
            party.Members.Remove(s);
            if (disband || party.Members.Count < 2) parties.Remove(party);
        }

        // ---- sending ----

        /// <summary>The logged-in user of that name other than <paramref name="from"/>.</summary>
        private Session UserByName(Session from, string name)
        {
            return sessions.FirstOrDefault(o => o != from && o.LoggedIn && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private Session UserById(int id) { return sessions.FirstOrDefault(o => o.LoggedIn && o.Id == id); }

        private void Send(Session to, string cmd, ISFSObject p)
        {
            to.Send(new JsonObject { ["ev"] = "ext", ["cmd"] = cmd, ["params"] = SFSCodec.ObjectToJson(p), ["room"] = to.Room?.Id ?? -1 });
        }

        /// <summary>Sends the sender's params, with the sender's "id", to one user.</summary>
        private void Relay(Session from, Session to, string cmd, SFSObject p)
        {
            p.PutInt("id", from.Id);
            Send(to, cmd, p);
        }

        private void RelayTo(Session from, Session to, string cmd, SFSObject p)
        {
            if (to != null) Relay(from, to, cmd, p);
        }

        private void RelayOthers(Session from, string cmd, SFSObject p)
        {
            if (from.Room == null) return;
            foreach (var o in from.Room.Users.Where(o => o != from)) Relay(from, o, cmd, p);
        }

        /// <summary>Keeps the variables as s's and, if any differs from what s had, sends them all.</summary>
        private void KeepVars(Session s, params JsonObject[] vars)
        {
            if (vars.All(v => s.Vars.TryGetValue((string)v["n"], out var old) && old.ToJsonString() == v.ToJsonString())) return;
            foreach (var v in vars) s.Vars[(string)v["n"]] = v;
            SendUserVars(s, vars);
        }

        /// <summary>USER_VARIABLES_UPDATE of these variables about s to everyone in its room (or s alone outside a room).</summary>
        private void SendUserVars(Session s, IReadOnlyCollection<JsonObject> vars)
        {
            var user = new JsonObject { ["id"] = s.Id, ["name"] = s.Name, ["vars"] = new JsonArray(vars.Select(v => v.DeepClone()).ToArray()) };
            var msg = new JsonObject { ["ev"] = "userVars", ["user"] = user, ["changed"] = new JsonArray(vars.Select(v => (JsonNode)(string)v["n"]).ToArray()) };
            foreach (var o in s.Room != null ? s.Room.Users : new List<Session> { s }) o.Send(msg);
        }

        /// <summary>The MMO room's user count is every connected program, in the room or not: the
        /// client reads it only for its "N Online" label on the login screen, where it is in no room.</summary>
        private void BroadcastUserCount()
        {
            var msg = new JsonObject { ["ev"] = "userCount", ["room"] = room.Id, ["count"] = sessions.Count };
            foreach (var o in sessions.Where(o => o.LoggedIn)) o.Send(msg);
        }

        private void UpdateMonsterOwner()
        {
            int owner = room.Users.Count > 0 ? room.Users[0].Id : -1;
            if (room.MonsterOwner == owner) return;
            room.MonsterOwner = owner;
            var v = Var("monsterOwner", SFSDataType.INT, owner);
            room.Vars["monsterOwner"] = v;
            var msg = new JsonObject { ["ev"] = "roomVars", ["room"] = room.Id, ["vars"] = new JsonArray(v.DeepClone()), ["changed"] = new JsonArray("monsterOwner") };
            foreach (var o in room.Users) o.Send(msg);
        }

        private void AddItem(ServerItem item)
        {
            var msg = Proximity(addedItems: new[] { ItemJson(item) });
            foreach (var o in room.Users) o.Send(msg);
        }

        private void RemoveItem(ServerItem item)
        {
            room.Items.Remove(item.Id);
            var msg = Proximity(removedItems: new[] { item.Id });
            foreach (var o in room.Users) o.Send(msg);
        }

        private JsonObject Proximity(IEnumerable<JsonObject> addedUsers = null, IEnumerable<int> removedUsers = null, IEnumerable<JsonObject> addedItems = null, IEnumerable<int> removedItems = null)
        {
            JsonArray Objects(IEnumerable<JsonObject> list) => new JsonArray((list ?? new JsonObject[0]).Cast<JsonNode>().ToArray());
            JsonArray Ids(IEnumerable<int> list) => new JsonArray((list ?? new int[0]).Select(i => (JsonNode)i).ToArray());
            return new JsonObject
            {
                ["ev"] = "proximity", ["room"] = room.Id,
                ["addedUsers"] = Objects(addedUsers), ["removedUsers"] = Ids(removedUsers),
                ["addedItems"] = Objects(addedItems), ["removedItems"] = Ids(removedItems),
            };
        }

        private static JsonObject Var(string name, SFSDataType type, object value)
        {
            return new JsonObject { ["n"] = name, ["t"] = SFSCodec.Tag(type), ["v"] = SFSCodec.ValueToJson(type, value) };
        }

        private static JsonArray Aoi(float x, float y, float z) { return new JsonArray(x, y, z); }

        private static JsonObject UserJson(Session s)
        {
            return new JsonObject
            {
                ["id"] = s.Id, ["name"] = s.Name, ["pid"] = 0, ["priv"] = 0, ["aoi"] = Aoi(s.X, s.Y, s.Z),
                ["vars"] = new JsonArray(s.Vars.Values.Select(v => v.DeepClone()).ToArray()),
            };
        }

        private static JsonObject ItemJson(ServerItem item)
        {
            return new JsonObject
            {
                ["id"] = item.Id, ["aoi"] = Aoi(item.X, item.Y, item.Z),
                ["vars"] = new JsonArray(item.Vars.Values.Select(v => v.DeepClone()).ToArray()),
            };
        }

        private JsonObject RoomJson()
        {
            return new JsonObject
            {
                ["id"] = room.Id, ["name"] = room.Name, ["group"] = "default", ["mmo"] = true, ["game"] = false, ["max"] = 1000,
                ["count"] = sessions.Count, ["vars"] = new JsonArray(room.Vars.Values.Select(v => v.DeepClone()).ToArray()),
            };
        }

        // ---- state ----

        private sealed class Session
        {
            private readonly StreamWriter writer;

            public Session(TcpClient client)
            {
                Client = client;
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            }

            public TcpClient Client { get; }
            public int Id;
            public string Name = string.Empty;
            public bool LoggedIn;
            public ServerRoom Room;
            public float X, Y, Z;
            public Session InvitedBy;
            public readonly Dictionary<string, JsonObject> Vars = new Dictionary<string, JsonObject>();

            public void Send(JsonObject msg)
            {
                string line = msg.ToJsonString();
                try { lock (writer) writer.WriteLine(line); }
                catch (Exception) { Close(); }
            }

            public void Close()
            {
                try { Client.Close(); } catch (Exception) { }
            }
        }

        private sealed class ServerRoom
        {
            public ServerRoom(int id, string name) { Id = id; Name = name; }
            public readonly int Id;
            public readonly string Name;
            public readonly List<Session> Users = new List<Session>();
            public readonly Dictionary<int, ServerItem> Items = new Dictionary<int, ServerItem>();
            public readonly Dictionary<string, JsonObject> Vars = new Dictionary<string, JsonObject>();
            public int MonsterOwner = -1;
        }

        private sealed class ServerItem
        {
            public ServerItem(int id, bool isMonster) { Id = id; IsMonster = isMonster; }
            public readonly int Id;
            public readonly bool IsMonster;
            public float X, Y, Z;
            public int Portal = -1, Hp, MaxHp;
            public string Target;
            public readonly Dictionary<string, JsonObject> Vars = new Dictionary<string, JsonObject>();
        }

        private sealed class Party
        {
            public readonly List<Session> Members = new List<Session>();
        }
    }
}
