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
    public sealed class SfsServer
    {
        public const string MmoRoomName = "UnityMMODemo";

        private readonly object gate = new object();
        private readonly TcpListener listener;
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<ServerRoom> rooms = new List<ServerRoom>();
        private readonly List<Party> parties = new List<Party>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private int nextUserId = 1, nextGuest = 1, nextItemId = 1;
        private volatile bool stopped;

        public SfsServer(int port)
        {
            rooms.Add(new ServerRoom(1, MmoRoomName));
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
        public List<string> RoomUsers { get { lock (gate) return rooms[0].Users.Select(s => s.Name).ToList(); } }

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
                lock (gate) { sessions.Add(s); BroadcastUserCount(rooms[0]); }
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "sfs session" }.Start();
            }
        }

        private void ReadLoop(Session s)
        {
            try
            {
                var reader = new StreamReader(s.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    JsonObject msg;
                    try { msg = JsonNode.Parse(line) as JsonObject; }
                    catch (Exception e) { Console.WriteLine("[sfs] bad message: " + e.Message); continue; }
                    if (msg == null) continue;
                    lock (gate)
                    {
                        try { Handle(s, msg); }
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
                BroadcastUserCount(rooms[0]);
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
                    s.Send(new JsonObject { ["ev"] = "logout", ["zone"] = s.Zone });
                    break;
                case "join": Join(s, msg); break;
                case "setUserVars":
                {
                    if (!s.LoggedIn) return;
                    var changed = new JsonArray();
                    var vars = new JsonArray();
                    foreach (JsonObject v in (JsonArray)msg["vars"])
                    {
                        string name = (string)v["n"];
                        if ((string)v["t"] == "null") s.Vars.Remove(name);
                        else s.Vars[name] = (JsonObject)v.DeepClone();
                        changed.Add(name);
                        vars.Add(v.DeepClone());
                    }
                    SendUserVars(s, vars, changed, true);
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
            if (name.Trim().Length == 0) name = string.Empty;
            string error = null;
            if (s.LoggedIn) error = "You are already logged in as " + s.Name;
            else if (string.IsNullOrEmpty(zone)) error = "No zone given";
            else if (name.Length > 0 && sessions.Any(o => o.LoggedIn && string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)))
                error = "The user name " + name + " is already logged in";
            if (error != null)
            {
                s.Send(new JsonObject { ["ev"] = "loginError", ["error"] = error, ["code"] = 6 });
                return;
            }
            if (name.Length == 0) name = "Guest#" + nextGuest++;
            s.Id = nextUserId++;
            s.Name = name;
            s.Zone = zone;
            s.LoggedIn = true;
            s.Vars.Clear();
            Console.WriteLine("[sfs] " + name + " logged in (id " + s.Id + ")");
            var roomList = new JsonArray();
            foreach (var r in rooms) roomList.Add(RoomJson(r));
            s.Send(new JsonObject { ["ev"] = "login", ["user"] = UserJson(s), ["zone"] = zone, ["rooms"] = roomList });
        }

        private void Join(Session s, JsonObject msg)
        {
            string error = null;
            ServerRoom room = msg["roomId"] != null
                ? rooms.FirstOrDefault(r => r.Id == (int)msg["roomId"])
                : rooms.FirstOrDefault(r => r.Name == (string)msg["room"]);
            if (!s.LoggedIn) error = "You are not logged in";
            else if (room == null) error = "The room " + ((string)msg["room"] ?? msg["roomId"]?.ToJsonString()) + " does not exist";
            else if (s.Room == room) error = "You are already in the room " + room.Name;
            if (error != null)
            {
                s.Send(new JsonObject { ["ev"] = "roomJoinError", ["error"] = error, ["code"] = 19 });
                return;
            }
            LeaveRoom(s);

            var others = room.Users.ToList();
            room.Users.Add(s);
            s.Room = room;
            Console.WriteLine("[sfs] " + s.Name + " joined " + room.Name);

            var roomJson = RoomJson(room);
            roomJson["users"] = new JsonArray(UserJson(s));
            s.Send(new JsonObject { ["ev"] = "roomJoin", ["room"] = roomJson });
            s.Send(Proximity(room, others.Select(UserJson), new int[0], room.Items.Values.Select(ItemJson), new int[0]));
            // The newcomer learns the others' variables as updates, so its copies of them fill in.
            foreach (var o in others.Where(o => o.Vars.Count > 0))
                s.Send(new JsonObject { ["ev"] = "userVars", ["user"] = UserJson(o), ["changed"] = new JsonArray(o.Vars.Keys.Select(k => (JsonNode)k).ToArray()) });
            foreach (var o in others)
                o.Send(Proximity(room, new[] { UserJson(s) }, new int[0], new JsonObject[0], new int[0]));
            UpdateMonsterOwner(room);
        }

        private void LeaveRoom(Session s)
        {
            var room = s.Room;
            if (room == null) return;
            room.Users.Remove(s);
            s.Room = null;
            foreach (var o in room.Users)
                o.Send(Proximity(room, new JsonObject[0], new[] { s.Id }, new JsonObject[0], new int[0]));
            LeaveParty(s, "removePartyMember");
            UpdateMonsterOwner(room);
            if (room.Users.Count == 0)
                foreach (var id in room.Items.Values.Where(i => i.IsMonster).Select(i => i.Id).ToList()) room.Items.Remove(id);
        }

        // ---- extension commands ----

        private void Extension(Session s, string cmd, SFSObject p)
        {
            var room = s.Room;
            switch (cmd)
            {
                case "sendTransform":
                    if (p.ContainsKey("x")) { s.X = p.GetFloat("x"); s.Y = p.GetFloat("y"); s.Z = p.GetFloat("z"); }
                    // HP and SP travel with the transform; the server keeps them as user variables "HP"/"SP".
                    if (p.ContainsKey("HP") && p.ContainsKey("SP"))
                    {
                        var changed = new List<JsonObject>();
                        foreach (var key in new[] { "HP", "SP" })
                        {
                            var v = Var(key, SFSDataType.INT, p.GetInt(key));
                            if (!s.Vars.TryGetValue(key, out var old) || old.ToJsonString() != v.ToJsonString()) { s.Vars[key] = v; changed.Add(v); }
                        }
                        if (changed.Count > 0)
                            SendUserVars(s, new JsonArray(changed.Select(v => (JsonNode)v.DeepClone()).ToArray()), new JsonArray("HP", "SP"), true);
                    }
                    RelayOthers(s, "transform", p);
                    break;
                case "sendAnimation": RelayOthers(s, "animation", p); break;
                case "sendCustomization":
                {
                    // The gender flag travels with the customization; the server keeps it as user variable "g".
                    if (p.ContainsKey("g"))
                    {
                        var v = Var("g", SFSDataType.BOOL, p.GetBool("g"));
                        if (!s.Vars.TryGetValue("g", out var old) || old.ToJsonString() != v.ToJsonString())
                        {
                            s.Vars["g"] = v;
                            SendUserVars(s, new JsonArray(v.DeepClone()), new JsonArray("g"), true);
                        }
                    }
                    RelayOthers(s, "customization", p);
                    break;
                }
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
                case "sendMail":
                    foreach (var o in sessions.Where(o => o != s && o.LoggedIn && NameIs(o, p.GetUtfString("r")))) Relay(s, o, "mail", p);
                    break;
                case "sendPlayerDamage":
                    if (p.ContainsKey("targetId")) RelayTo(s, UserById(p.GetInt("targetId")), "playerTakeDamage", p);
                    break;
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
                    if (room == null) return;
                    var pos = p.GetSFSArray("SpawnPos");
                    var item = new ServerItem(nextItemId++, false) { X = pos?.GetFloat(0) ?? 0, Y = pos?.GetFloat(1) ?? 0, Z = pos?.GetFloat(2) ?? 0 };
                    item.Vars["PropNum"] = Var("PropNum", SFSDataType.INT, p.GetInt("PropNum"));
                    foreach (var key in new[] { "SpawnPos", "SpawnRotation", "SpawnScale" })
                        if (p.GetSFSArray(key) != null) item.Vars[key] = Var(key, SFSDataType.SFS_ARRAY, p.GetSFSArray(key));
                    room.Items[item.Id] = item;
                    Console.WriteLine("[sfs] " + s.Name + " placed prop " + p.GetInt("PropNum") + " as item " + item.Id);
                    AddItems(room, item);
                    break;
                }
                case "sendPropTransform":
                {
                    if (room == null || !room.Items.TryGetValue(p.GetInt("pId"), out var item) || item.IsMonster) return;
                    var pos = p.GetSFSArray("SpawnPos");
                    if (pos != null) { item.X = pos.GetFloat(0); item.Y = pos.GetFloat(1); item.Z = pos.GetFloat(2); }
                    var changed = new JsonArray();
                    var vars = new JsonArray();
                    foreach (var key in new[] { "SpawnPos", "SpawnRotation", "SpawnScale" })
                    {
                        if (p.GetSFSArray(key) == null) continue;
                        item.Vars[key] = Var(key, SFSDataType.SFS_ARRAY, p.GetSFSArray(key));
                        changed.Add(key);
                        vars.Add(item.Vars[key].DeepClone());
                    }
                    foreach (var o in room.Users.Where(o => o != s))
                        o.Send(new JsonObject { ["ev"] = "itemVars", ["room"] = room.Id, ["item"] = new JsonObject { ["id"] = item.Id, ["aoi"] = Aoi(item.X, item.Y, item.Z), ["vars"] = vars.DeepClone() }, ["changed"] = changed.DeepClone() });
                    RelayOthers(s, "updatePropTransform", p);
                    break;
                }
                case "sendPropDestruction":
                    if (room != null && room.Items.TryGetValue(p.GetInt("pId"), out var prop) && !prop.IsMonster) RemoveItem(room, prop);
                    break;

                // ---- monsters ----
                case "sendMonsterSpawn":
                {
                    if (room == null) return;
                    int portal = p.GetInt("portal");
                    // One monster a gate: a gate whose monster still lives spawns no second one.
                    if (portal >= 0 && room.Items.Values.Any(i => i.IsMonster && i.Portal == portal)) return;
                    int level = p.GetInt("level");
                    string rank = p.GetUtfString("rank") ?? "GRUNT";
                    var item = new ServerItem(nextItemId++, true) { X = p.GetFloat("x"), Y = p.GetFloat("y"), Z = p.GetFloat("z"), Portal = portal };
                    item.MaxHp = item.Hp = MonsterMaxHp(level, rank);
                    item.Vars["name"] = Var("name", SFSDataType.UTF_STRING, p.GetUtfString("name") ?? string.Empty);
                    item.Vars["level"] = Var("level", SFSDataType.INT, level);
                    item.Vars["rank"] = Var("rank", SFSDataType.UTF_STRING, rank);
                    item.Vars["portal"] = Var("portal", SFSDataType.INT, portal);
                    room.Items[item.Id] = item;
                    Console.WriteLine("[sfs] monster " + p.GetUtfString("name") + " (level " + level + ", " + rank + ", " + item.MaxHp + " HP) at gate " + portal + " as item " + item.Id);
                    AddItems(room, item);
                    break;
                }
                case "retrieveMonsterStats":
                {
                    if (room == null || !room.Items.TryGetValue(p.GetInt("id"), out var m) || !m.IsMonster) return;
                    var answer = new SFSObject();
                    answer.PutInt("id", m.Id);
                    answer.PutInt("hp", m.Hp);
                    answer.PutInt("maxHP", m.MaxHp);
                    Send(s, "monsterStatUpdate", answer);
                    break;
                }
                case "sendMonsterDamage":
                {
                    if (room == null || !room.Items.TryGetValue(p.GetInt("id"), out var m) || !m.IsMonster) return;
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
                    if (room != null && room.Items.TryGetValue(p.GetInt("id"), out var moved) && moved.IsMonster)
                    { moved.X = p.GetFloat("x"); moved.Y = p.GetFloat("y"); moved.Z = p.GetFloat("z"); }
                    break;
                case "destroyMonster":
                    if (room != null && room.Items.TryGetValue(p.GetInt("id"), out var dead) && dead.IsMonster) RemoveItem(room, dead);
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
                    var party = s.InvitedBy != null ? PartyOf(s.InvitedBy) : PartyOf(UserById(p.GetInt("pId")));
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

        private void Trade(Session s, SFSObject p, string targetKey, string cmd)
        {
            var target = sessions.FirstOrDefault(o => o != s && o.LoggedIn && NameIs(o, p.GetUtfString(targetKey)));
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
            var note = new SFSObject();
            note.PutInt("pId", party.Id);
            foreach (var o in party.Members.Where(o => o != s)) Relay(s, o, cmd, note);
            party.Members.Remove(s);
            if (disband || party.Members.Count < 2) parties.Remove(party);
        }

        // ---- sending ----

        private static bool NameIs(Session s, string name) { return string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase); }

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

        /// <summary>USER_VARIABLES_UPDATE about s to everyone in its room (or s alone outside a room).</summary>
        private void SendUserVars(Session s, JsonArray vars, JsonArray changed, bool includeSelf)
        {
            var user = new JsonObject { ["id"] = s.Id, ["name"] = s.Name, ["vars"] = vars };
            var msg = new JsonObject { ["ev"] = "userVars", ["user"] = user, ["changed"] = changed };
            var audience = s.Room != null ? s.Room.Users.Where(o => includeSelf || o != s).ToList() : new List<Session> { s };
            foreach (var o in audience) o.Send(msg);
        }

        /// <summary>The MMO room's user count is every connected program, in the room or not: the
        /// client reads it only for its "N Online" label on the login screen, where it is in no room.</summary>
        private void BroadcastUserCount(ServerRoom room)
        {
            var msg = new JsonObject { ["ev"] = "userCount", ["room"] = room.Id, ["count"] = sessions.Count };
            foreach (var o in sessions.Where(o => o.LoggedIn)) o.Send(msg);
        }

        private void UpdateMonsterOwner(ServerRoom room)
        {
            int owner = room.Users.Count > 0 ? room.Users[0].Id : -1;
            if (room.MonsterOwner == owner) return;
            room.MonsterOwner = owner;
            var v = Var("monsterOwner", SFSDataType.INT, owner);
            room.Vars["monsterOwner"] = v;
            var msg = new JsonObject { ["ev"] = "roomVars", ["room"] = room.Id, ["vars"] = new JsonArray(v.DeepClone()), ["changed"] = new JsonArray("monsterOwner") };
            foreach (var o in room.Users) o.Send(msg);
        }

        private void AddItems(ServerRoom room, ServerItem item)
        {
            var msg = Proximity(room, new JsonObject[0], new int[0], new[] { ItemJson(item) }, new int[0]);
            foreach (var o in room.Users) o.Send(msg);
        }

        private void RemoveItem(ServerRoom room, ServerItem item)
        {
            room.Items.Remove(item.Id);
            var msg = Proximity(room, new JsonObject[0], new int[0], new JsonObject[0], new[] { item.Id });
            foreach (var o in room.Users) o.Send(msg);
        }

        private static JsonObject Proximity(ServerRoom room, IEnumerable<JsonObject> addedUsers, IEnumerable<int> removedUsers, IEnumerable<JsonObject> addedItems, IEnumerable<int> removedItems)
        {
            return new JsonObject
            {
                ["ev"] = "proximity",
                ["room"] = room.Id,
                ["addedUsers"] = new JsonArray(addedUsers.Cast<JsonNode>().ToArray()),
                ["removedUsers"] = new JsonArray(removedUsers.Select(i => (JsonNode)i).ToArray()),
                ["addedItems"] = new JsonArray(addedItems.Cast<JsonNode>().ToArray()),
                ["removedItems"] = new JsonArray(removedItems.Select(i => (JsonNode)i).ToArray()),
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

        private JsonObject RoomJson(ServerRoom r)
        {
            return new JsonObject
            {
                ["id"] = r.Id, ["name"] = r.Name, ["group"] = "default", ["mmo"] = true, ["game"] = false, ["max"] = 1000,
                ["count"] = sessions.Count, ["vars"] = new JsonArray(r.Vars.Values.Select(v => v.DeepClone()).ToArray()),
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
            public string Zone;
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
            private static int nextId = 1;
            public readonly int Id = nextId++;
            public readonly List<Session> Members = new List<Session>();
        }
    }
}
