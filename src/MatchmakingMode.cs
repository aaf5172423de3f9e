/// <summary>
/// Options for the matchmaking rules for OpJoinRandom.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>Fills up rooms (oldest first) to get players together as fast as possible. Default.</summary>
    FillRoom,

    /// <summary>Distributes players across available rooms sequentially but takes filter into account. Without filter, rooms get players evenly distributed.</summary>
    SerialMatching,

    /// <summary>Joins a (fully) random room. Expected MaxPlayers field is used as filter. Same as calling OpJoinRandomRoom operation.</summary>
    RandomMatching
}
