// Stand-in for the SmartFoxServer 2X client's entities (Sfs2X.Entities, .Managers): users, rooms,
// MMO rooms and MMO items as the client knows them, one object per id so they can be compared and
// used as dictionary keys; the SmartFox class keeps them up to date from the server's messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    /// <summary>
    /// The User interface here has no IsItMe flag, unlike the real SmartFoxServer client's User,
    /// which reports whether the user is the client's own.
    /// </summary>
    public interface User
    {
        int Id { get; }
        string Name { get; }
        int PlayerId { get; }
        Vec3D AOIEntryPoint { get; }
        UserVariable GetVariable(string name);
        bool ContainsVariable(string name);
    }

    public class SFSUser : User
    {
        private readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

        public SFSUser(int id, string name) { Id = id; Name = name; }

        public int Id { get; }
        public string Name { get; internal set; }
        public int PlayerId { get; internal set; }
        public Vec3D AOIEntryPoint { get; internal set; } = new Vec3D(0, 0, 0);

        public UserVariable GetVariable(string name)
        {
            lock (variables) return variables.TryGetValue(name, out var v) ? v : null;
        }

        public bool ContainsVariable(string name) { lock (variables) return variables.ContainsKey(name); }

        internal void SetVariable(UserVariable v)
        {
            lock (variables)
            {
                if (v.IsNull()) variables.Remove(v.Name);
                else variables[v.Name] = v;
            }
        }

        internal void ClearVariables() { lock (variables) variables.Clear(); }

        public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
    }

    public interface Room
    {
        int Id { get; }
        string Name { get; }
        int UserCount { get; }
        User GetUserById(int id);
        User GetUserByName(string name);
        void RemoveUser(User user);
        RoomVariable GetVariable(string name);
    }

    public class SFSRoom : Room
    {
        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, RoomVariable> variables = new Dictionary<string, RoomVariable>();

        public SFSRoom(int id, string name) { Id = id; Name = name; }

        public int Id { get; }
        public string Name { get; }

        /// <summary>The server's count of users in the room (kept up to date for every room in the list).</summary>
        public int UserCount { get; internal set; }

        public User GetUserById(int id) { lock (users) return users.FirstOrDefault(u => u.Id == id); }
        public User GetUserByName(string name) { lock (users) return users.FirstOrDefault(u => u.Name == name); }

        internal void AddUser(User user)
        {
            lock (users) { if (!users.Contains(user)) users.Add(user); }
        }

        public void RemoveUser(User user) { lock (users) users.Remove(user); }

        public RoomVariable GetVariable(string name) { lock (variables) return variables.TryGetValue(name, out var v) ? v : null; }

        internal void SetVariable(RoomVariable v)
        {
            lock (variables)
            {
                if (v.IsNull()) variables.Remove(v.Name);
                else variables[v.Name] = v;
            }
        }

        public override string ToString() { return "[Room: " + Name + ", Id: " + Id + "]"; }
    }

    public class MMORoom : SFSRoom
    {
        private readonly Dictionary<int, IMMOItem> items = new Dictionary<int, IMMOItem>();

        public MMORoom(int id, string name) : base(id, name) { }

        public IMMOItem GetMMOItem(int id) { lock (items) return items.TryGetValue(id, out var it) ? it : null; }

        internal void AddMMOItem(IMMOItem item) { lock (items) items[item.Id] = item; }
        internal void RemoveMMOItem(int id) { lock (items) items.Remove(id); }
    }

    public interface IMMOItem
    {
        int Id { get; }
        Vec3D AOIEntryPoint { get; }
        IMMOItemVariable GetVariable(string name);
        bool ContainsVariable(string name);
    }

    public class MMOItem : IMMOItem
    {
        private readonly Dictionary<string, IMMOItemVariable> variables = new Dictionary<string, IMMOItemVariable>();

        public MMOItem(int id) { Id = id; }

        public int Id { get; }
        public Vec3D AOIEntryPoint { get; internal set; } = new Vec3D(0, 0, 0);

        public IMMOItemVariable GetVariable(string name) { lock (variables) return variables.TryGetValue(name, out var v) ? v : null; }
        public bool ContainsVariable(string name) { lock (variables) return variables.ContainsKey(name); }

        internal void SetVariable(IMMOItemVariable v)
        {
            lock (variables)
            {
                if (v.IsNull()) variables.Remove(v.Name);
                else variables[v.Name] = v;
            }
        }

        public override string ToString() { return "[MMOItem: " + Id + "]"; }
    }
}

namespace Sfs2X.Entities.Managers
{
    /// <summary>The users this client knows of (itself and the users of its rooms), one object per id.</summary>
    internal class SFSUserManager
    {
        private readonly Dictionary<int, SFSUser> users = new Dictionary<int, SFSUser>();

        public User GetUserById(int id) { lock (users) return users.TryGetValue(id, out var u) ? u : null; }

        internal SFSUser GetOrCreate(int id, string name)
        {
            lock (users)
            {
                if (!users.TryGetValue(id, out var u))
                {
                    u = new SFSUser(id, name);
                    users[id] = u;
                }
                else if (name != null) u.Name = name;
                return u;
            }
        }

        internal void Remove(int id) { lock (users) users.Remove(id); }
        internal void Clear() { lock (users) users.Clear(); }
    }
}
