/*
 * Models a guild as a Unity component: its name, entry fee, bank, members and rank labels, plus a
 * points-based rank and a tier. Both are recomputed whenever points, rank or the member array are
 * assigned through their properties. Each of those setters calls ProgressionCheck. It first raises
 * the rank from a table of point thresholds, then raises the tier from per-tier member, gold and
 * rank requirements built in Awake. Rank labels live in RankInformation, filled by the
 * constructor, and the local player's own rank is found by matching member names against
 * GOD.username.
 */
using UnityEngine;
using AdvancedInspector;
using RPGBox.Storage;
using RPGBox.Items;


[System.Serializable]
public class MemberInformation
{
    public string MemberName = string.Empty;
    public MemberRanks MemberRank = MemberRanks.Member;

    public MemberInformation() { }

}

[AdvancedInspector(InspectDefaultItems = true)]
[System.Serializable]
public class guildGod : MonoBehaviour
{
    public string Name;
    public string Description;

    int guildPoints = 0;
    public int EntryFee = 0;

    int guildRank = 0;
    public Tiers GuildTier;

    public Inventory GuildBank = new Inventory();

    public GuildTypes GuildType = GuildTypes.Mixed;
    public GuildHome GuildHome;
    public GuildReward[] GuildReward;
    public RankDictionary RankInformation;

    /// <summary>
    /// Starts with three blank entries. ProgressionCheck does not count blank or null entries as
    /// members, but the player rank lookups still scan them.
    /// </summary>
    MemberInformation[] guildMemberList = { new MemberInformation(), new MemberInformation(), new MemberInformation() };

    public int GuildPoints
    {
        get { return guildPoints; }
        set { guildPoints = value; ProgressionCheck(); }
    }

    public int GuildRank
    {
        get { return guildRank; }
        set { guildRank = value; ProgressionCheck(); }
    }

    public MemberInformation[] GuildMemberList
    {
        get { return guildMemberList; }
        set { guildMemberList = value; ProgressionCheck(); }
    }

    public class RankDictionary : UDictionary<MemberRanks, RankData>{ }
    public class GuildTierDictionary : UDictionary<Tiers, TierRequirements>{ }

    /// <summary>
    /// Seeds one RankData per member rank and replaces whatever RankInformation held before.
    /// </summary>
    public guildGod()
    {
        RankDictionary tempDictionary = new RankDictionary();
        tempDictionary.Add(MemberRanks.Admin, new RankData("Admin", true));
        tempDictionary.Add(MemberRanks.Leader, new RankData("Leader", true));
        tempDictionary.Add(MemberRanks.Member, new RankData("Member", false));
        tempDictionary.Add(MemberRanks.Recruiter, new RankData("Recruiter", true));
        RankInformation = tempDictionary;
    }

    GuildTierDictionary GuildTierChecks = new GuildTierDictionary();

    /// <summary>
    /// Entry i is the number of guild points needed for rank i. For example, 9 points reaches rank
    /// 2 (needs 8) but not rank 3 (needs 12).
    /// </summary>
    int[] GuildRankRequirements = new int[] { 2, 4, 8, 12, 16, 20, 24, 28, 32, 36, 40, 44 };

    /// <summary>
    /// Replaces the empty initial table, so tier checks only find requirements once Awake has run.
    /// Each entry reads member count, bank gold, guild rank: Tier11, for example, needs 10 named
    /// members, 60000 gold and rank 1.
    /// </summary>
    void Awake()
    {
        GuildTierDictionary tempDictionary = new GuildTierDictionary();
        tempDictionary.Add(Tiers.Tier12, new TierRequirements(3, 18000, 0));
        tempDictionary.Add(Tiers.Tier11, new TierRequirements(10, 60000, 1));
        tempDictionary.Add(Tiers.Tier10, new TierRequirements(25, 150000, 2));
        tempDictionary.Add(Tiers.Tier9, new TierRequirements(50, 300000, 3));
        tempDictionary.Add(Tiers.Tier8, new TierRequirements(75, 450000, 4));
        tempDictionary.Add(Tiers.Tier7, new TierRequirements(100, 600000, 5));
        tempDictionary.Add(Tiers.Tier6, new TierRequirements(100, 900000, 6));
        tempDictionary.Add(Tiers.Tier5, new TierRequirements(100, 1350000, 7));
        tempDictionary.Add(Tiers.Tier4, new TierRequirements(100, 2025000, 8));
        tempDictionary.Add(Tiers.Tier3, new TierRequirements(100, 3037500, 9));
        tempDictionary.Add(Tiers.Tier2, new TierRequirements(100, 4556250, 10));
        tempDictionary.Add(Tiers.Tier1, new TierRequirements(100, 6834375, 11));
        tempDictionary.Add(Tiers.Tier0, new TierRequirements(150, 13668750, 12));

        GuildTierChecks = tempDictionary;
    }

