/// <summary>Type of lobby defines how it is managed and how its rooms are available to clients.</summary>
public enum LobbyType : byte
{
    /// <summary>
    /// Starts at 1, so a zero byte matches no member here.
    /// </summary>
    Default = 1,
    SqlLobby = 2,
}
