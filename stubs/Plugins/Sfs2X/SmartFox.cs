// Stand-in for the SmartFoxServer 2X client (Sfs2X.SmartFox): one TCP connection to the stand-in
// server (stubs/Server) speaking JSON lines. A background thread connects and reads; everything it
// receives is queued, and ProcessEvents (called by the game on its main thread) applies it to the
// client's view (self, rooms, users, MMO items) and calls the event listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private const int ConnectTimeoutMs = 5000;

        private readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly List<KeyValuePair<LogLevel, EventListenerDelegate>> logListeners = new List<KeyValuePair<LogLevel, EventListenerDelegate>>();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly object writeLock = new object();
        private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        private readonly SFSUserManager userManager = new SFSUserManager();

        private TcpClient client;
        private StreamWriter writer;
        private volatile bool connected;
        private volatile bool connecting;
        private volatile bool manualDisconnect;
        private SFSUser mySelf;
        private Room lastJoinedRoom;

        public SmartFox() : this(false) { }
        public SmartFox(bool debug) { Debug = debug; }

        /// <summary>
        /// Debug is stored but never read in this stub, so it changes no output, whereas the real
        /// client's debug mode turns on extra debug logging.
        /// </summary>
        public bool Debug { get; set; }
        /// <summary>
        /// This stub returns a fixed string here, whereas the real client reports its own API
        /// version.
        /// </summary>
        public string Version { get { return "1.7 (stand-in)"; } }
        public bool IsConnected { get { return connected; } }
        private string CurrentZone { get; set; }
        public User MySelf { get { return mySelf; } }
        public Room LastJoinedRoom { get { return lastJoinedRoom; } }

        public Room GetRoomByName(string name)
        {
            lock (rooms)
                foreach (var r in rooms.Values)
                    if (r.Name == name) return r;
            return null;
        }

        private Room GetRoomById(int id) { lock (rooms) return rooms.TryGetValue(id, out var r) ? r : null; }

        // ---- listeners ----

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<EventListenerDelegate>();
                list.Add(listener);
            }
        }

        public void AddLogListener(LogLevel logLevel, EventListenerDelegate listener)
        {
            lock (logListeners) logListeners.Add(new KeyValuePair<LogLevel, EventListenerDelegate>(logLevel, listener));
        }

        // ---- connection ----

        public void Connect(string host, int port)
        {
            if (connected || connecting)
            {
                Log(LogLevel.WARN, "Connect ignored: already " + (connected ? "connected" : "connecting"));
                return;
            }
            connecting = true;
            manualDisconnect = false;
            Log(LogLevel.INFO, "Connecting to " + host + ":" + port);
            var thread = new Thread(() => Run(host, port)) { IsBackground = true, Name = "Sfs2X reader" };
            thread.Start();
        }

        public void Disconnect()
        {
            TcpClient c;
            lock (writeLock) c = client;
            if (c == null) return;
            manualDisconnect = true;
            try { c.Close(); } catch (Exception) { }
        }

        /// <summary>
        /// Unlike the real client, which opens a UDP channel and reports the outcome through
        /// SFSEvent.UDP_INIT, this stub never dispatches UDP_INIT, so listeners waiting for that
        /// event are not called.
        /// </summary>
        public void InitUDP(string udpHost = null, int udpPort = 0)
        {
            // The stand-in carries "UDP" requests over the TCP connection, so there is nothing to set up.
            if (!connected) Log(LogLevel.WARN, "InitUDP ignored: not connected");
        }

        public void Send(IRequest request)
        {
            if (!(request is BaseRequest req)) throw new ArgumentException("Unknown request type");
            if (!connected)
            {
                Log(LogLevel.WARN, "Request not sent, not connected: " + request.GetType().Name);
                return;
            }
            string line = req.ToMessage().ToJsonString();
            lock (writeLock)
            {
                if (writer == null) return;
                try { writer.WriteLine(line); }
                catch (Exception e) { Log(LogLevel.WARN, "Send failed: " + e.Message); }
            }
        }

        /// <summary>Applies everything received since the last call and calls the listeners, on the caller's thread.</summary>
        public void ProcessEvents()
        {
            Action[] batch;
            lock (queue)
            {
                if (queue.Count == 0) return;
                batch = queue.ToArray();
                queue.Clear();
            }
            foreach (var action in batch)
            {
                try { action(); }
                catch (Exception e) { Console.WriteLine("[Sfs2X] error handling a server message: " + Describe(e)); }
            }
        }

        private void Enqueue(Action action) { lock (queue) queue.Enqueue(action); }

        private void Run(string host, int port)
        {
            var c = new TcpClient();
            try
            {
                var task = c.ConnectAsync(host, port);
                if (!task.Wait(ConnectTimeoutMs)) throw new TimeoutException("connection timed out");
            }
            catch (Exception e)
            {
                c.Dispose();
                connecting = false;
                string error = (e is AggregateException ae ? ae.InnerException ?? e : e).Message;
                Log(LogLevel.ERROR, "Connection failed: " + error);
                Enqueue(() => Dispatch(SFSEvent.CONNECTION, new Hashtable { { "success", false }, { "errorMessage", error } }));
                return;
            }

            NetworkStream stream = c.GetStream();
            lock (writeLock)
            {
                client = c;
                writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            }
            connected = true;
            connecting = false;
            Log(LogLevel.INFO, "Connected to " + host + ":" + port);
            Enqueue(() => Dispatch(SFSEvent.CONNECTION, new Hashtable { { "success", true }, { "errorMessage", null } }));

            try
            {
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    var msg = JsonNode.Parse(line) as JsonObject;
                    if (msg != null) Enqueue(() => Handle(msg));
                }
            }
            catch (Exception) { }

            lock (writeLock)
            {
                try { c.Close(); } catch (Exception) { }
                client = null;
                writer = null;
            }
            connected = false;
            string reason = manualDisconnect ? "manual" : "unknown";
            Log(LogLevel.WARN, "Connection lost, reason: " + reason);
            Enqueue(() =>
            {
                ResetSession();
                Dispatch(SFSEvent.CONNECTION_LOST, new Hashtable { { "reason", reason } });
            });
        }

        // ---- incoming messages (main thread) ----

        private void Handle(JsonObject msg)
        {
            switch ((string)msg["ev"])
            {
                case "login":
                {
                    ResetSession();
                    mySelf = ApplyUser((JsonObject)msg["user"], true);
                    CurrentZone = (string)msg["zone"];
                    foreach (var r in (JsonArray)msg["rooms"]) ApplyRoom((JsonObject)r);
                    Log(LogLevel.INFO, "Logged in as " + mySelf.Name + " in zone " + CurrentZone);
                    // The "data" argument is always an empty SFSObject in this stub, while the
                    // real LOGIN event carries any custom data the server's login handler sent
                    // back.
                    Dispatch(SFSEvent.LOGIN, new Hashtable { { "user", mySelf }, { "data", new SFSObject() }, { "zone", CurrentZone } });
                    break;
                }
                case "loginError":
                    Log(LogLevel.WARN, "Login error: " + (string)msg["error"]);
                    Dispatch(SFSEvent.LOGIN_ERROR, new Hashtable { { "errorMessage", (string)msg["error"] }, { "errorCode", (short)(int)msg["code"] } });
                    break;
                case "logout":
                {
                    string zone = CurrentZone;
                    ResetSession();
                    Log(LogLevel.INFO, "Logged out");
                    Dispatch(SFSEvent.LOGOUT, new Hashtable { { "zoneName", zone } });
                    break;
                }
                case "roomJoin":
                {
                    var room = (SFSRoom)ApplyRoom((JsonObject)msg["room"]);
                    foreach (var u in (JsonArray)msg["room"]["users"] ?? new JsonArray()) room.AddUser(ApplyUser((JsonObject)u, true));
                    lastJoinedRoom = room;
                    Log(LogLevel.INFO, "Joined room " + room.Name);
                    Dispatch(SFSEvent.ROOM_JOIN, new Hashtable { { "room", room } });
                    break;
                }
                case "roomJoinError":
                    Log(LogLevel.WARN, "Room join error: " + (string)msg["error"]);
                    Dispatch(SFSEvent.ROOM_JOIN_ERROR, new Hashtable { { "errorMessage", (string)msg["error"] }, { "errorCode", (short)(int)msg["code"] } });
                    break;
                case "userCount":
                {
                    var room = GetRoomById((int)msg["room"]) as SFSRoom;
                    if (room == null) break;
                    room.UserCount = (int)msg["count"];
                    break;
                }
                case "userVars":
                {
                    var user = ApplyUser((JsonObject)msg["user"], false);
                    Dispatch(SFSEvent.USER_VARIABLES_UPDATE, new Hashtable { { "user", user }, { "changedVars", Names(msg["changed"]) } });
                    break;
                }
                case "roomVars":
                {
                    var room = GetRoomById((int)msg["room"]) as SFSRoom;
                    if (room == null) break;
                    foreach (var v in (JsonArray)msg["vars"]) room.SetVariable(SFSRoomVariable.FromJson((JsonObject)v));
                    Dispatch(SFSEvent.ROOM_VARIABLES_UPDATE, new Hashtable { { "room", room }, { "changedVars", Names(msg["changed"]) } });
                    break;
                }
                case "proximity":
                    HandleProximity(msg);
                    break;
                case "ext":
                    Dispatch(SFSEvent.EXTENSION_RESPONSE, new Hashtable
                    {
                        { "cmd", (string)msg["cmd"] },
                        { "params", SFSCodec.ObjectFromJson(msg["params"] as JsonObject) },
                        { "sourceRoom", (int)msg["room"] },
                        { "packetId", -1L },
                    });
                    break;
                default:
                    Log(LogLevel.WARN, "Unknown server message: " + msg.ToJsonString());
                    break;
            }
        }

        private void HandleProximity(JsonObject msg)
        {
            var room = GetRoomById((int)msg["room"]) as MMORoom;
            if (room == null) return;
            var addedUsers = new List<User>();
            var removedUsers = new List<User>();
            var addedItems = new List<IMMOItem>();
            var removedItems = new List<IMMOItem>();

            foreach (var u in (JsonArray)msg["addedUsers"])
            {
                var user = ApplyUser((JsonObject)u, true);
                room.AddUser(user);
                addedUsers.Add(user);
            }
            foreach (var idNode in (JsonArray)msg["removedUsers"])
            {
                int id = (int)idNode;
                var user = room.GetUserById(id) ?? userManager.GetUserById(id);
                if (user == null) continue;
                room.RemoveUser(user);
                if (user != mySelf) userManager.Remove(id);
                removedUsers.Add(user);
            }
            foreach (var i in (JsonArray)msg["addedItems"])
            {
                int id = (int)i["id"];
                var item = room.GetMMOItem(id) as MMOItem ?? new MMOItem(id);
                ApplyItem(item, (JsonObject)i);
                room.AddMMOItem(item);
                addedItems.Add(item);
            }
            foreach (var idNode in (JsonArray)msg["removedItems"])
            {
                int id = (int)idNode;
                var item = room.GetMMOItem(id);
                if (item == null) continue;
                room.RemoveMMOItem(id);
                removedItems.Add(item);
            }
            Dispatch(SFSEvent.PROXIMITY_LIST_UPDATE, new Hashtable
            {
                { "room", room }, { "addedUsers", addedUsers }, { "removedUsers", removedUsers },
                { "addedItems", addedItems }, { "removedItems", removedItems },
            });
        }

        private SFSUser ApplyUser(JsonObject json, bool replaceVariables)
        {
            var user = userManager.GetOrCreate((int)json["id"], (string)json["name"]);
            if (json["pid"] != null) user.PlayerId = (int)json["pid"];
            if (json["aoi"] is JsonArray aoi) user.AOIEntryPoint = Vec(aoi);
            if (replaceVariables) user.ClearVariables();
            if (json["vars"] is JsonArray vars)
                foreach (var v in vars) user.SetVariable(SFSUserVariable.FromJson((JsonObject)v));
            return user;
        }

        private Room ApplyRoom(JsonObject json)
        {
            int id = (int)json["id"];
            Room room;
            lock (rooms)
            {
                if (!rooms.TryGetValue(id, out room))
                {
                    string name = (string)json["name"];
                    room = (bool?)json["mmo"] == true ? new MMORoom(id, name) : new SFSRoom(id, name);
                    rooms[id] = room;
                }
            }
            var r = (SFSRoom)room;
            r.UserCount = (int?)json["count"] ?? 0;
            if (json["vars"] is JsonArray vars)
                foreach (var v in vars) r.SetVariable(SFSRoomVariable.FromJson((JsonObject)v));
            return room;
        }

        private static void ApplyItem(MMOItem item, JsonObject json)
        {
            if (json["aoi"] is JsonArray aoi) item.AOIEntryPoint = Vec(aoi);
            if (json["vars"] is JsonArray vars)
                foreach (var v in vars) item.SetVariable(MMOItemVariable.FromJson((JsonObject)v));
        }

        private static Vec3D Vec(JsonArray a) { return new Vec3D((float)a[0], (float)a[1], (float)a[2]); }

        private static ArrayList Names(JsonNode node)
        {
            var list = new ArrayList();
            if (node is JsonArray a) foreach (var n in a) list.Add((string)n);
            return list;
        }

        private void ResetSession()
        {
            mySelf = null;
            lastJoinedRoom = null;
            CurrentZone = null;
            lock (rooms) rooms.Clear();
            userManager.Clear();
        }

        private void Dispatch(string type, Hashtable args)
        {
            EventListenerDelegate[] targets;
            lock (listeners)
            {
                if (!listeners.TryGetValue(type, out var list) || list.Count == 0) return;
                targets = list.ToArray();
            }
            var evt = new SFSEvent(type, args) { Target = this };
            foreach (var listener in targets)
            {
                try { listener(evt); }
                catch (Exception e) { Console.WriteLine("[Sfs2X] exception in a " + type + " listener: " + Describe(e)); }
            }
        }

        private static string Describe(Exception e)
        {
            string trace = e.StackTrace ?? string.Empty;
            int nl = trace.IndexOf('\n');
            return e.GetType().Name + ": " + e.Message + " " + (nl < 0 ? trace : trace.Substring(0, nl)).Trim();
        }

        private void Log(LogLevel level, string message)
        {
            KeyValuePair<LogLevel, EventListenerDelegate>[] targets;
            lock (logListeners) targets = logListeners.ToArray();
            foreach (var kv in targets)
            {
                if (level < kv.Key) continue;
                var listener = kv.Value;
                Enqueue(() => listener(new LoggerEvent(level, message)));
            }
        }
    }
}
