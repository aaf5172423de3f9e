/// <summary>
/// A guild's home (guildGod.GuildHome); nothing about it is stored yet.
/// </summary>
[System.Serializable]
public class GuildHome
{
}
