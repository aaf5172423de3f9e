namespace RPGBox.Guild
{
    /// <summary>
    /// Guild ranks under this name are the MemberRanks that guildGod keeps (popupMenu compares
    /// GetPlayerRank() with Ranks.Leader).
    /// </summary>
    public static class Ranks
    {
        public const MemberRanks Leader = MemberRanks.Leader;
    }
}
