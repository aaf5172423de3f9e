// Stand-in for the game's web database: accounts with password, stats (by the stat numbers the
// client's Set_Stat.php calls use), inventory rows, friends, warp keywords, quests, mail and guilds,
// kept in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandInServer
{
    public sealed class Account
    {
        // Stat numbers, as GOD.cs saves them with Set_Stat.php.
        public const int Gold = 0, Level = 1, Exp = 2, Job = 3, PerkPoints = 20, Gender = 35;

        /// <summary>The customization columns: 11 pairs (model, texture), stat 35 (gender) skipped.</summary>
        public static readonly int[] CustomizationStats =
            Enumerable.Range(21, 14).Concat(Enumerable.Range(36, 8)).ToArray();

        /// <summary>What Get_All_Stats.php answers, in the order GOD.getStats reads it.</summary>
        public static readonly int[] AllStatsOrder =
            new[] { Gold, Level, Exp, Job, PerkPoints }.Concat(CustomizationStats).ToArray();

        public Account(string name, string password)
        {
            Name = name;
            Password = password;
            Stats[Level] = 1;
        }

        public string Name { get; }
        public string Password { get; }
        public Dictionary<int, int> Stats { get; } = new Dictionary<int, int>();

        /// <summary>Inventory rows by slot (bag slots 0.., equipment slots -2..-13), each as update_item.php sends it:
        /// item number, quantity, equipped, slot, is weapon/armour, blessing, rarity.</summary>
        public Dictionary<int, int[]> Inventory { get; } = new Dictionary<int, int[]>();
        public List<string> Friends { get; } = new List<string>();
        public string[] Keywords { get; } = { string.Empty, string.Empty, string.Empty };
        public Dictionary<int, Quest> Quests { get; } = new Dictionary<int, Quest>();
        public List<Mail> Mail { get; } = new List<Mail>();
        public string Guild { get; set; } = string.Empty;

        public int GetStat(int number) { return Stats.TryGetValue(number, out int v) ? v : 0; }
        public bool IsFemale { get { return GetStat(Gender) == 1; } }
    }

    public sealed class Quest
    {
        public bool Accepted, Completed;
        public int Stage;
    }

    public sealed class Mail
    {
        public string Sender, Subject, Message;
    }

    public sealed class Guild
    {
        public string Name, Type, Description, Leader;
        public List<string> Members = new List<string>();
    }

    /// <summary>The accounts. Names compare without case. Thread-safe: lock on the store for compound work.</summary>
    public sealed class AccountStore
    {
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> moderators;

        public AccountStore(IEnumerable<string> moderators)
        {
            this.moderators = new HashSet<string>(
                (moderators ?? Enumerable.Empty<string>()).Select(m => m.Trim()).Where(m => m.Length > 0),
                StringComparer.OrdinalIgnoreCase);
        }

        public Dictionary<string, Guild> Guilds { get; } = new Dictionary<string, Guild>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Creates an account; null if the name is empty or taken.</summary>
        public Account Create(string name, string password)
        {
            name = (name ?? string.Empty).Trim();
            if (name.Length == 0) return null;
            lock (this)
            {
                if (accounts.ContainsKey(name)) return null;
                var account = new Account(name, password ?? string.Empty);
                accounts[name] = account;
                return account;
            }
        }

        public Account Find(string name)
        {
            if (name == null) return null;
            lock (this) return accounts.TryGetValue(name.Trim(), out var a) ? a : null;
        }

        /// <summary>The account if the name and password are right, else null.</summary>
        public Account Check(string name, string password)
        {
            var account = Find(name);
            return account != null && account.Password == (password ?? string.Empty) ? account : null;
        }

        public bool IsModerator(string name) { return name != null && moderators.Contains(name.Trim()); }
    }
}