    public void SetRankName(MemberRanks guildRank, string rankName)
    {
        RankInformation[guildRank].Name = rankName;
    }

    public void SetRankRecruting(MemberRanks guildRank, bool canRecruit)
    {
        RankInformation[guildRank].CanRecruit = canRecruit;
    }

    /// <summary>
    /// Rank and tier only move up. Both loops start one above the current value and keep the last
    /// index whose requirement is met.
    /// </summary>
    public void ProgressionCheck()
    {
        int nextRank = GuildRank + 1;
        int nextTier = (int)GuildTier + 1;

        // Trace from rank 0 with 9 points: i = 1 passes (4), i = 2 passes (8) and i = 3 fails
        // (12), leaving rank 2. Each assignment goes through the GuildRank setter, which calls
        // ProgressionCheck again before this loop carries on.
        for (int i = nextRank; i < GuildRankRequirements.Length; i++)
        {
            if (GuildPoints >= GuildRankRequirements[i])
                GuildRank = i;
        }


        // Tiers are walked by casting the loop index to Tiers, so the index must match the enum's
        // numeric values. All three requirements must hold at the same time.
        for (int i = nextTier; i < GuildTierChecks.Count; i++)
        {
            TierRequirements requirements = GuildTierChecks[(Tiers)i];
            // Only filled slots count toward the member requirement.
            if (GuildBank.Gold >= requirements.GoldRequirement && System.Linq.Enumerable.Count(GuildMemberList, m => m != null && m.MemberName != string.Empty) >= requirements.MemberRequirement && GuildRank >= requirements.RankRequirement)
                GuildTier = (Tiers)i;
        }
    }

    /// <summary>
    /// Returns the rank of the first member whose name equals GOD.username, or NonMember when no
    /// member matches.
    /// </summary>
    public MemberRanks GetPlayerRank()
    {
        for (int i = 0; i < GuildMemberList.Length; i++)
        {
            if (GuildMemberList[i].MemberName == GOD.username)
                return GuildMemberList[i].MemberRank;
        }
        return MemberRanks.NonMember;
    }

    /// <summary>
    /// Unlike the lookup, this does not stop at the first match: it updates every entry carrying
    /// the player's name. With no match, nothing changes.
    /// </summary>
    public void SetPlayerRank(MemberRanks memberRank)
    {
        for (int i = 0; i < GuildMemberList.Length; i++)
        {
            if (GuildMemberList[i].MemberName == GOD.username)
                GuildMemberList[i].MemberRank = memberRank;
        }
    }
}

/// <summary>
/// Requirement record read by ProgressionCheck: the named member count, the minimum bank gold and
/// the minimum guild rank.
/// </summary>
[System.Serializable]
public class TierRequirements
{
    public int MemberRequirement;
    public int GoldRequirement;
    public int RankRequirement;

    public TierRequirements(int memberRequirement, int goldRequirement, int rankRequirement)
    {
        MemberRequirement = memberRequirement;
        GoldRequirement = goldRequirement;
        RankRequirement = rankRequirement;
    }
}

[System.Serializable]
public class GuildReward
{
    public string Name = string.Empty;
    public string Description = string.Empty;

    public bool Acquired = false;
    public int RankRequirement = 0;
    public Tiers TierRequirement = Tiers.Tier12;
}
